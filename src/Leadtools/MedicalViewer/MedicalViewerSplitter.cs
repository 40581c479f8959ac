/*
 * Holds one splitter's position as a fraction of the viewer. When the splitter belongs to a
 * collection, setting the position is validated against its neighbours and forwarded to the native
 * container, using the collection's orientation and this splitter's index.
 */
using System;
using System.Linq;
using System.Drawing.Design;
using System.Windows.Forms.Design;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// Represents a splitter used to separate between <see cref="MedicalViewerCell"/> objects.
   /// </summary>
   public class MedicalViewerSplitter
   {      
      internal MedicalViewerSplitterCollection<MedicalViewerSplitter> _parent;
      internal double _splitterPosition;
      internal MedicalViewerSplitter(MedicalViewerCollection<MedicalViewerSplitter> parent)
      {
         _parent = (MedicalViewerSplitterCollection<MedicalViewerSplitter>)parent;
      }

      /// <summary>
      /// Constructs a new MedicalViewerSplitter object
      /// </summary>
      public MedicalViewerSplitter()
      {
      }

      
      public double Position
      {
         get { return _splitterPosition; }
         set
         {
            unsafe
            {
               if (_parent != null)
               {
                  int index = _parent.IndexOf(this);
                  // Each splitter must stay at least 0.01 away from its neighbours, within 0 to
                  // 0.99. For example, a middle splitter with neighbours at 0.3 and 0.6 accepts
                  // 0.31 to 0.59.
                  double minLimit = index == 0 ? 0 : Math.Min(0.99, _parent[index - 1].Position + 0.01);
                  double maxLimit = index == _parent.Count - 1 ? 0.99 : Math.Max(0, _parent[index + 1].Position - 0.01);
                  if ((value >= minLimit) && (value <= maxLimit))
                  {
                     NativeMethods.L_DispContainerSetPosition(_parent.Parent.hContainer.ToPointer(), _parent.Horizontal ? 1 : 0, index, value);
                  }
                  else
                  {
                     throw new Exception(string.Format("Invalid Range, valid values are from ({0}) to ({1})", minLimit, maxLimit));
                  }

               }
               // A detached splitter stores any value unchecked. An out-of-range value throws
               // before this line, leaving the old position in place.
               this._splitterPosition = value;
            }
         }
      }
   }
}
