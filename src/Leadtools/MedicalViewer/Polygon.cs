/*
 * Keeps an ordered, growable list of floating-point points, filled one at a time through Add.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Leadtools.MedicalViewer
{
   internal class Polygon
   {
      public List<PointF> Points;

      public Polygon()
      {
         Points = new List<PointF>();
      }

      #region Public member functions

      /// <summary>
      /// Appends in call order; duplicate points are kept.
      /// </summary>
      public void Add(PointF pointF)
      {
         Points.Add(pointF);
      }
      #endregion
   }
}
