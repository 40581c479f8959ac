/*
 * Groups the splitters of one orientation for a viewer. Parent and Horizontal are read by
 * MedicalViewerSplitter.Position to reach the native container.
 */
using System.Reflection;
using System.Windows.Forms.Design;
using System.Windows.Forms.ComponentModel;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// Represents the collection of <see cref="MedicalViewerSplitter"/> objects inside MedicalViewer
   /// </summary>
   [DefaultMember("Item")]
   public class MedicalViewerSplitterCollection<T> : MedicalViewerCollection<MedicalViewerSplitter> where T : MedicalViewerSplitter
   {
      internal MedicalViewer Parent;
      internal bool Horizontal;

      /// <summary>
      /// Constructs a new MedicalViewerSplitterCollection object
      /// </summary>
      public MedicalViewerSplitterCollection()
      {
         
      }
      internal MedicalViewerSplitterCollection(MedicalViewer parent , bool horizontal)
      {
         this.Parent = parent;
         this.Horizontal = horizontal;
      }
      internal void RemoveRange(int startIndex, int count)
      {
         // Removes from the highest index downward, so earlier removals don't shift the remaining
         // targets. A count of zero or less removes nothing.
         for (int i = count + startIndex - 1; i >= startIndex; i--)
         {
            RemoveAt(i);
         }
      }
      internal void AddRange(int count)
      {
         if (0 < count)
         {
            int i = count;
            do
            {
               // The internal constructor binds each new splitter to this collection, so its
               // Position setter validates and forwards values.
               Add(new MedicalViewerSplitter(this));

               i--;
            }
            while (i != 0);
         }
      }
   }
}
