using System;
using System.Windows.Forms;
using System.Drawing.Imaging;
using Leadtools;
using Collections = System.Collections;
using System.Drawing;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// MedicalViewerCutlineCreatedEventArgs event
   /// </summary>
   public class MedicalViewerCutlineCreatedEventArgs : EventArgs
   {
      #region Internal Members

      private Boolean _doubleCutLine;
      private MedicalViewerCell _firstCell;
      private MedicalViewerCell _secondCell;

      #endregion

      #region Constructor
      /// <summary>
      /// Constructor
      /// </summary>
      public MedicalViewerCutlineCreatedEventArgs(Boolean doubleCutLine)
         : base()
      {
         _doubleCutLine = doubleCutLine;
      }
      #endregion

      #region Public Properties

      /// <summary>
      /// Gets the DoubleCutLine property.
      /// </summary>
      public Boolean DoubleCutLine
      {
         get { return _doubleCutLine; }
      }

      /// <summary>
      /// Gets and sets the first cell.
      /// </summary>
      public MedicalViewerCell FirstCell
      {
         get { return _firstCell; }
         set { _firstCell = value; }
      }

      /// <summary>
      /// Gets and sets the second cell.
      /// </summary>
      public MedicalViewerCell SecondCell
      {
         get { return _secondCell; }
         set { _secondCell = value; }
      }

      #endregion
   }

   /// <summary>
   /// Medical Viewer PlaneCutLine class. This derived from ReferenceLine
   /// </summary>
   public class MedicalViewerPlaneCutLine : MedicalViewerReferenceLine
   {
      #region Internal Members

      private Color _color;
      internal MedicalViewerCell _derivativeCell;

      #endregion

      #region Constructor / Destructor

      /// <summary>
      /// Constructor
      /// </summary>
      public MedicalViewerPlaneCutLine(MedicalViewerCell derivativeCell)
         : base()
      {
         _derivativeCell = derivativeCell;
      }

      /// <summary>
      /// Constructor
      /// </summary>
      public MedicalViewerPlaneCutLine()
         : base()
      {
         _type = MedicalViewerReferenceLineType.Reference;
      }
      #endregion

      #region Public Properties

      /// <summary>
      /// Gets and sets the color of cut line.
      /// </summary>
      public Color Color
      {
         // Colour is held by the derivative cell's reference line once a parent cell exists;
         // before that, only the local field is used.
         get
         {
            if (_parentCell != null)
            {
               _color = _derivativeCell.ReferenceLine.Color;
            }
            return _color;
         }
         set
         {
            _color = value;
            if (_parentCell != null)
            {
               _derivativeCell.ReferenceLine.Color = _color;
            }
         }
      }

      /// <summary>
      /// Gets and sets the derivative cell.
      /// </summary>
      public MedicalViewerCell DerivativeCell
      {
         get { return _derivativeCell; }
         internal set { _derivativeCell = value; }
      }

      /// <summary>
      /// Sets the slice thickness.
      /// </summary>
      public Double SliceThickness
      {
         set
         {
            unsafe
            {
               // Only cut-type lines attached to a cell pass thickness to the engine; otherwise
               // the value is dropped and nothing stores it.
               if (_parentCell != null && _type == MedicalViewerReferenceLineType.Cut)
               {
                  HWND__* cellHandle = (HWND__*)_parentCell.Handle.ToPointer();
                  // A line not in the list gives -1, which is passed on to the engine as it
                  // stands.
                  Int32 index = _parentCell.ReferenceLine.CutLines.IndexOf(this);
                  Int32 generatorIndex = NativeMethods.GetGeneratorIndexInAPI(cellHandle, index, 0, 0);
                  NativeMethods.L_SetReferenceLineThickness(cellHandle, generatorIndex, value);
               }
            }
         }
      }

      #endregion
   }
}
