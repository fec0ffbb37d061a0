using System;
using System.ComponentModel;
using System.Drawing;

namespace Solrimex.Barcodes
{
    /// <summary>
    /// Tells how the last Render laid out the bars.
    /// </summary>
    public enum BarcodeLayoutMode
    {
        /// <summary>
        /// Every module was drawn at ModuleWidth.
        /// </summary>
        Normal,

        /// <summary>
        /// The bars were shrunk to fit the rectangle.
        /// </summary>
        Scaled
    }

    public partial class Barcode
    {
        private BarcodeLayoutMode _layoutMode;

        /// <summary>
        /// Initializes a new instance of the Barcode class.
        /// </summary>
        public Barcode()
        {
            _license = LicenseManager.Validate(typeof(Barcode), this);

            _foreColor = Color.Black;
            _backColor = Color.White;
            _captionFont = new Font(FontFamily.GenericSansSerif, 8f);
            _ownsFont = true;
            _moduleWidth = 1;
            _moduleRatio = 2.0f;
            Margin = 10;
        }

        /// <summary>
        /// Renders the barcode
        /// </summary>
        /// <param name="text">The text to be encoded</param>
        /// <param name="g">The graphics object</param>
        /// <param name="rect">The rectangle in which to render the barcode</param>
        public void Render(string text, Graphics g, Rectangle rect)
        {
            if (_disposed)
                throw new System.ObjectDisposedException(this.ToString(), "Instance already disposed");

            BarcodeRenderer barcodeWriter = BarcodeWriterFactory(_style);
            barcodeWriter.Bounds = rect;
            barcodeWriter.Alignment = _alignment;
            barcodeWriter.Orientation = _orientation;
            barcodeWriter.Graphics = g;
            barcodeWriter.Font = _captionFont;
            barcodeWriter.ShowText = _displayCaption;
            barcodeWriter.ModuleWidth = _moduleWidth;
            barcodeWriter.ModuleRatio = _moduleRatio;
            barcodeWriter.MarginWidth = Margin;

            using (Brush foreBrush = new SolidBrush(_foreColor))
            {
                using (Brush backBrush = new SolidBrush(_backColor))
                {
                    barcodeWriter.ForeBrush = foreBrush;
                    barcodeWriter.BackBrush = backBrush;
                    _encodedText = barcodeWriter.Encode(_style, text);
                }
            }

            _bounds = barcodeWriter.DrawnBounds;
            _layoutMode = barcodeWriter.ScaleFactor < 1f ? BarcodeLayoutMode.Scaled : BarcodeLayoutMode.Normal;
        }
    }
}
