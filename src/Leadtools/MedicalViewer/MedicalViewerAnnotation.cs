using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// Represents base annotation object that is inherited by all annotation classes
   /// </summary>
   public class MedicalViewerAnnotation : MedicalViewerBaseAction
   {
      private Color _annotationColor;
      private MedicalViewerAnnotationFlags _flags;
      /// <summary>
      /// Gets or sets the annotation color
      /// </summary>
      public Color AnnotationColor
      {
         get
         {
            return this._annotationColor;
         }
         set
         {
            // Changing the color marks the action as applying at cell level, in addition to any
            // level already set.
            this.ActionApplyingLevel |= MedicalViewerApplyingLevel.CellLevel;
            this._annotationColor = value;
         }
      }

      /// <summary>
      /// Gets or sets the annotation flags
      /// </summary>
      public MedicalViewerAnnotationFlags Flags
      {
         get
         {
            return this._flags;
         }
         set
         {
            this._flags = value;
         }
      }
   }
   /// <summary>
   /// Represents an object used to draw annotation ruler into MedicalViewer
   /// </summary>
   public class MedicalViewerAnnotationRuler : MedicalViewerAnnotation
   {
      private bool _simpleRuler;

      /// <summary>
      /// Constructs a new MedicalViewerAnnotationRuler
      /// </summary>
      /// <param name="simpleRuler">Indicating whether or not the ruler is just two points</param>
      public MedicalViewerAnnotationRuler(bool simpleRuler)
      {
         // New annotation tools start at viewer level. Setting a color later adds the cell level.
         this.ActionApplyingLevel = MedicalViewerApplyingLevel.ViewerLevel;
         this._simpleRuler = simpleRuler;
         // Creates a separate instance that is discarded; it does not affect this object.
         new MedicalViewerAnnotation();
      }
      /// <summary>
      /// Constructs a new MedicalViewerAnnotationRuler
      /// </summary>
      public MedicalViewerAnnotationRuler()
      {
         this.ActionApplyingLevel = MedicalViewerApplyingLevel.ViewerLevel;
         new MedicalViewerAnnotation();
      }
      /// <summary>
      /// Gets or sets a bool value indicating whether or not the ruler has only two points
      /// </summary>
      public bool SimpleRuler
      {
         get
         {
            return this._simpleRuler;
         }
         set
         {
            this._simpleRuler = value;
         }
      }
   }
   /// <summary>
   /// Represents an object used to draw annotation rectangle into MedicalViewer
   /// </summary>
   public class MedicalViewerAnnotationRectangle : MedicalViewerAnnotation
   {
      private bool _createFromCenter;

      /// <summary>
      /// Constructs a new MedicalViewerAnnotationRectangle
      /// </summary>
      /// <param name="createFromCenter">Indicating whether or not this annotation is supposed to be created from center</param>
      public MedicalViewerAnnotationRectangle(bool createFromCenter)
      {
         this.ActionApplyingLevel = MedicalViewerApplyingLevel.ViewerLevel;
         this._createFromCenter = createFromCenter;
         new MedicalViewerAnnotation();
      }
      /// <summary>
      /// Constructs a new MedicalViewerAnnotationRectangle
      /// </summary>
      public MedicalViewerAnnotationRectangle()
      {
         this.ActionApplyingLevel = MedicalViewerApplyingLevel.ViewerLevel;
         new MedicalViewerAnnotation();
      }

      /// <summary>
      /// Gets or sets a bool value indicating whether or not this annotation is created from center
      /// </summary>
      public bool CreateFromCenter
      {
         get
         {
            return this._createFromCenter;
         }
         set
         {
            this._createFromCenter = value;
         }
      }
   }
   /// <summary>
   /// Represents an object used to draw annotation ellipse into MedicalViewer
   /// </summary>
   public class MedicalViewerAnnotationEllipse : MedicalViewerAnnotation
   {
      private bool _createFromCenter;

      /// <summary>
      /// Constructs a new MedicalViewerAnnotationEllipse
      /// </summary>
      /// <param name="createFromCenter">Indicating whether or not this annotation is supposed to be created from center</param>
      public MedicalViewerAnnotationEllipse(bool createFromCenter)
      {
         this.ActionApplyingLevel = MedicalViewerApplyingLevel.ViewerLevel;
         this._createFromCenter = createFromCenter;
         new MedicalViewerAnnotation();
      }
      /// <summary>
      /// Constructs a new MedicalViewerAnnotationEllipse
      /// </summary>
      public MedicalViewerAnnotationEllipse()
      {
         this.ActionApplyingLevel = MedicalViewerApplyingLevel.ViewerLevel;
         new MedicalViewerAnnotation();
      }

      /// <summary>
      /// Gets or sets a bool value indicating whether or not this annotation is created from center
      /// </summary>
      public bool CreateFromCenter
      {
         get
         {
            return this._createFromCenter;
         }
         set
         {
            this._createFromCenter = value;
         }
      }
   }
   /// <summary>
   /// Represents an object used to draw annotation hilite into MedicalViewer
   /// </summary>
   public class MedicalViewerAnnotationHilite : MedicalViewerAnnotation
   {
      bool _createFromCenter;
      /// <summary>
      /// Constructs a new MedicalViewerAnnotationHilite
      /// </summary>
      /// <param name="createFromCenter">Indicating whether or not this annotation is supposed to be created from center</param>
      public MedicalViewerAnnotationHilite(bool createFromCenter)
      {
         this.ActionApplyingLevel = MedicalViewerApplyingLevel.ViewerLevel;
         this._createFromCenter = createFromCenter;
         new MedicalViewerAnnotation();
      }
      /// <summary>
      /// Constructs a new MedicalViewerAnnotationHilite
      /// </summary>
      public MedicalViewerAnnotationHilite()
      {
         this.ActionApplyingLevel = MedicalViewerApplyingLevel.ViewerLevel;
         new MedicalViewerAnnotation();
      }

      /// <summary>
      /// Gets or sets a bool value indicating whether or not this annotation is created from center
      /// </summary>
      public bool CreateFromCenter
      {
         get
         {
            return this._createFromCenter;
         }
         set
         {
            this._createFromCenter = value;
         }
      }
   }
   /// <summary>
   /// Represents an object used to draw annotation text into MedicalViewer
   /// </summary>
   public class MedicalViewerAnnotationText : MedicalViewerAnnotation
   {
      
      private Color _textColor;
      /// <summary>
      /// Constructs a new MedicalViewerAnnotationText
      /// </summary>
      /// <param name="textColor">Text color</param>
      public MedicalViewerAnnotationText(Color textColor)
      {
         this.ActionApplyingLevel = MedicalViewerApplyingLevel.ViewerLevel;
         this._textColor = textColor;
         new MedicalViewerAnnotation();
      }
      /// <summary>
      /// Constructs a new MedicalViewerAnnotationText
      /// </summary>
      public MedicalViewerAnnotationText()
      {
         this.ActionApplyingLevel = MedicalViewerApplyingLevel.ViewerLevel;
         new MedicalViewerAnnotation();
      }

      /// <summary>
      /// Gets or sets the text color
      /// </summary>
      public Color TextColor
      {
         get
         {
            return this._textColor;
         }
         set
         {
            // Like AnnotationColor, setting the text color adds the cell level to the applying
            // level.
            this.ActionApplyingLevel |= MedicalViewerApplyingLevel.CellLevel;
            this._textColor = value;
         }
      }
   }
   /// <summary>
   /// Represents an object used to draw annotation arrow into MedicalViewer
   /// </summary>
   public class MedicalViewerAnnotationArrow : MedicalViewerAnnotation
   {
      /// <summary>
      /// Constructs a new MedicalViewerAnnotationArrow
      /// </summary>
      public MedicalViewerAnnotationArrow()
      {
         this.ActionApplyingLevel = MedicalViewerApplyingLevel.ViewerLevel;
         new MedicalViewerAnnotation();
      }
   }

   /// <summary>
   /// Represents an object used to draw annotation angle into MedicalViewer
   /// </summary>
   public class MedicalViewerAnnotationAngle : MedicalViewerAnnotation
   {
      /// <summary>
      /// Constructs a new MedicalViewerAnnotationAngle
      /// </summary>
      public MedicalViewerAnnotationAngle()
      {
         this.ActionApplyingLevel = MedicalViewerApplyingLevel.ViewerLevel;
         new MedicalViewerAnnotation();
      }
   }
}
