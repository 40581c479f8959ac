namespace Leadtools.Annotations.Automation
{
   /// <summary>
   /// One annotation tool of the automation: its id, the template that new objects are
   /// cloned from, and the cursor shown while it draws.
   /// </summary>
   public class AnnAutomationObject
   {
      public AnnAutomationObject(int id, Leadtools.Annotations.Engine.AnnObject objectTemplate, object drawCursor)
      {
         Id = id;
         ObjectTemplate = objectTemplate;
         DrawCursor = drawCursor;
      }

      public int Id { get; private set; }

      public Leadtools.Annotations.Engine.AnnObject ObjectTemplate { get; private set; }

      /// <summary>
      /// A System.Windows.Forms.Cursor; typed object as callers cast it.
      /// </summary>
      public object DrawCursor { get; private set; }
   }
}
