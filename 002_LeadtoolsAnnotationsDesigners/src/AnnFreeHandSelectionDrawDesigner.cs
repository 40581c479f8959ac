namespace Leadtools.Annotations.Designers
{
   public class AnnFreeHandSelectionDrawDesigner : AnnFreehandDrawDesigner
   {
      private Leadtools.Annotations.Engine.AnnRectangleObject _annRectSelectionObject;
      /// <summary>
      /// One shared polyline built once for every instance, so changing its stroke changes the
      /// lasso outline drawn by all of them.
      /// </summary>
      private static Leadtools.Annotations.Engine.AnnPolylineObject _dummyFreehand;

      public override Leadtools.Annotations.Engine.AnnObject FinalTargetObject
      {
         get
         {
            return null;
         }
      }

      static AnnFreeHandSelectionDrawDesigner()
      {
         _dummyFreehand = new Leadtools.Annotations.Engine.AnnPolylineObject();
         // The fixed negative id keeps this shared outline apart from real marks, which carry
         // their own ids.
         _dummyFreehand.SetId(-10);

         Leadtools.Annotations.Engine.AnnStroke annStroke = Leadtools.Annotations.Engine.AnnStroke.Create(Leadtools.Annotations.Engine.AnnSolidColorBrush.Create("darkgreen"), LeadLengthDExtensions.Create(1d));
         // Dash pattern of 4 then 2 repeated, in stroke units: one long dash followed by two short
         // ones, 14 units per cycle.
         annStroke.StrokeDashArray = new double[] { 4, 2, 2, 2, 2, 2 };
         _dummyFreehand.Stroke = annStroke;
      }

      protected override bool StartWorking()
      {
         return true;
      }
      protected override bool EndWorking()
      {

         return true;
      }

      /// <summary>
      /// Always returns null, so callers have to handle a null collection instead of an empty one.
      /// </summary>
      private Leadtools.Annotations.Engine.AnnObjectCollection GetObjectsInsidePolyline(Leadtools.Annotations.Engine.AnnPolylineObject polyline, Leadtools.Annotations.Engine.AnnObjectCollection coll)
      {
         return null;
      }

   }
}
