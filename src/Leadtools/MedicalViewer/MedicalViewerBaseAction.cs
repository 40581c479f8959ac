/*
 * Root of the action settings classes; it holds only an internal applying level, which derived
 * classes assign or widen with bitwise OR.
 */
using System.Windows.Forms;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// This is class MedicalViewerBaseAction
   /// </summary>
   public class MedicalViewerBaseAction
   {
      #region Data Member
      internal MedicalViewerApplyingLevel ActionApplyingLevel;

      #endregion Data Member

      public MedicalViewerBaseAction()
      {

      }
   }
}
