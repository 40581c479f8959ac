using System.Collections.Generic;
using System.Windows.Forms;
using Leadtools.Annotations.Engine;

namespace Leadtools.Annotations.Automation
{
   /// <summary>
   /// The annotation tools shared by the automations: one AnnAutomationObject for each kind of
   /// object, found by position in Objects or by id.
   /// </summary>
   public class AnnAutomationManager
   {
      private readonly List<AnnAutomationObject> _objects = new List<AnnAutomationObject>();

      private AnnAutomationManager(AnnRenderingEngine renderingEngine)
      {
         RenderingEngine = renderingEngine;
      }

      public static AnnAutomationManager Create(AnnRenderingEngine renderingEngine)
      {
         return new AnnAutomationManager(renderingEngine);
      }

      public AnnRenderingEngine RenderingEngine { get; private set; }

      public List<AnnAutomationObject> Objects
      {
         get { return _objects; }
      }

      /// <summary>
      /// Adds the built-in tools. Callers index Objects by position (the viewer's cursor table)
      /// and look tools up by id (the viewer's action table), so neither the order nor the ids
      /// may change. The stamp, button and media tools use the nearest object kind the engine has.
      /// </summary>
      public void CreateDefaultObjects()
      {
         Add(-1, new AnnSelectionObject()); // 0 Select
         Add(-29, new AnnGroupObject()); // 1 Group
         Add(-2, new AnnPolylineObject()); // 2 Line
         Add(-3, new AnnRectangleObject()); // 3 Rectangle
         Add(-4, new AnnEllipseObject()); // 4 Ellipse
         Add(-5, new AnnPolylineObject()); // 5 Polyline
         Add(-6, new AnnPolylineObject { IsClosed = true }); // 6 Polygon
         Add(-7, new AnnCurveObject()); // 7 Curve
         Add(-8, new AnnCurveObject { IsClosed = true }); // 8 Closed Curve
         Add(-9, new AnnPointerObject()); // 9 Pointer
         Add(-10, new AnnPolylineObject()); // 10 Freehand
         Add(-11, new AnnHiliteObject()); // 11 Highlight
         Add(-12, new AnnTextObject()); // 12 Text
         Add(-13, new AnnTextRollupObject()); // 13 Text Rollup
         Add(-14, new AnnTextPointerObject()); // 14 Text Pointer
         Add(-15, new AnnNoteObject()); // 15 Note
         Add(-17, new AnnRubberStampObject()); // 16 Rubber Stamp
         Add(-16, new AnnRubberStampObject()); // 17 Stamp
         Add(-18, new AnnHotspotObject()); // 18 Hotspot
         Add(-19, new AnnFreehandHotspotObject()); // 19 Freehand Hotspot
         Add(-20, new AnnHotspotObject()); // 20 Button
         Add(-21, new AnnPointObject()); // 21 Point
         Add(-23, new AnnRulerObject()); // 22 Ruler
         Add(-24, new AnnPolyRulerObject()); // 23 Poly Ruler
         Add(-25, new AnnProtractorObject()); // 24 Protractor
         Add(-26, new AnnCrossProductObject()); // 25 Cross Product
         Add(-22, new AnnRedactionObject()); // 26 Redaction
         Add(-27, new AnnEncryptObject()); // 27 Encryption
         Add(-28, new AnnAudioObject()); // 28 Audio
         Add(-30, new AnnAudioObject()); // 29 Media
      }

      /// <summary>
      /// Returns the tool with the given id, or null when there is none.
      /// </summary>
      public AnnAutomationObject FindObjectById(int id)
      {
         return _objects.Find(automationObject => automationObject.Id == id);
      }

      private void Add(int id, AnnObject template)
      {
         template.SetId(id);
         _objects.Add(new AnnAutomationObject(id, template, Cursors.Cross));
      }
   }
}
