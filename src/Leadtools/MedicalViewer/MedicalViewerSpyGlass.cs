/*
 * Provides small borderless popup forms that show text next to a viewer cell, along with event
 * payloads for probe-tool and spy-glass events and the public spy-glass settings class. The base
 * probe form sizes a bordered label and itself to fit multiline text. A derived form instead
 * paints the text into a bitmap on a layered window whose back colour is the transparency key. A
 * further subclass places that popup above or below a magnifier. SetText drives each of them in a
 * fixed order: measure and size, call the OnSizeChecked hook so the form can position itself, then
 * show or draw the text.
 */
using System;
using System.Collections.Generic;

using Leadtools.Internal;
using System.Drawing;
using System.Windows.Forms;

namespace Leadtools.MedicalViewer
{
    /// <summary>
    /// Parent here is a new field that hides the inherited Control.Parent. Code that goes through
    /// this type reaches the owning cell, while code that goes through a Control reference still
    /// reaches the WinForms parent.
    /// </summary>
    internal class MedicalViewerProbeTool : Form
    {
        internal Label _text;
        internal MedicalViewerBaseCell Parent;

        public MedicalViewerProbeTool()
        {
            try
            {
                FormBorderStyle = FormBorderStyle.None;
                _text = new Label();
                Controls.Add(_text);
                _text.ForeColor = Color.Black;
                _text.BackColor = Color.FromArgb(255, 234, 174);
                _text.BorderStyle = BorderStyle.FixedSingle;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Splits the text on '\n' and measures each line with the given font. It keeps the size of
        /// the widest line and gives the label and the form that width plus 10 and that line's
        /// height times the line count plus 7. For example, two lines measuring 80x15 and 120x15
        /// give 130x37. Only a strictly wider line replaces the starting (0,0) size, so text whose
        /// lines all measure zero wide leaves the form at 10x7.
        /// </summary>
        public void CheckTextSize(String text, Font font)
        {
            String[] lines = text.Split('\n');
            SizeF textSize = new SizeF(); ;
            SizeF lineSize = new SizeF(); ;

            Graphics g = CreateGraphics();

            for (int i = 0; i < lines.Length; ++i)
            {
                lineSize = g.MeasureString(lines[i], font);

                if (lineSize.Width > textSize.Width) textSize = lineSize;
            }

            // Each float is truncated before the padding is added, so a width of 120.9 becomes 120
            // + 10.
            _text.Size = new Size((int)textSize.Width + 10, (int)textSize.Height * lines.Length + 7);
            this.Size = new Size((int)textSize.Width + 10, (int)textSize.Height * lines.Length + 7);

            PrivateUtilities.CallDispose(g);
        }

        public void CheckTextSize(String text)
        {
            CheckTextSize(text, _text.Font);
        }

        public void CheckTextSize()
        {
            CheckTextSize(_text.Text, _text.Font);
        }

        /// <summary>
        /// Hands focus straight back to the owning cell when the popup is activated.
        /// base.OnGotFocus is not called, so GotFocus subscribers on this form are not notified.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            if (this.Parent != null)
            {
                this.Parent.Focus();
            }
        }

        /// <summary>
        /// Hook with no behaviour here. SetText calls it once the final Width and Height are known,
        /// so overrides can place the form using its new size.
        /// </summary>
        protected virtual void OnSizeChecked()
        {
        }

        public virtual void SetText(String text)
        {
            // Layout is suspended so that the text change and the resize are applied together when
            // ResumeLayout runs.
            this.SuspendLayout();

            _text.Text = text;

            CheckTextSize(_text.Text);

            OnSizeChecked();

            this.ResumeLayout();
        }
    }

    internal partial class MedicalViewerTransparentText : MedicalViewerProbeTool
    {
        /// <summary>
        /// Holds the current rendered text. It is replaced on each SetText call and released on
        /// dispose.
        /// </summary>
        Bitmap TransparentTextBitmap = null;

        protected override CreateParams CreateParams
        {
            get
            {
                const int WS_EX_LAYERED = 0x80000;

                CreateParams createParams = base.CreateParams;
                // Adds WS_EX_LAYERED to the window's extended style. This is what lets the
                // TransparencyKey set in DisplayTransparentText make pixels of the back colour
                // see-through.
                createParams.ExStyle |= WS_EX_LAYERED;
                return createParams;
            }
        }

        public MedicalViewerTransparentText()
        {
            try
            {
                // The label added by the base constructor is taken off the form because the text
                // is painted into BackgroundImage instead. CheckTextSize still resizes this
                // detached label.
                Controls.Remove(_text);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Always measures and draws with 10pt Tahoma, whatever the label font is. The label's Text
        /// is not updated, so the parameterless CheckTextSize would still measure the old text. The
        /// size is fixed and OnSizeChecked runs before the bitmap is created, so the bitmap matches
        /// the new Width and Height.
        /// </summary>
        public override void SetText(String text)
        {
            this.SuspendLayout();

            FontFamily family = new FontFamily("Tahoma");
            Font font = new Font(family, 10, FontStyle.Regular);

            CheckTextSize(text, font);

            OnSizeChecked();

            // The previous bitmap is disposed before a new one is allocated, so repeated SetText
            // calls hold only one bitmap at a time.
            if (TransparentTextBitmap != null)
            {
                PrivateUtilities.CallDispose(TransparentTextBitmap);
                TransparentTextBitmap = null;
            }

            TransparentTextBitmap = new Bitmap(this.Width, this.Height);

            DisplayTransparentText(text, font);
            // After drawing, the bitmap keeps only pixels, so the font and family can be released
            // here.
            font.Dispose();
            family.Dispose();

            this.ResumeLayout();
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    ReleaseBitmap();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

        private void ReleaseBitmap()
        {
            PrivateUtilities.CallDispose(TransparentTextBitmap);
        }

        /// <summary>
        /// Draws the text, white over a black shadow, into the bitmap that becomes the form's
        /// picture; the back colour is the transparency key, so only the text shows.
        /// </summary>
        private void DisplayTransparentText(String text, Font font)
        {
            using (Graphics g = Graphics.FromImage(TransparentTextBitmap))
            {
                g.Clear(BackColor);
                // The shadow is drawn at (6,4) and the text at (5,3), so the shadow shows one
                // pixel to the right of and below each glyph.
                g.DrawString(text, font, Brushes.Black, 6, 4);
                g.DrawString(text, font, Brushes.White, 5, 3);
            }
            TransparencyKey = BackColor;
            BackgroundImage = TransparentTextBitmap;
            Invalidate();
        }
    }

    /// <summary>
    /// X and Y give the magnifier's centre relative to Parent's client origin, and MagHeight gives
    /// its height. Callers must set these fields and Parent before calling SetText, because
    /// OnSizeChecked reads them during that call.
    /// </summary>
    internal class MedicalViewerSpyGlassAccessories : MedicalViewerTransparentText
    {
        public int X;
        public int Y;
        public int MagHeight;
        public int MagWidth;
        public bool IsTop;
        public MedicalViewerSpyGlassTextType Type;

        /// <summary>
        /// Centres the popup horizontally on the magnifier and sets it 4 pixels beyond the
        /// magnifier's top or bottom edge. For example, with Parent's origin at screen (100,200),
        /// X=50, Y=80, MagHeight=100 and a 60x20 form, Left is 100-30+50=120. The top variant gives
        /// Top=80+(200-50-20)-4=206, so the form ends at 226, 4 pixels above the edge at 230. The
        /// bottom variant gives Top=50+280+4=334, 4 pixels below the edge at 330.
        /// </summary>
        protected override void OnSizeChecked()
        {
            int MagY, MagX;

            // halfMagHeight is half the magnifier height, not half this form's height.
            int halfWidth = this.Width / 2;
            int halfMagHeight = MagHeight / 2;

            Point pt = Parent.PointToScreen(new Point(0, 0));

            MagX = pt.X;
            MagY = pt.Y;

            if (IsTop)
            {
                this.Left = MagX - halfWidth + X;
                this.Top = Y + (MagY - halfMagHeight - this.Height) - 4;
            }
            else
            {
                this.Left = MagX - halfWidth + X;
                this.Top = halfMagHeight + (Y + MagY) + 4;
            }
        }

        public MedicalViewerSpyGlassAccessories(
            bool top
            )
        {
            try
            {
                IsTop = top;

                this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);

                _text.ForeColor = Color.FromArgb(255, 255, 5);
                _text.BackColor = Color.Transparent;

                // This black back colour is the one DisplayTransparentText later uses as the
                // TransparencyKey, so black areas of the rendered bitmap become see-through.
                this.BackColor = Color.FromArgb(0, 0, 0);

                _text.BorderStyle = BorderStyle.None;
            }
            finally
            {
            }
        }
    }

    /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerProbeToolTextChangedEventArgs"]/*' />
    public class MedicalViewerProbeToolTextChangedEventArgs : EventArgs
    {
        private String _text;
        private float _x;
        private float _y;
        private int _subCellIndex;

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerProbeToolTextChangedEventArgs"]/Constructor[@name="System.Int32|System.Single|System.Single|System.String"]/*' />
        public MedicalViewerProbeToolTextChangedEventArgs(int subCellIndex, float x, float y, String text)
        {
            _subCellIndex = subCellIndex;
            _x = x;
            _y = y;
            _text = text;
        }


        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerProbeToolTextChangedEventArgs"]/Property[@name="Text"]/*' />
        public String Text
        {
            get { return _text; }
            // Text is the only writable value, so a handler can replace the string on the instance
            // that the sender reads back. X and Y are floats, unlike the integer positions in
            // other payloads.
            set { _text = value; }
        }

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerProbeToolTextChangedEventArgs"]/Property[@name="X"]/*' />
        public float X
        {
            get { return _x; }
        }

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerProbeToolTextChangedEventArgs"]/Property[@name="Y"]/*' />
        public float Y
        {
            get { return _y; }
        }

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerProbeToolTextChangedEventArgs"]/Property[@name="SubCellIndex"]/*' />
        public int SubCellIndex
        {
            get { return _subCellIndex; }
        }
    }

    /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerSpyGlassStartedEventArgs"]/*' />
    public class MedicalViewerSpyGlassStartedEventArgs : EventArgs
    {
        /// <summary>
        /// Set once in the constructor and exposed read-only: the image being magnified, plus the
        /// cell and sub-cell indices it came from.
        /// </summary>
        private RasterImage _image;
        private int _cellIndex;
        private int _subCellIndex;

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerSpyGlassStartedEventArgs"]/Constructor[@name="Leadtools.RasterImage|System.Int32|System.Int32"]/*' />
        public MedicalViewerSpyGlassStartedEventArgs(RasterImage image, int cellIndex, int subCellIndex)
        {
            _image = image;
            _cellIndex = cellIndex;
            _subCellIndex = subCellIndex;
        }

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerSpyGlassStartedEventArgs"]/Property[@name="Image"]/*' />
        public RasterImage Image
        {
            get { return _image; }
        }

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerSpyGlassStartedEventArgs"]/Property[@name="CellIndex"]/*' />
        public int CellIndex
        {
            get { return _cellIndex; }
        }

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerSpyGlassStartedEventArgs"]/Property[@name="SubCellIndex"]/*' />
        public int SubCellIndex
        {
            get { return _subCellIndex; }
        }
    }

    /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerSpyGlass"]/*' />
    public partial class MedicalViewerSpyGlass : MedicalViewerMagnifyGlass
    {
        private MedicalViewerSpyGlassTextType _positionText;
        private MedicalViewerSpyGlassTextType _zoomText;
        private bool _scrollZoom;

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerSpyGlass"]/Constructor[@name="System.Int32|System.Int32|System.Int32|System.Drawing.Color|System.Boolean|System.Int32|System.Boolean|MedicalViewerCrosshairStyle"]/*' />
        public MedicalViewerSpyGlass(
              int width,
              int height,
              int zoom,
              Color penColor,
              bool elliptical,
              int borderSize,
              bool border3d,
              MedicalViewerCrosshairStyle crosshair
            )
            :
            base(width, height, zoom, penColor, elliptical, borderSize, border3d, crosshair)
        {
        }

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerSpyGlass"]/Constructor[@name="X"]/*' />
        public MedicalViewerSpyGlass()
            :
            base()
        {
        }


        internal override void UpdateParameters()
        {
            // Forwards the current _zoom to the base overload. Each of the three property setters
            // below calls this straight after storing its value, so a change takes effect at once
            // instead of waiting for the next use.
            this.UpdateParameters(_zoom);
        }

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerSpyGlass"]/Property[@name="ZoomText"]/*' />
        public MedicalViewerSpyGlassTextType ZoomText
        {
            get { return _zoomText; }
            set
            {
                _zoomText = value;
                UpdateParameters();
            }
        }

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerSpyGlass"]/Property[@name="PositionText"]/*' />
        public MedicalViewerSpyGlassTextType PositionText
        {
            get { return _positionText; }
            set
            {
                _positionText = value;
                UpdateParameters();
            }
        }

        /// <include file='Help\Classes.xml' path='topics/class[@name="MedicalViewerSpyGlass"]/Property[@name="ZoomOnScroll"]/*' />
        public bool ZoomOnScroll
        {
            get { return _scrollZoom; }
            set
            {
                _scrollZoom = value;
                UpdateParameters();
            }
        }

    }
}
