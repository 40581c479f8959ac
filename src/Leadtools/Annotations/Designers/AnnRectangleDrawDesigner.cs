using Leadtools.Annotations.Engine;

namespace Leadtools.Annotations.Designers
{
   /// <summary>
   /// Draws a rectangle-based object (rectangle, ellipse, highlight, text, ...) by dragging from
   /// one corner to the opposite one; a click without a drag draws nothing.
   /// </summary>
   public class AnnRectangleDrawDesigner : AnnDrawDesigner
   {
      private LeadPointD _startPoint;

      public AnnRectangleDrawDesigner(IAnnAutomationControl automationControl, AnnContainer container, AnnRectangleObject annObject)
         : base(automationControl, container, annObject)
      {
      }

      public override bool OnPointerDown(AnnContainer sender, AnnPointerEventArgs e)
      {
         // Other buttons, or a press once the object is already added, are not handled here.
         if (e.Button != AnnMouseButton.Left || IsTargetObjectAdded)
            return false;
         base.OnPointerDown(sender, e);
         // Set first, since SetRect measures from _startPoint; the press itself sets a 0×0
         // rectangle.
         _startPoint = SnapPointToGrid(e.Location, true);
         SetRect(_startPoint);
         StartWorking();
         return true;
      }

      public override bool OnPointerMove(AnnContainer sender, AnnPointerEventArgs e)
      {
         if (!IsMouseLeftButtonDown || !IsTargetObjectAdded)
            return false;
         SetRect(SnapPointToGrid(e.Location, true));
         Working();
         return true;
      }

      public override bool OnPointerUp(AnnContainer sender, AnnPointerEventArgs e)
      {
         if (!IsMouseLeftButtonDown || e.Button != AnnMouseButton.Left)
            return false;
         base.OnPointerUp(sender, e);
         LeadRectD rect = SetRect(SnapPointToGrid(e.Location, true));
         // Only a 0×0 result cancels; a drag along one axis keeps a zero-width or zero-height
         // object.
         if (rect.Width == 0 && rect.Height == 0)
            Cancel();
         else
            EndWorking();
         return true;
      }

      private LeadRectD SetRect(LeadPointD point)
      {
         // Works for any drag direction: start (50,40) and point (10,60) give X 10, Y 40, width
         // 40, height 20.
         LeadRectD rect = LeadRectD.Create(System.Math.Min(_startPoint.X, point.X), System.Math.Min(_startPoint.Y, point.Y), System.Math.Abs(point.X - _startPoint.X), System.Math.Abs(point.Y - _startPoint.Y));
         ((AnnRectangleObject)TargetObject).Rect = rect;
         return rect;
      }
   }
}
