using System;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// Represents the minimum and maximum windowing values the user can select from.
   /// </summary>
   public class WindowLevelRange
   {
      private int _minimumCenter;
      private int _maximumCenter;
      private int _minimumWidth;
      private int _maximumWidth;
      private MedicalViewerSubCell _parent;

      /// <summary>
      /// Gets or sets the minimum center value that the user can specify.
      /// </summary>
      public int MinimumCenter
      {
         get { return _minimumCenter; }
         set
         {
            _minimumCenter = value;
            Update();
         }
      }

      /// <summary>
      /// Gets or sets the maximum center value that the user can specify.
      /// </summary>
      public int MaximumCenter
      {
         get { return _maximumCenter; }
         set
         {
            _maximumCenter = value;
            Update();
         }
      }

      /// <summary>
      /// Gets or sets the minimum width value that the user can specify.
      /// </summary>
      public int MinimumWidth
      {
         get { return _minimumWidth; }
         set
         {
            _minimumWidth = value;
            Update();
         }
      }

      /// <summary>
      /// Gets or sets the maximum width that the user can specify.
      /// </summary>
      public int MaximumWidth
      {
         get { return _maximumWidth; }
         set
         {
            _maximumWidth = value;
            Update();
         }
      }

      internal MedicalViewerSubCell Parent
      {
         get { return _parent; }
         set { _parent = value; }
      }

      #region Public Methods

      /// <summary>
      /// Constructor for the WindowLevelRange class. Represents the minimum and maximum windowing values the user can select from. The default values are wide enough that they do not restrict the subcell they are assigned to.
      /// </summary>
      public WindowLevelRange()
      {
         // With these defaults the centre may range over ±65535 and the width over 1 to 65535,
         // wide enough that the subcell is not restricted.
         _minimumCenter = -65535;
         _maximumCenter = 65535;
         _minimumWidth = 1;
         _maximumWidth = UInt16.MaxValue;
      }

      /// <summary>
      /// Constructor for the WindowLevelRange class. Represents the minimum and maximum windowing values the user can select from.
      /// </summary>
      /// <param name="minimumCenter">The minimum center value that the user is allowed to specify for the window/level function that is applied to images.</param>
      /// <param name="maximumCenter">The maximum center value that the user is allowed to specify for the window/level function that is applied to images.</param>
      /// <param name="minimumWidth">The minimum width that the user is allowed to specify for the window/level function that is applied to images.</param>
      /// <param name="maximumWidth">The maximum width that the user is allowed to specify for the window/level function that is applied to images.</param>
      public WindowLevelRange(int minimumCenter, int maximumCenter, int minimumWidth, int maximumWidth)
      {
         _minimumCenter = minimumCenter;
         _maximumCenter = maximumCenter;
         _minimumWidth = minimumWidth;
         _maximumWidth = maximumWidth;
         // Update does nothing here, because Parent is still null until the range is assigned to a
         // subcell.
         Update();
      }
      #endregion
      /// <summary>
      /// Each setter sends all four bounds again, so the stored values and the display container
      /// stay the same.
      /// </summary>
      private unsafe void Update()
      {
         MedicalViewerSubCell subCell = _parent;
         if (subCell != null)
         {
            // The flag 1 turns the bounds on; the subcell's setter passes 0 when the range is
            // cleared.
            var ret = NativeMethods.L_DispContainerSetWindowLevelBounds((HWND__*)subCell._parent.Handle.ToPointer(),
               _parent._parent.SubCells.IndexOf(_parent),
               1, MinimumCenter, MaximumCenter, MinimumWidth, MaximumWidth);
            // A native error code returned here is passed to CheckTheReturnValueForErrors.
            PrivateUtilities.CheckTheReturnValueForErrors(ret);
         }
      }
   }
}
