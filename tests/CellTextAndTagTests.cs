using System;
using System.Collections.Generic;
using System.Drawing;
using Leadtools;
using Leadtools.MedicalViewer;
using Xunit;
using static MedicalViewer.Tests.ViewerForm;
using MedicalViewerControl = Leadtools.MedicalViewer.MedicalViewer;

namespace MedicalViewer.Tests
{
   // What a cell shows over its frames: the no-image text, the title bar, the tags, and frames
   // drawn interpolated.
   public class CellTextAndTagTests
   {
      // The rows of the area that hold a light pixel (the selection border is red, so not light).
      static List<int> LitRows(Bitmap shot, Rectangle area)
      {
         List<int> rows = new List<int>();
         for (int y = area.Top; y < area.Bottom; y++)
            for (int x = area.Left; x < area.Right; x++)
               if (shot.GetPixel(x, y).G > 128)
               {
                  rows.Add(y);
                  break;
               }
         return rows;
      }

      [Fact]
      public void NoImageText_IsDrawnAsTheCallerWroteIt()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            // Added with no image, so the cell shows its no-image text.
            MedicalViewerMultiCell cell = new MedicalViewerMultiCell();
            f.Viewer.Cells.Add(cell);
            cell.SetNoImageText("NO IMAGE HERE");
            Bitmap shot = Shot(cell), expected = new Bitmap(shot.Width, shot.Height);
            using (Graphics graphics = Graphics.FromImage(expected))
            {
               graphics.Clear(Color.Black);
               // The expected text uses the same font and rectangle as the cell, white on black.
               graphics.DrawString("NO IMAGE HERE", cell.Font, Brushes.White, new Rectangle(0, 0, shot.Width, shot.Height));
            }
            // Only the top rows are compared, and the 1-pixel edge is skipped. Comparing lightness
            // on each side of 128 tolerates differences in anti-aliased shading.
            for (int y = 1; y < 40; y++)
               for (int x = 1; x < shot.Width - 1; x++)
                  Assert.Equal(expected.GetPixel(x, y).G > 128, shot.GetPixel(x, y).G > 128);
         }
      }

      [Fact]
      public void Titlebar_IsDrawnAcrossTheTopWhileShown()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerMultiCell cell = f.AddCell();
            // y 8 lies within the title bar once it is shown.
            Point inBar = new Point(cell.ClientSize.Width / 2, 8);
            Color before = Shot(cell).GetPixel(inBar.X, inBar.Y);
            cell.Titlebar.Visible = true;
            Assert.Equal(SystemColors.ActiveCaption.ToArgb(), Shot(cell).GetPixel(inBar.X, inBar.Y).ToArgb());
            cell.Titlebar.Visible = false;
            // Hiding the bar restores what was there before.
            Assert.Equal(before, Shot(cell).GetPixel(inBar.X, inBar.Y));
         }
      }

      [Fact]
      public void Tag_IsDrawnInItsRowWithTheTagFont_ThroughTheBuiltInTagEvent_AndGoneWhenDeleted()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            // An image of zeros keeps the background dark, so only text lights pixels.
            MedicalViewerMultiCell cell = new MedicalViewerMultiCell(new RasterImage(64, 64, 8, new byte[64 * 64]));
            f.Viewer.Cells.Add(cell);
            List<string> texts = new List<string>();
            cell.BuiltInTag += (sender, e) => texts.Add(e.Text);
            cell.Font = new Font(FontFamily.GenericSansSerif, 20);
            cell.SetTag(new MedicalViewerTagInformation(1, MedicalViewerTagAlignment.TopLeft, "TAG", MedicalViewerTagType.UserData));
            Bitmap shot = Shot(cell);
            float line;
            using (Graphics graphics = Graphics.FromImage(shot))
               line = cell.Font.GetHeight(graphics);
            // The upper half, above the cell's ruler along the bottom.
            List<int> rows = LitRows(shot, new Rectangle(1, 1, 200, shot.Height / 2));
            // Row 1 lies below the first line, and its letters are as tall as the 20 point font makes them.
            Assert.InRange(rows[0], line, 2 * line);
            // The text must be at least 12 rows tall and end within the second line.
            Assert.InRange(rows[rows.Count - 1], rows[0] + 12, 2 * line);
            Assert.Contains("TAG", texts);
            cell.DeleteTag(1, MedicalViewerTagAlignment.TopLeft);
            // The same area holds no lit row once the tag is deleted.
            Assert.Empty(LitRows(Shot(cell), new Rectangle(1, 1, 200, shot.Height / 2)));
         }
      }

      [Fact]
      public void Tags_AreSetRead_EditedByTheChangedFields_AndDeleted()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerMultiCell cell = f.AddCell();
            // Non-ASCII text is kept as set.
            cell.SetTag(new MedicalViewerTagInformation(0, MedicalViewerTagAlignment.TopLeft, "Größe ✓", MedicalViewerTagType.UserData));
            Assert.Equal("Größe ✓", cell.GetTag(0, MedicalViewerTagAlignment.TopLeft).Text);
            // Only the position was set on the edit, so the text stays and the tag moves to row 2.
            cell.EditTag(0, MedicalViewerTagAlignment.TopLeft, new MedicalViewerTagInformation { Position = 2 });
            MedicalViewerTagInformation moved = cell.GetTag(2, MedicalViewerTagAlignment.TopLeft);
            Assert.Equal((2, "Größe ✓"), (moved.Position, moved.Text));
            // Row 0 is empty after the move, so reading it throws.
            Assert.Throws<Exception>(() => cell.GetTag(0, MedicalViewerTagAlignment.TopLeft));
            cell.EditTag(2, MedicalViewerTagAlignment.TopLeft, new MedicalViewerTagInformation { Text = "edited" });
            Assert.Equal("edited", cell.GetTag(2, MedicalViewerTagAlignment.TopLeft).Text);
            cell.DeleteTag(2, MedicalViewerTagAlignment.TopLeft);
            // A second delete of the same tag throws with this message.
            Assert.Equal("Invalid Parameter Passed", Assert.Throws<Exception>(() => cell.DeleteTag(2, MedicalViewerTagAlignment.TopLeft)).Message);
         }
      }

      [Fact]
      public void AlwaysInterpolate_SmoothsTheEdgeOfAnUpScaledFrame()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            byte[] data = new byte[64 * 64];
            // The left half is 0 and the right half 255: a hard edge at x 32.
            for (int i = 0; i < data.Length; i++)
               data[i] = (byte)(i % 64 < 32 ? 0 : 255);
            MedicalViewerMultiCell cell = new MedicalViewerMultiCell(new RasterImage(64, 64, 8, data));
            f.Viewer.Cells.Add(cell);
            Func<int> greys = () =>
            {
               Bitmap shot = Shot(cell);
               int count = 0;
               for (int x = 1; x < shot.Width - 1; x++)
                  count += shot.GetPixel(x, shot.Height / 2).G is byte g && g > 40 && g < 215 ? 1 : 0;
               return count;
            };
            // Without interpolation the up-scaled edge stays hard, with no grey at all.
            Assert.Equal(0, greys());
            cell.AlwaysInterpolate = true;
            Assert.InRange(greys(), 3, 100);
         }
      }
   }
}
