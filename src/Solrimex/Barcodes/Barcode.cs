using System;
using System.ComponentModel;
using System.Drawing;

namespace Solrimex.Barcodes 
{
	#region Barcode Class

    /// <summary>
    /// The Barcode class allows rendering of a variety of linear
    /// barcode symbologies. At present Code 128, Code 39 (regular, with check, extended, and extended with check), UPC-A, UPC-E, EAN-13, EAN-8, Postnet, 93 (regular and extended), MSI Plessey, 2 of 5 Interleaved (with and without check), and
    /// Codabar symbologies are supported.
    /// </summary>
    [LicenseProvider(typeof(BarcodeLicenseProvider))]
    public partial class Barcode : MarshalByRefObject, IDisposable
    {
        #region Fields

        private readonly int Margin;
        private readonly float Dpi;
        
        private Color      _foreColor;
        private Color      _backColor;
        private Font       _captionFont;
        private Rectangle  _bounds;

        private bool    _ownsFont;
        private string  _encodedText;
        private bool    _displayCaption;
        private bool    _disposed;

        private int				_moduleWidth;
        private float			_moduleRatio;
        private BarcodeStyle	_style;
        private BarcodeAlignment	_alignment;
        private BarcodeOrientation	_orientation;
        private License				_license;
        #endregion


        #region Properties
        /// <summary>
        /// Gets the mode in which the barcode is being rendered.
        /// </summary>
        public BarcodeLayoutMode LayoutMode
        {
            get
            {
                return _layoutMode;
            }
        }

        /// <summary>
        /// Gets or sets the width of the bars rendered by the barcode.
        /// </summary>
        public int ModuleWidth
        {
            get
            {
                return _moduleWidth;
            }
            set
            {
                // Zero and negative widths are both rejected.
                if (value <= 0)
                {
                    throw new System.ArgumentException("Invalid value. ModuleWidth must be >= 0", "ModuleWidth");
                }

                _moduleWidth = value;
            }
        }

        /// <summary>
        /// Gets or sets the required ratio of a wide bar to a narrow bar.
        /// </summary>
        public float ModuleRatio
        {
            get
            {
                return _moduleRatio;
            }
            set
            {
                // 1.0 is accepted, making wide and narrow bars equal.
                if (value < 1.0f)
                {
                    throw new System.ArgumentException("Invalid value. ModuleRatio must be >= 1.0", "ModuleRatio");
                }

                _moduleRatio = value;
            }
        }

        /// <summary>
        /// Gets/Sets the font used to render the barcode caption
        /// </summary>
        public Font CaptionFont
        {
            get
            {
                return _captionFont;
            }
            set
            {
                // Only a font this object created is disposed. The font assigned here remains the
                // caller's and is never disposed by Dispose.
                if (_ownsFont)
                    _captionFont.Dispose();

                _captionFont = value;
                _ownsFont = false;
            }
        }

        /// <summary>
        /// Gets/Sets whether to display the barcode caption with the bar code
        /// </summary>
        public bool DisplayCaption
        {
            get
            {
                return _displayCaption;
            }
            set
            {
                _displayCaption = value;
            }
        }

		/// <summary>
		/// Gets/Sets the Color used to render bars in the barcode
		/// </summary>
		public Color ForeColor 
		{
			get
			{
				return _foreColor;
			}
			set 
			{
				_foreColor = value;
			}
		}

		/// <summary>
		/// Gets/Sets the Color used to render spaces in the barcode
		/// </summary>
		public Color BackColor 
		{
			get
			{
				return _backColor;
			}
			set 
			{
				_backColor = value;
			}
		}

		/// <summary>
		/// Gets the bounding rectangle with which the barcode was rendered in
		/// the <see cref="Render(string,Graphics,Rectangle)"/> method.
		/// </summary>
        public Rectangle Bounds
        {
			get
			{
				return _bounds;
			}
        }

        /// <summary>
        /// Gets the encoded value of the text passed in the
        /// <see cref="Render(string,Graphics,Rectangle)"/> method.
        /// </summary>
        public string EncodedText
        {
			get
			{
				return _encodedText;
			}
        }

        #endregion


        #region Constructors

		/// <summary>
		/// Initializes a new instance of the Barcode class.
		/// </summary>
		/// <param name="style">The desired barcoding system</param>
		public Barcode(BarcodeStyle style) : this()
		{
			_style = style;
		}
		#endregion


		#region Destructors and Cleanup code

		/// <summary>
		/// Finalizes an instance of the Barcode class.
		/// </summary>
        ~Barcode()
        {
			Dispose(false);
        }

		/// <summary>
		/// Releases resources held by the Barcode object.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases resources held by the object.
        /// </summary>
        private void Dispose(bool disposing)
        {
			if (_license != null)
			{
				_license.Dispose();
				_license = null;
			}

            // A caption font supplied by the caller is left alone.
            if (_captionFont != null && _ownsFont) 
			{
                _captionFont.Dispose();
                _captionFont = null;
            }

            _disposed = true;
        }
        #endregion

        #region More Public Stuff
		/// <summary>
		/// Gets/Sets how the barcode encoded sequence is to be aligned
		/// </summary>
		public BarcodeAlignment Alignment
		{
			get 
			{
				return _alignment;
			}
			set 
			{
				_alignment = value;
			}
		}
		
		/// <summary>
		/// Gets/Sets the orientation of the barcode when it is rendered
		/// </summary>
		public BarcodeOrientation Orientation 
		{
			get 
			{
				return _orientation;
			}
			set 
			{
				_orientation = value;
			}
		}
		
		/// <summary>
		/// Gets/Sets the symbologies used for generating barcodes
		/// </summary>
		public BarcodeStyle Style 
		{
			get 
			{
				return _style;
			}
			set 
			{
				_style = value;
			}
		}
		
		/// <summary>
		/// Returns the appropriate class for a given Barcode Style
		/// </summary>
		private BarcodeRenderer BarcodeWriterFactory(BarcodeStyle style) 
		{
			
			// Variants within a family share one renderer. The style passed to Encode selects the
			// variant.
			switch (style) 
			{
				case BarcodeStyle.Code128A:
				case BarcodeStyle.Code128B:
				case BarcodeStyle.Code128C:
					return new Code128Barcode();
				case BarcodeStyle.Code39:
				case BarcodeStyle.Code39Chk:
				case BarcodeStyle.Code39Ext:
				case BarcodeStyle.Code39ExtChk:
					return new Code39Encoder();
				case BarcodeStyle.UpcA:
				case BarcodeStyle.UpcE:
				case BarcodeStyle.Ean13:
				case BarcodeStyle.Ean8:
					return new EanUpcEncoder();
				case BarcodeStyle.Postnet:
					return new PostnetEncoder();
				case BarcodeStyle.Code93:
				case BarcodeStyle.Code93Ext:
					return new Code93Encoder();
				case BarcodeStyle.Codabar:
					return new CodabarEncoder();
                case BarcodeStyle.MsiPlessey:
                    return new MsiPlesseyEncoder();
                case BarcodeStyle.Interleaved2of5:
                case BarcodeStyle.Interleaved2of5Chk:
                    return new Interleaved2of5Encoder();
				// Validate calls this outside its try, so an unlisted style throws here even when
				// allowExceptions is false.
				default:
					throw new System.ArgumentException("Invalid Bar Code Style");
			}
		}
		
		/// <summary>
		/// Validates the barcode text
		/// </summary>
		/// Throws an exception if the barcode is not valid and 
		/// allowExceptions is true
		/// 
		/// <returns> True if the barcode is valid, false otherwise </returns>
		public bool Validate(string text, bool allowExceptions) 
		{
			// The text is validated by the renderer's full build, which draws nothing. Any failure
			// becomes an ArgumentException that keeps only the message.
			BarcodeRenderer barcodeWriter = BarcodeWriterFactory(_style);
			try
			{
				barcodeWriter.Validate(_style,text);
				return true;
			} 
			catch (Exception e)
			{
				if (allowExceptions)
					throw new System.ArgumentException(e.Message);
				else
					return false;
			}
		}
		
		#endregion
    }

    #endregion
}

namespace Solrimex.Barcodes {
	public enum BarcodeAlignment {
		Near = 0,
		Center = 1,
		Far = 2
	}

	public enum BarcodeOrientation {
		Right = 0,
		Left = 1,
		Up = 2,
		Down = 3
	}

	public enum BarcodeStyle {
		MsiPlessey = 0,
		Interleaved2of5 = 1,
		Interleaved2of5Chk = 2,
		Codabar = 3,
		Code39 = 4,
		Code39Chk = 5,
		Code39Ext = 6,
		Code39ExtChk = 7,
		Code93 = 8,
		Code93Ext = 9,
		Code128A = 10,
		Code128B = 11,
		Code128C = 12,
		/// <summary>
		/// EanUpcEncoder handles only UpcA, UpcE, Ean13 and Ean8 among these values.
		/// </summary>
		UpcA = 13,
		UpcE = 14,
		Ean13 = 15,
		Ean8 = 16,
		Postnet = 17
	}
}
