using Leadtools.Annotations.Engine;

namespace Leadtools.Annotations.Designers
{
   /// <summary>
   /// Edit designer of a text object: a double click on the object asks the automation to edit
   /// its text, and with AutoSizeAfterEdit the object is sized to its text when editing ends.
   /// </summary>
   public class AnnTextEditDesigner : AnnEditDesigner
   {
      public AnnTextEditDesigner(IAnnAutomationControl automationControl, AnnContainer container, AnnTextObject annObject)
         : base(automationControl, container, annObject)
      {
      }

      public bool AutoSizeAfterEdit { get; set; }

      public override bool OnPointerDoubleClick(AnnContainer sender, AnnPointerEventArgs e)
      {
         AnnTextObject text = TargetObject as AnnTextObject;
         if (text == null || Automation == null || !text.HitTestPoint(Container.Mapper.PointToContainerCoordinates(e.Location), 0))
            return false;
         Automation.OnEditText(new AnnEditTextEventArgs(text, Container.Mapper.RectFromContainerCoordinates(text.Bounds, AnnFixedStateOperations.None)));
         return true;
      }

      public override void End()
      {
         AnnTextObject text = TargetObject as AnnTextObject;
         if (AutoSizeAfterEdit && text != null && text.Font != null && !string.IsNullOrEmpty(text.Text))
         {
            using (System.Drawing.Font font = new System.Drawing.Font(text.Font.FontFamilyName, (float)text.Font.FontSize))
            {
               System.Drawing.Size size = System.Windows.Forms.TextRenderer.MeasureText(text.Text, font);
               LeadSizeD containerSize = Container.Mapper.SizeToContainerCoordinates(LeadSizeD.Create(size.Width, size.Height));
               text.Rect = LeadRectD.Create(text.Rect.X, text.Rect.Y, containerSize.Width, containerSize.Height);
            }
         }
         base.End();
      }
   }
}
