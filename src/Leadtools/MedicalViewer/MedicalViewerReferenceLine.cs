using System;
using System.Windows.Forms;
using System.Drawing.Imaging;
using Leadtools;
using Collections = System.Collections;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// Point 2D struct.
   /// </summary>
   public struct Point2D
   {
      #region Internal Members

      private Double _x;
      private Double _y;

      #endregion

      #region Constructor

      /// <summary>
      /// Constructor
      /// </summary>
      public Point2D(Double x, Double y)
      {
         _x = x;
         _y = y;
      }

      #endregion

      #region Public Properties

      /// <summary>
      /// Gets and sets the X value.
      /// </summary>
      public Double X
      {
         get { return _x; }
         set { _x = value; }
      }

      /// <summary>
      /// Gets and sets the Y value.
      /// </summary>
      public Double Y
      {
         get { return _y; }
         set { _y = value; }
      }

      #endregion
   }

   /// <summary>
   /// Medical Viewer ReferenceLine class
   /// </summary>
   public class MedicalViewerReferenceLine
   {
      #region Internal Members

      internal MedicalViewer _parentViewer;
      internal MedicalViewerCell _parentCell;
      internal Point2D _point1;
      internal Point2D _point2;
      internal MedicalViewerReferenceLineType _type;

      /// <summary>
      /// Starts at the default (0,0) and is updated only by the Center setter, so the first move is
      /// measured from the origin.
      /// </summary>
      Point2D _center;

      #endregion

      #region Constructor & Destructor

      /// <summary>
      /// Constructor
      /// </summary>
      public MedicalViewerReferenceLine(Point2D point1, Point2D point2)
      {
         _point1 = point1;
         _point2 = point2;
      }

      /// <summary>
      /// Constructor
      /// </summary>
      public MedicalViewerReferenceLine()
      {
         _point1 = new Point2D(0, 0);
         _point2 = new Point2D(0, 0);
      }
      #endregion

      #region Public Properties

      /// <summary>
      /// Sets the center of the cut line.
      /// </summary>
      public Point2D Center
      {
         set
         {
            unsafe
            {
               // The engine moves the line by an offset rather than to a point, so the new center
               // minus the old one is sent. Example: old (10,10), new (4,6) gives (-6,-4).
               Point2D point = new Point2D(value.X - _center.X, value.Y - _center.Y);

               Int32 index = GetGeneratorIndex();

               NativeMethods.L_DispContainerMoveReferenceBy((HWND__*)_parentCell.Handle.ToPointer(), index, point.X, point.Y);
               // Store the new center only after the move, so the next offset is measured from it.
               _center = value;
            }
         }
      }
      #endregion

      #region Private methods
      /// <summary>
      /// Maps this line's position in its cell's list to the engine's generator index. The third
      /// argument is 0 for single plane lines and 1 for double plane lines; other types return -1.
      /// </summary>
      private Int32 GetGeneratorIndex()
      {
         // Exact type match: a subclass of either cut-line type falls through to -1.
         if (typeof(MedicalViewerPlaneCutLine) == this.GetType())
         {
            unsafe
            {
               return NativeMethods.GetGeneratorIndexInAPI((HWND__*)_parentCell.Handle.ToPointer(),
                  _parentCell.ReferenceLine.CutLines.IndexOf((MedicalViewerPlaneCutLine)this), 0, 0);
            }
         }
         if (typeof(MedicalViewerDoublePlaneCutLine) == this.GetType())
         {
            unsafe
            {
               return NativeMethods.GetGeneratorIndexInAPI((HWND__*)_parentCell.Handle.ToPointer(),
                  _parentCell.ReferenceLine.DoubleCutLines.IndexOf((MedicalViewerDoublePlaneCutLine)this), 1, 0);
            }
         }

         return -1;
      }

      /// <summary>
      /// Joins the line to the generator cell as a cut line and hands it to the engine, which draws
      /// it in the colour of the derivative cell's reference line; a colour set on the line before
      /// (not empty) becomes that colour. line is 0 for a single plane line, 1 and 2 for the two
      /// lines of a double plane line. A line the engine made itself (its list's
      /// _alreadyCreatedInAPI) is not handed to it again.
      /// </summary>
      internal unsafe void JoinCell(MedicalViewerCell generator, MedicalViewerCell derivative, int line, System.Drawing.Color color)
      {
         if (!color.IsEmpty)
            derivative.ReferenceLine.Color = color;
         _parentCell = generator;
         _parentViewer = generator.ParentViewer;
         _type = MedicalViewerReferenceLineType.Cut;
         tagGENERATORREFERENCELINE properties = new tagGENERATORREFERENCELINE();
         properties.Color = (uint)System.Drawing.ColorTranslator.ToWin32(derivative.ReferenceLine.Color);
         if (!(line == 0 ? generator.ReferenceLine.CutLines._alreadyCreatedInAPI : generator.ReferenceLine.DoubleCutLines._alreadyCreatedInAPI))
            NativeMethods.L_DispContainerAddGeneratorLine(_parentViewer.hContainer.ToPointer(), _parentViewer.Cells.IndexOf(generator), (HWND__*)derivative.Handle.ToPointer(), &properties, line, 0);
      }
      #endregion
   }
}
