using Leadtools;
using Leadtools.Annotations.Engine;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// A cell that shows the frames of its image in sub-cells, in rows and columns.
   /// </summary>
   public class MedicalViewerMultiCell : MedicalViewerCell
   {
      /// <summary>
      /// Constructs a new empty multi cell.
      /// </summary>
      public MedicalViewerMultiCell()
      {
      }

      /// <summary>
      /// Constructs a new multi cell that shows the given image; null makes an empty cell.
      /// </summary>
      public MedicalViewerMultiCell(RasterImage image)
      {
         Image = image;
      }

      /// <summary>
      /// Gets the number of sub-cell rows.
      /// </summary>
      public int Rows
      {
         get { return _rows; }
      }

      /// <summary>
      /// Gets the number of sub-cell columns.
      /// </summary>
      public int Columns
      {
         get { return _columns; }
      }

      /// <summary>
      /// Sets the annotation container of the given sub-cell.
      /// </summary>
      public void SetAnnotationContainer(AnnContainer annContainer, int subCellIndex)
      {
         SubCell_SetAnnotationContainer(annContainer, subCellIndex);
      }
   }
}
