using System.Windows.Forms;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// MedicalViewerKeys action class
   /// </summary>
   public class MedicalViewerKeys
   {
      #region Internal Members

      /// <summary>
      /// Each direction holds one key, and the modifiers are stored once for all four.
      /// </summary>
      private Keys _mouseUp;
      private Keys _mouseDown;
      private Keys _mouseLeft;
      private Keys _mouseRight;
      private MedicalViewerModifiers _modifiers;

      #endregion

      #region Constructor & Destructor

      /// <summary>
      /// Constructor.
      /// </summary>
      public MedicalViewerKeys(Keys mouseUp, Keys mouseDown, Keys mouseLeft, Keys mouseRight, MedicalViewerModifiers modifiers)
      {
         _mouseUp = mouseUp;
         _mouseDown = mouseDown;
         _mouseLeft = mouseLeft;
         _mouseRight = mouseRight;
         _modifiers = modifiers;
      }

      /// <summary>
      /// Constructor.
      /// </summary>
      public MedicalViewerKeys()
      {
         // Keys.None in every direction, and no modifiers, means no keyboard mapping until values
         // are assigned.
         _mouseUp = Keys.None;
         _mouseDown = Keys.None;
         _mouseLeft = Keys.None;
         _mouseRight = Keys.None;
         _modifiers = MedicalViewerModifiers.None;
      }
      #endregion

      #region Public Properties

      /// <summary>
      /// Gets and sets the mouse up.
      /// </summary>
      public Keys MouseUp
      {
         get { return _mouseUp; }
         set { _mouseUp = value; }
      }

      /// <summary>
      /// Gets and sets the mouse down.
      /// </summary>
      public Keys MouseDown
      {
         get { return _mouseDown; }
         set { _mouseDown = value; }
      }

      /// <summary>
      /// Gets and sets the mouse left.
      /// </summary>
      public Keys MouseLeft
      {
         get { return _mouseLeft; }
         set { _mouseLeft = value; }
      }

      /// <summary>
      /// Gets and sets the mouse right.
      /// </summary>
      public Keys MouseRight
      {
         get { return _mouseRight; }
         set { _mouseRight = value; }
      }

      /// <summary>
      /// Gets and sets the modifiers.
      /// </summary>
      public MedicalViewerModifiers Modifiers
      {
         get { return _modifiers; }
         set { _modifiers = value; }
      }
      #endregion
   }
}
