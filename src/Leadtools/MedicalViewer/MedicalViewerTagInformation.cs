using System;
using System.Windows.Forms;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// MedicalViewerTagInformation class.
   /// </summary>
   public class MedicalViewerTagInformation
   {
      #region Internal Members

      private Int32 _position;
      private MedicalViewerTagAlignment _alignment;
      private String _text;
      private MedicalViewerTagType _type;
      internal Int32 _flag;

      #endregion

      #region Constructor / Destructor

      /// <summary>
      /// Constructor
      /// </summary>
      public MedicalViewerTagInformation(Int32 position, MedicalViewerTagAlignment alignment, String text, MedicalViewerTagType type)
      {
         // 15 sets all four change bits (1 position, 2 alignment, 4 type, 8 text), so every field
         // given to this constructor counts as set.
         _flag = 15;
         _position = position;
         _alignment = alignment;
         _text = text;
         _type = type;
      }

      /// <summary>
      /// Constructor
      /// </summary>
      public MedicalViewerTagInformation()
      {
         // Zero means no field is marked as set; the defaults here count only after a setter sets
         // its bit.
         _flag = 0;
         _position = 0;
         _alignment = MedicalViewerTagAlignment.TopLeft;
         _text = "Default Tag Text";
         _type = MedicalViewerTagType.UserData;
      }
      #endregion

      #region Public Properties

      /// <summary>
      /// Gets and sets the Position.
      /// </summary>
      public Int32 Position
      {
         get { return _position; }
         // Bits are only ORed in and never cleared, so once a field is marked it stays marked for
         // the life of the object.
         set { _flag |= 1; _position = value; }
      }

      /// <summary>
      /// Gets and sets the Alignment.
      /// </summary>
      public MedicalViewerTagAlignment Alignment
      {
         get { return _alignment; }
         set { _flag |= 2; _alignment = value; }
      }

      /// <summary>
      /// Gets and sets the Text.
      /// </summary>
      public String Text
      {
         get { return _text; }
         set { _flag |= 8; _text = value; }
      }

      /// <summary>
      /// Gets and sets the Type.
      /// </summary>
      public MedicalViewerTagType Type
      {
         get { return _type; }
         set { _flag |= 4; _type = value; }
      }
      #endregion
   }
}
