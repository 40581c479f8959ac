using System.Drawing;
using System.Windows.Forms;
using Leadtools;
using Leadtools.MedicalViewer;
using Xunit;
using static MedicalViewer.Tests.ViewerForm;
using MedicalViewerControl = Leadtools.MedicalViewer.MedicalViewer;

namespace MedicalViewer.Tests
{
   // What a cell shows in colour: the window level's colours and palettes, fused images and the
   // glasses, on a 1 x 1 viewer whose cell shows a 64 x 64 gradient (image x gives the value 4x).
   public class CellColourTests
   {
      /// <summary>
      /// Takes a fresh shot for each read and disposes it.
      /// </summary>
      static Color Pixel(MedicalViewerCell cell, Point p)
      {
         using (Bitmap shot = Shot(cell))
            return shot.GetPixel(p.X, p.Y);
      }

      [Fact]
      public void WindowLevel_RunsFromItsStartColourToItsEndColour_AndAPaletteRecoloursIt()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerMultiCell cell = f.AddCell();
            // Image x 32 gives value 128, the centre of a level 256 wide. The colour is about
            // halfway from red to blue: R and B near 128, G zero.
            cell.SetActionProperties(MedicalViewerActionType.WindowLevel, new MedicalViewerWindowLevel(Color.Red, Color.Blue, 256, 128, MedicalViewerLookupTableType.Exponential));
            Point middle = At(cell, 32, 32);
            Color levelled = Pixel(cell, middle);
            cell.SubCells[0].PaletteType = MedicalViewerPaletteType.Fire;
            Color coloured = Pixel(cell, middle);
            Assert.InRange(levelled.R, 120, 136);
            Assert.InRange(levelled.B, 120, 136);
            Assert.Equal(0, levelled.G);
            Assert.NotEqual(levelled, coloured);
         }
      }

      [Fact]
      public void FusedImage_IsBlendedOverTheSubCellByItsFusionScale()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerMultiCell cell = f.AddCell();
            Point middle = At(cell, 32, 32);
            // Without fusion the middle pixel is the plain grey 128.
            Assert.Equal(128, Pixel(cell, middle).R);
            byte[] white = new byte[64 * 64];
            for (int i = 0; i < white.Length; i++)
               white[i] = 255;
            MedicalViewerFusion fusion = new MedicalViewerFusion();
            cell.SubCells[0].Fusion.Add(fusion);
            fusion.FusedImage = new RasterImage(64, 64, 8, white);
            fusion.FusionScale = 0.5f;
            // Half of 128 blended with half of 255 is 191.5, with a little slack for rounding.
            Assert.InRange(Pixel(cell, middle).R, 189, 194);
            // A negative scale is refused, and a valid one is taken after it.
            Assert.Throws<System.Exception>(() => fusion.Scale = -1);
            fusion.Scale = 2;
            Assert.Equal(2, fusion.Scale);
         }
      }

      [Fact]
      public void MagnifyGlass_IsRimmedInItsPenColour()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerMultiCell cell = f.AddTool(MedicalViewerActionType.MagnifyGlass);
            // A 100 x 100 glass with a border of 3, so its rim lies 50 left of the pointer.
            cell.SetActionProperties(MedicalViewerActionType.MagnifyGlass, new MedicalViewerMagnifyGlass(100, 100, 200, Color.Lime, false, 3, false, 0));
            Point middle = At(cell, 32, 32);
            Mouse(cell, "Down", middle);
            // Read while the button is held, before the release.
            Color rim = Pixel(cell, new Point(middle.X - 50, middle.Y));
            Mouse(cell, "Up", middle);
            Assert.Equal(Color.Lime.ToArgb(), rim.ToArgb());
         }
      }

      [Fact]
      public void SpyGlassProperties_AreReadBackAsSet()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl()))
         {
            MedicalViewerMultiCell cell = f.AddCell();
            MedicalViewerSpyGlass set = new MedicalViewerSpyGlass(120, 80, 300, Color.Yellow, true, 2, true, (MedicalViewerCrosshairStyle)1);
            set.ZoomText = (MedicalViewerSpyGlassTextType)1;
            set.ZoomOnScroll = true;
            cell.SetActionProperties(MedicalViewerActionType.SpyGlass, set);
            MedicalViewerSpyGlass spyGlass = Assert.IsType<MedicalViewerSpyGlass>(cell.GetActionProperties(MedicalViewerActionType.SpyGlass));
            // The order matches the constructor's arguments above.
            Assert.Equal(new[] { 120, 80, 300, 2, 1 }, new[] { spyGlass.Width, spyGlass.Height, spyGlass.Zoom, spyGlass.BorderSize, (int)spyGlass.Crosshair });
            Assert.Equal(Color.Yellow.ToArgb(), spyGlass.PenColor.ToArgb());
            Assert.True(spyGlass.Elliptical && spyGlass.Border3D && spyGlass.ZoomOnScroll);
            Assert.Equal((MedicalViewerSpyGlassTextType)1, spyGlass.ZoomText);
            // PositionText was never set, so it reads back as 0.
            Assert.Equal((MedicalViewerSpyGlassTextType)0, spyGlass.PositionText);
         }
      }
   }
}
