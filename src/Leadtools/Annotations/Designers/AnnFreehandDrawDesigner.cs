/*
 * Collects a grid-snapped point at the press and at every move while the left button is held, then
 * ends the drawing on the left release. Each handler returns whether it took the event. A press is
 * refused once the object counts as added, so one designer draws one polyline.
 */
using Leadtools.Annotations.Engine;

namespace Leadtools.Annotations.Designers
{
   /// <summary>
   /// Draws a polyline by hand: a left press starts it, every move while the button is down adds
   /// a point, and the release ends it.
   /// </summary>
   public class AnnFreehandDrawDesigner : AnnDrawDesigner
   {
      public AnnFreehandDrawDesigner(IAnnAutomationControl automationControl, AnnContainer container, AnnPolylineObject annObject)
         : base(automationControl, container, annObject)
      {
      }

      public override bool OnPointerDown(AnnContainer sender, AnnPointerEventArgs e)
      {
         if (e.Button != AnnMouseButton.Left || IsTargetObjectAdded)
            return false;
         base.OnPointerDown(sender, e);
         // Clearing drops any points the object already had, so the polyline starts from the press
         // point alone.
         TargetObject.Points.Clear();
         TargetObject.Points.Add(SnapPointToGrid(e.Location, true));
         StartWorking();
         return true;
      }

      public override bool OnPointerMove(AnnContainer sender, AnnPointerEventArgs e)
      {
         if (!IsMouseLeftButtonDown || !IsTargetObjectAdded)
            return false;
         TargetObject.Points.Add(SnapPointToGrid(e.Location, true));
         Working();
         return true;
      }

      public override bool OnPointerUp(AnnContainer sender, AnnPointerEventArgs e)
      {
         // The release is taken only for the left button, and only while the base still records it
         // as held.
         if (!IsMouseLeftButtonDown || e.Button != AnnMouseButton.Left)
            return false;
         base.OnPointerUp(sender, e);
         EndWorking();
         return true;
      }
   }
}
