/*
 * Orders cells by ascending OverlapPriority using that value's own CompareTo, so cells with lower
 * priorities sort first.
 */
using System;
using System.Collections.Generic;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// Compares cells by their overlap priority
   /// </summary>
   internal class IndexCompare : IComparer<MedicalViewerBaseCell>
   {
      public IndexCompare()
      {
      }

      public int Compare(MedicalViewerBaseCell cell1, MedicalViewerBaseCell cell2)
      {
         return cell1.OverlapPriority.CompareTo(cell2.OverlapPriority);
      }
   }
}
