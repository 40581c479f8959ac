// Replacement written for this project for an outside annotation library that cannot be had here:
// saves and loads containers as the pages of a multi-page file. Both formats are written as XML of
// this project's own design; they differ only in the Format attribute.
using System;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Leadtools.Annotations.Engine
{
   public class AnnCodecsInfo
   {
      /// <summary>The page numbers (1-based) stored in the file, in order.</summary>
      public int[] Pages { get; set; }
   }

   public class AnnCodecs
   {
      static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

      public AnnCodecsInfo GetInfo(string fileName)
      {
         XmlDocument doc = new XmlDocument();
         doc.Load(fileName);
         XmlNodeList pages = doc.DocumentElement.SelectNodes("Container");
         AnnCodecsInfo info = new AnnCodecsInfo { Pages = new int[pages.Count] };
         for (int i = 0; i < pages.Count; i++)
            info.Pages[i] = int.Parse(((XmlElement)pages[i]).GetAttribute("Page"), Invariant);
         return info;
      }

      /// <summary>Writes the container as page savePageNumber (1-based), replacing that page if the file has it.</summary>
      public void Save(string fileName, AnnContainer container, AnnFormat format, int savePageNumber)
      {
         XmlDocument doc = new XmlDocument();
         if (File.Exists(fileName))
            doc.Load(fileName);
         else
            doc.AppendChild(doc.CreateElement("AnnotationFile"));
         doc.DocumentElement.SetAttribute("Format", format.ToString());

         XmlElement page = doc.CreateElement("Container");
         page.SetAttribute("Page", savePageNumber.ToString(Invariant));
         Set(page, "Offset", Format(container.Offset.X, container.Offset.Y));
         Set(page, "Size", Format(container.Size.Width, container.Size.Height));
         AnnContainerMapper m = container.Mapper;
         Set(page, "Dpi", Format(m.SourceDpiX, m.SourceDpiY, m.TargetDpiX, m.TargetDpiY));
         Set(page, "IsVisible", container.IsVisible.ToString());
         Set(page, "IsEnabled", container.IsEnabled.ToString());
         foreach (AnnObject annObject in container.Children)
            page.AppendChild(Write(doc, annObject));

         XmlNode next = null;
         foreach (XmlElement existing in doc.DocumentElement.SelectNodes("Container"))
         {
            int number = int.Parse(existing.GetAttribute("Page"), Invariant);
            if (number == savePageNumber)
            {
               doc.DocumentElement.ReplaceChild(page, existing);
               doc.Save(fileName);
               return;
            }
            if (number > savePageNumber && next == null)
               next = existing;
         }
         doc.DocumentElement.InsertBefore(page, next);
         doc.Save(fileName);
      }

      /// <summary>Reads page pageNumber (1-based) as a new container; null when the file has no such page.</summary>
      public AnnContainer Load(string fileName, int pageNumber)
      {
         XmlDocument doc = new XmlDocument();
         doc.Load(fileName);
         XmlElement page = (XmlElement)doc.DocumentElement.SelectSingleNode("Container[@Page='" + pageNumber.ToString(Invariant) + "']");
         if (page == null)
            return null;
         AnnContainer container = new AnnContainer();
         double[] offset = Parse(page.GetAttribute("Offset")), size = Parse(page.GetAttribute("Size")), dpi = Parse(page.GetAttribute("Dpi"));
         container.Offset = new LeadPointD(offset[0], offset[1]);
         container.Size = new LeadSizeD(size[0], size[1]);
         container.Mapper.MapResolutions(dpi[0], dpi[1], dpi[2], dpi[3]);
         container.IsVisible = bool.Parse(page.GetAttribute("IsVisible"));
         container.IsEnabled = bool.Parse(page.GetAttribute("IsEnabled"));
         foreach (XmlElement element in page.SelectNodes("Object"))
            container.Children.Add(Read(element));
         return container;
      }

      static XmlElement Write(XmlDocument doc, AnnObject annObject)
      {
         XmlElement element = doc.CreateElement("Object");
         element.SetAttribute("Type", annObject.GetType().AssemblyQualifiedName);
         element.SetAttribute("Id", annObject.Id.ToString(Invariant));
         element.SetAttribute("IsClosed", annObject.IsClosed.ToString());
         element.SetAttribute("FixedStateOperations", annObject.FixedStateOperations.ToString());
         AnnStroke stroke = annObject.Stroke;
         if (stroke != null)
         {
            XmlElement child = Child(element, "Stroke");
            Set(child, "Thickness", Format(stroke.StrokeThickness.Value));
            if (stroke.StrokeDashArray != null)
               Set(child, "Dash", Format(stroke.StrokeDashArray));
            Set(child, "Color", (stroke.Stroke as AnnSolidColorBrush)?.Color);
         }
         if (annObject.Font != null)
         {
            XmlElement child = Child(element, "Font");
            Set(child, "Family", annObject.Font.FontFamilyName);
            Set(child, "Size", Format(annObject.Font.FontSize));
         }
         AnnPolyRulerObject ruler = annObject as AnnPolyRulerObject;
         if (ruler != null)
         {
            Set(element, "MeasurementUnit", ruler.MeasurementUnit.ToString());
            Set(element, "ShowGauge", ruler.ShowGauge.ToString());
            Set(element, "ShowTickMarks", ruler.ShowTickMarks.ToString());
         }
         if (annObject is AnnHiliteObject)
            Set(element, "HiliteColor", ((AnnHiliteObject)annObject).HiliteColor);
         AnnTextObject text = annObject as AnnTextObject;
         if (text != null)
         {
            Set(element, "Text", text.Text);
            if (text.TextForeground is AnnSolidColorBrush)
               Set(Child(element, "TextForeground"), "Color", ((AnnSolidColorBrush)text.TextForeground).Color);
         }
         foreach (LeadPointD point in annObject.Points)
            Set(Child(element, "Point"), "Value", Format(point.X, point.Y));
         foreach (var label in annObject.Labels)
         {
            XmlElement child = Child(element, "Label");
            Set(child, "Name", label.Key);
            Set(child, "Text", label.Value.Text);
            Set(child, "RestrictionMode", label.Value.RestrictionMode.ToString());
         }
         if (annObject is AnnGroupObject)
         {
            foreach (AnnObject item in ((AnnGroupObject)annObject).Children)
               element.AppendChild(Write(doc, item));
         }
         return element;
      }

      static AnnObject Read(XmlElement element)
      {
         AnnObject annObject = (AnnObject)Activator.CreateInstance(Type.GetType(element.GetAttribute("Type"), true));
         annObject.SetId(int.Parse(element.GetAttribute("Id"), Invariant));
         annObject.IsClosed = bool.Parse(element.GetAttribute("IsClosed"));
         annObject.FixedStateOperations = (AnnFixedStateOperations)Enum.Parse(typeof(AnnFixedStateOperations), element.GetAttribute("FixedStateOperations"));
         XmlElement stroke = (XmlElement)element.SelectSingleNode("Stroke"), font = (XmlElement)element.SelectSingleNode("Font");
         annObject.Stroke = null;
         if (stroke != null)
         {
            annObject.Stroke = AnnStroke.Create(stroke.HasAttribute("Color") ? AnnSolidColorBrush.Create(stroke.GetAttribute("Color")) : null, LeadLengthDExtensions.Create(Parse(stroke.GetAttribute("Thickness"))[0]));
            annObject.Stroke.StrokeDashArray = stroke.HasAttribute("Dash") ? Parse(stroke.GetAttribute("Dash")) : null;
         }
         annObject.Font = font == null ? null : new AnnFont(font.GetAttribute("Family"), Parse(font.GetAttribute("Size"))[0]);
         AnnPolyRulerObject ruler = annObject as AnnPolyRulerObject;
         if (ruler != null)
         {
            ruler.MeasurementUnit = (AnnUnit)Enum.Parse(typeof(AnnUnit), element.GetAttribute("MeasurementUnit"));
            ruler.ShowGauge = bool.Parse(element.GetAttribute("ShowGauge"));
            ruler.ShowTickMarks = bool.Parse(element.GetAttribute("ShowTickMarks"));
         }
         if (annObject is AnnHiliteObject && element.HasAttribute("HiliteColor"))
            ((AnnHiliteObject)annObject).HiliteColor = element.GetAttribute("HiliteColor");
         AnnTextObject text = annObject as AnnTextObject;
         if (text != null)
         {
            XmlElement foreground = (XmlElement)element.SelectSingleNode("TextForeground");
            if (element.HasAttribute("Text"))
               text.Text = element.GetAttribute("Text");
            text.TextForeground = foreground == null ? null : AnnSolidColorBrush.Create(foreground.GetAttribute("Color"));
         }
         annObject.Points.Clear();
         foreach (XmlElement point in element.SelectNodes("Point"))
         {
            double[] xy = Parse(point.GetAttribute("Value"));
            annObject.Points.Add(new LeadPointD(xy[0], xy[1]));
         }
         annObject.Labels.Clear();
         foreach (XmlElement label in element.SelectNodes("Label"))
            annObject.Labels.Add(label.GetAttribute("Name"), new AnnLabel { Text = label.GetAttribute("Text"), RestrictionMode = (AnnLabelRestriction)Enum.Parse(typeof(AnnLabelRestriction), label.GetAttribute("RestrictionMode")) });
         if (annObject is AnnGroupObject)
         {
            foreach (XmlElement item in element.SelectNodes("Object"))
               ((AnnGroupObject)annObject).Children.Add(Read(item));
         }
         return annObject;
      }

      static XmlElement Child(XmlElement parent, string name)
      {
         return (XmlElement)parent.AppendChild(parent.OwnerDocument.CreateElement(name));
      }

      static void Set(XmlElement element, string name, string value)
      {
         if (value != null)
            element.SetAttribute(name, value);
      }

      static string Format(params double[] values)
      {
         return string.Join(" ", Array.ConvertAll(values, v => v.ToString("R", Invariant)));
      }

      static double[] Parse(string text)
      {
         return Array.ConvertAll(text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries), s => double.Parse(s, Invariant));
      }
   }
}
