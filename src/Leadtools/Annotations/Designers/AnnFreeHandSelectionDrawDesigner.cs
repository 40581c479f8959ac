using Leadtools.Annotations.Engine;

namespace Leadtools.Annotations.Designers
{
   public class AnnFreeHandSelectionDrawDesigner : AnnFreehandDrawDesigner
   {
      private AnnRectangleObject _annRectSelectionObject;
      /// <summary>
      /// One shared polyline built once for every instance, so changing its stroke changes the
      /// lasso outline drawn by all of them.
      /// </summary>
      private static AnnPolylineObject _dummyFreehand;

      /// <summary>
      /// Once drawing ends: a rectangle around the objects inside the lasso, or null when it holds
      /// none.
      /// </summary>
      public override AnnObject FinalTargetObject
      {
         get
         {
            return _annRectSelectionObject;
         }
      }

      public AnnFreeHandSelectionDrawDesigner(IAnnAutomationControl automationControl, AnnContainer container)
         : base(automationControl, container, _dummyFreehand)
      {
      }

      static AnnFreeHandSelectionDrawDesigner()
      {
         _dummyFreehand = new AnnPolylineObject();
         // The fixed negative id keeps this shared outline apart from real marks, which carry
         // their own ids.
         _dummyFreehand.SetId(-10);

         AnnStroke annStroke = AnnStroke.Create(AnnSolidColorBrush.Create("darkgreen"), LeadLengthDExtensions.Create(1d));
         // Dash pattern of 4 then 2 repeated, in stroke units: one long dash followed by two short
         // ones, 14 units per cycle.
         annStroke.StrokeDashArray = new double[] { 4, 2, 2, 2, 2, 2 };
         _dummyFreehand.Stroke = annStroke;
      }

      protected override bool StartWorking()
      {
         _annRectSelectionObject = null;
         return base.StartWorking();
      }
      /// <summary>
      /// Takes the lasso out of the container and builds the selection rectangle before Draw is
      /// raised with End.
      /// </summary>
      protected override bool EndWorking()
      {
         Container.Children.Remove(_dummyFreehand);
         AnnObjectCollection inside = GetObjectsInsidePolyline(_dummyFreehand, Container.Children);
         if (inside.Count > 0)
         {
            // A selection's bounds are those of all its objects together.
            AnnSelectionObject selection = new AnnSelectionObject();
            foreach (AnnObject annObject in inside)
               selection.SelectedObjects.Add(annObject);
            _annRectSelectionObject = new AnnRectangleObject();
            _annRectSelectionObject.Rect = selection.Bounds;
         }
         return base.EndWorking();
      }

      /// <summary>
      /// The objects of coll whose bounds lie wholly inside the polyline, closed from its last
      /// point back to its first; an empty collection when there are none.
      /// </summary>
      private AnnObjectCollection GetObjectsInsidePolyline(AnnPolylineObject polyline, AnnObjectCollection coll)
      {
         AnnObjectCollection inside = new AnnObjectCollection();
         foreach (AnnObject annObject in coll)
         {
            LeadRectD r = annObject.Bounds;
            if (annObject != polyline && IsInside(polyline, r.Left, r.Top) && IsInside(polyline, r.Right, r.Top) && IsInside(polyline, r.Right, r.Bottom) && IsInside(polyline, r.Left, r.Bottom))
               inside.Add(annObject);
         }
         return inside;
      }

      // Even-odd rule: a ray from the point crosses the outline an odd number of times.
      private static bool IsInside(AnnPolylineObject polyline, double x, double y)
      {
         bool inside = false;
         for (int i = 0, j = polyline.Points.Count - 1; i < polyline.Points.Count; j = i++)
         {
            LeadPointD a = polyline.Points[i], b = polyline.Points[j];
            if ((a.Y > y) != (b.Y > y) && x < (b.X - a.X) * (y - a.Y) / (b.Y - a.Y) + a.X)
               inside = !inside;
         }
         return inside;
      }

   }
}
