/*
 * Settings for the region action: a create-from-center flag and a combine mode. Both are plain
 * properties that neither change the applying level nor notify a cell.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// This class provides arguments for the MedicalViewerRegion action
   /// </summary>
   public class MedicalViewerRegion : MedicalViewerBaseAction
   {
      #region Private Data

      bool _createFromCenter;
      RasterRegionCombineMode _operation;

      #endregion

      #region public

      public bool CreateFromCenter
      {
         get { return _createFromCenter; }
         set { _createFromCenter = value; }
      }

      public RasterRegionCombineMode Operation
      {
         get { return _operation; }
         set { _operation = value; }
      }
      #endregion
   }
}
