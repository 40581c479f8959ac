/*
 * Mutable pair of window-level values, width and center. An empty construction leaves both at
 * zero.
 */
namespace Leadtools.MedicalViewer
{
   public class MedicalViewerWindowLevelValues
   {
      #region Private Data

      private int _center;
      private int _width;

      #endregion

      #region Public

      public MedicalViewerWindowLevelValues()
      {
      }

      /// <summary>
      /// Width comes first and center second here, the reverse of the field order.
      /// </summary>
      public MedicalViewerWindowLevelValues(int width, int center)
      {
         _center = center;
         _width = width;
      }

      public int Center
      {
         get { return _center; }
         set { _center = value; }
      }

      public int Width
      {
         get { return _width; }
         set { _width = value; }
      }

      #endregion
   }
}
