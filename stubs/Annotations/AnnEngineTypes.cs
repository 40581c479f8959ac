// Replacement written for this project for an outside annotation library that cannot be had here:
// the annotation engine's enums, event arguments, brushes, strokes, fonts, labels and the automation
// control interface.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Leadtools.Annotations.Engine
{
   public enum AnnDesignerOperationStatus { Start, Working, End, Canceled }

   /// <summary>What keeps its size on screen when the view zooms.</summary>
   [Flags]
   public enum AnnFixedStateOperations { None = 0, StrokeWidth = 1, FontSize = 2, GaugeLength = 4 }

   public enum AnnFormat { Annotations, Xml }

   /// <summary>Same bits as the modifier bits of System.Windows.Forms.Keys.</summary>
   [Flags]
   public enum AnnKeys { None = 0 }

   public enum AnnLabelRestriction { RestrictToContainer = 1 }

   public enum AnnMouseButton { Left = 1, Right }

   [Flags]
   public enum AnnStyleOperations { Bold = 1, Italic = 2, Underline = 4 }

   public enum AnnUnit { Inch, Feet, Micrometer, Millimeter, Centimeter, Meter }

   public enum AnnRubberStampType { }

   public class AnnPointerEventArgs : EventArgs
   {
      public AnnPointerEventArgs(AnnMouseButton button, LeadPointD location) { Button = button; Location = location; }
      public static AnnPointerEventArgs Create(AnnMouseButton button, LeadPointD location) { return new AnnPointerEventArgs(button, location); }
      public AnnMouseButton Button { get; private set; }
      public LeadPointD Location { get; private set; }
   }

   public class AnnDrawDesignerEventArgs : EventArgs
   {
      public AnnDrawDesignerEventArgs(AnnObject annObject, AnnDesignerOperationStatus operationStatus) { Object = annObject; OperationStatus = operationStatus; }
      public AnnObject Object { get; private set; }
      public AnnDesignerOperationStatus OperationStatus { get; private set; }
      public bool Cancel { get; set; }
   }

   public class AnnEditTextEventArgs : EventArgs
   {
      public AnnEditTextEventArgs(AnnTextObject textObject, LeadRectD bounds) { TextObject = textObject; Bounds = bounds; }
      public AnnTextObject TextObject { get; private set; }
      public LeadRectD Bounds { get; private set; }
   }

   public class AnnNotifyCollectionChangedEventArgs : EventArgs
   {
      public AnnNotifyCollectionChangedEventArgs(IList<AnnObject> newItems, IList<AnnObject> oldItems) { NewItems = newItems; OldItems = oldItems; }
      /// <summary>Never null; empty when nothing was added.</summary>
      public IList<AnnObject> NewItems { get; private set; }
      /// <summary>Never null; empty when nothing was removed.</summary>
      public IList<AnnObject> OldItems { get; private set; }
   }

   public abstract class AnnBrush
   {
      public AnnBrush Clone() { return (AnnBrush)MemberwiseClone(); }
   }

   public class AnnSolidColorBrush : AnnBrush
   {
      /// <summary>A colour name ("darkgreen") or "#AARRGGBB".</summary>
      public string Color { get; set; }
      public static AnnSolidColorBrush Create(string color) { return new AnnSolidColorBrush { Color = color }; }

      internal static Color ToColor(string color)
      {
         if (string.IsNullOrEmpty(color))
            return System.Drawing.Color.Transparent;
         if (color[0] == '#')
         {
            int argb = Convert.ToInt32(color.Substring(1), 16);
            return System.Drawing.Color.FromArgb(color.Length == 7 ? unchecked(argb | (int)0xFF000000) : argb);
         }
         return System.Drawing.Color.FromName(color);
      }
   }

   public class AnnStroke
   {
      public AnnBrush Stroke { get; set; }
      public LeadLengthD StrokeThickness { get; set; }
      public double[] StrokeDashArray { get; set; }
      public static AnnStroke Create(AnnBrush brush, LeadLengthD thickness) { return new AnnStroke { Stroke = brush, StrokeThickness = thickness }; }

      public AnnStroke Clone()
      {
         return new AnnStroke { Stroke = Stroke == null ? null : Stroke.Clone(), StrokeThickness = StrokeThickness, StrokeDashArray = StrokeDashArray == null ? null : (double[])StrokeDashArray.Clone() };
      }
   }

   public class AnnFont
   {
      public AnnFont(string fontFamilyName, double fontSize) { FontFamilyName = fontFamilyName; FontSize = fontSize; }
      public string FontFamilyName { get; set; }
      /// <summary>Size in points.</summary>
      public double FontSize { get; set; }
      public AnnFont Clone() { return (AnnFont)MemberwiseClone(); }
   }

   /// <summary>A text an object shows beside its shape, e.g. the angle of a protractor.</summary>
   public class AnnLabel
   {
      public string Text { get; set; }
      public AnnLabelRestriction RestrictionMode { get; set; }
      public AnnLabel Clone() { return (AnnLabel)MemberwiseClone(); }
   }

   /// <summary>Grid snapping settings of the designers.</summary>
   public class AnnSnapToGridOptions
   {
      public bool EnableSnap { get; set; }
      /// <summary>Grid step in container units.</summary>
      public double GridLength { get; set; } = 10;
   }

   /// <summary>Supplies data to the automation; the cell only stores it.</summary>
   public abstract class AnnDataProvider
   {
   }

   public delegate IList<AnnContainer> AnnAutomationControlGetContainersCallback();

   /// <summary>Draws one annotation object with the engine it belongs to.</summary>
   public interface IAnnObjectRenderer
   {
   }

   /// <summary>Base of the engines that draw a container onto a target.</summary>
   public abstract class AnnRenderingEngine
   {
      public abstract IAnnObjectRenderer GetObjectRenderer(AnnObject annObject);
   }

   /// <summary>The control that the annotation automation and designers work on.</summary>
   public interface IAnnAutomationControl
   {
      event EventHandler<AnnPointerEventArgs> AutomationPointerDown;
      event EventHandler<AnnPointerEventArgs> AutomationPointerMove;
      event EventHandler<AnnPointerEventArgs> AutomationPointerUp;
      event EventHandler<AnnPointerEventArgs> AutomationDoubleClick;

      AnnRenderingEngine RenderingEngine { get; }
      object AutomationObject { get; set; }

      void AutomationInvalidate(LeadRectD invalidateRect);
   }
}
