using System;
using System.Runtime.InteropServices;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// 3D point
   /// </summary>

   [StructLayout(LayoutKind.Sequential)]
   public struct Point3D
   {
      #region Private Data

      /// <summary>
      /// Coordinates are stored as float, so double inputs lose precision.
      /// </summary>
      private float _x;
      private float _y;
      private float _z;

      #endregion

      #region Public

      /// <summary>
      /// Constructor sets point parameters
      /// 
      /// Parameters:
      /// x: x-coordinate
      /// y: y-coordinate
      /// z: z-coordinate
      /// </summary> 
      public Point3D(double x, double y, double z)
      {
         _x = (float)x;
         _y = (float)y;
         _z = (float)z;
      }

      /// <summary>
      /// Gets the horizontal coordinate
      /// 
      /// Returns: 
      /// float representing the horizontal coordinate
      /// </summary> 
      public float X
      {
         get { return _x; }
         set { _x = value; }
      }

      /// <summary>
      /// Gets the vertical coordinate
      /// 
      /// Returns: 
      /// float representing the vertical coordinate
      /// </summary> 
      public float Y
      {
         get { return _y; }
         set { _y = value; }
      }

      /// <summary>
      /// Gets the depth coordinate
      /// 
      /// Returns: 
      /// float representing the depth coordinate
      /// </summary> 
      public float Z
      {
         get { return _z; }
         set { _z = value; }
      }

      /// <summary>
      /// Gets a Point3D with X, Y and Z set to zero
      /// </summary> 
      public static Point3D Empty
      {
         get
         {
            return new Point3D(0, 0, 0);
         }
      }

      /// <summary>
      /// Creates a 3D point from an array of three double values
      /// 
      /// Parameters:
      /// double[] : array of three double values
      /// 
      /// Returns: 
      /// Point3D
      /// </summary>
      public static Point3D FromDoubleArray(double[] doubleArray)
      {
         // The array needs at least three elements, otherwise it throws IndexOutOfRangeException.
         // Elements after the third are ignored.
         return new Point3D(doubleArray[0], doubleArray[1], doubleArray[2]);
      }
      #endregion

      #region Internal
      [return: MarshalAs(UnmanagedType.Bool)]
      internal static bool PointsAreEqual(Point3D point1, Point3D point2)
      {
         // Every coordinate must match exactly, and any difference at all returns false.
         if (Math.Abs(point1.X - point2.X) == 0)
            if (Math.Abs(point1.Y - point2.Y) == 0)
               if (Math.Abs(point1.Z - point2.Z) == 0)
                  return true;

         return false;
      }

      #endregion
   }
}
