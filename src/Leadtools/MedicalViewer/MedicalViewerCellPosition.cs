using System;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// MedicalViewerCellPosition. This cannot be changed.
   /// </summary>
   public class MedicalViewerCellPosition
   {
      #region Internal Members

      private Int32 _row;
      private Int32 _column;

      #endregion

      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="row">The row.</param>
      /// <param name="column">The column.</param>
      public MedicalViewerCellPosition(Int32 row, Int32 column)
      {
         // Both fields are set only here, so a position never changes after it is built.
         _column = column;
         _row = row;
      }

      #region Public Properties

      /// <summary>
      /// Gets the row.
      /// </summary>
      public Int32 Row
      {
         get { return _row; }
      }

      /// <summary>
      /// Gets the column.
      /// </summary>
      public Int32 Column
      {
         get { return _column; }
      }
      #endregion
   }
}
