using Leadtools.Annotations.Engine;

namespace Leadtools.Annotations.Designers
{
   /// <summary>
   /// Draws a point-based object (line, polyline, polygon, curve, ruler, protractor, ...). A left
   /// press starts it with its first two points and a move drags the last point. Outside extended
   /// mode the release ends it (a drawn line); in extended mode every further press adds a point
   /// and a double click ends it, or for a protractor the press of its third point.
   /// </summary>
   public class AnnPolylineDrawDesigner : AnnDrawDesigner
   {
      public AnnPolylineDrawDesigner(IAnnAutomationControl automationControl, AnnContainer container, AnnObject annObject)
         : base(automationControl, container, annObject)
      {
      }

      public override bool OnPointerDown(AnnContainer sender, AnnPointerEventArgs e)
      {
         if (e.Button != AnnMouseButton.Left || OperationStatus == AnnDesignerOperationStatus.End)
            return false;
         base.OnPointerDown(sender, e);
         LeadPointD point = SnapPointToGrid(e.Location, true);
         if (IsTargetObjectAdded)
         {
            if (TargetObject is AnnProtractorObject && TargetObject.Points.Count == 3)
            {
               TargetObject.Points[2] = point;
               return EndWorking();
            }
            TargetObject.Points.Add(point);
            Working();
            return true;
         }
         TargetObject.Points.Clear();
         TargetObject.Points.Add(point);
         TargetObject.Points.Add(point);
         StartWorking();
         return true;
      }

      public override bool OnPointerMove(AnnContainer sender, AnnPointerEventArgs e)
      {
         if (!IsTargetObjectAdded || OperationStatus == AnnDesignerOperationStatus.End)
            return false;
         TargetObject.Points[TargetObject.Points.Count - 1] = SnapPointToGrid(e.Location, true);
         Working();
         return true;
      }

      public override bool OnPointerUp(AnnContainer sender, AnnPointerEventArgs e)
      {
         if (!IsTargetObjectAdded || e.Button != AnnMouseButton.Left)
            return false;
         base.OnPointerUp(sender, e);
         if (!IsExtendedMode)
            EndWorking();
         return true;
      }

      /// <summary>
      /// Ends an extended-mode drawing; the presses of the double click added points on top of
      /// the last one, and those points are dropped.
      /// </summary>
      public override bool OnPointerDoubleClick(AnnContainer sender, AnnPointerEventArgs e)
      {
         if (!IsTargetObjectAdded || OperationStatus == AnnDesignerOperationStatus.End)
            return false;
         while (TargetObject.Points.Count > 2 && TargetObject.Points[TargetObject.Points.Count - 1].Equals(TargetObject.Points[TargetObject.Points.Count - 2]))
            TargetObject.Points.RemoveAt(TargetObject.Points.Count - 1);
         EndWorking();
         return true;
      }
   }
}
