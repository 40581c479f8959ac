/*
 * Settings holder for the nudge tool action: width, height, shape and an auto-detect flag, each
 * stored in a plain read-write property.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// This class provides arguments for the MedicalViewerNudgeTool action
   /// </summary>
   public class MedicalViewerNudgeTool : MedicalViewerBaseAction
   {
      #region Private Data

      int _width;
      int _height;
      MedicalViewerNudgeToolShape _shape;
      bool _autoDetect;

      #endregion

      #region Public

      public bool AutoDetect
      {
         get { return _autoDetect; }
         set { _autoDetect = value; }
      }

      /// <summary>
      /// Unlike the magnify glass settings, these setters neither change ActionApplyingLevel nor
      /// notify any cell; they only store the value.
      /// </summary>
      public int Width
      {
         get { return _width; }
         set { _width = value; }
      }

      public int Height
      {
         get { return _height; }
         set { _height = value; }
      }

      public MedicalViewerNudgeToolShape Shape
      {
         get { return _shape; }
         set { _shape = value; }
      }
      #endregion
   }
}
