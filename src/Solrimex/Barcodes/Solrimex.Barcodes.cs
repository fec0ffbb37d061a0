using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.ComponentModel;
using System.Windows.Forms;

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
			finally
			{
				barcodeWriter = null;
			}
		}
		
		#endregion
    }

    #endregion
}

namespace Solrimex.Barcodes
{
	#region DataMatrix Class

    /// <summary>
    /// Generates Data Matrix 2d barcodes
    /// </summary>
    [LicenseProvider(typeof(BarcodeLicenseProvider))]
    public partial class DataMatrix : MarshalByRefObject, IDisposable
    {

        #region Enumerations

        /// <summary>
        /// Starting orientation
        /// </summary>
        public enum SymbolOrientation
        {
            /// <summary>
            /// Horizontal orientation
            /// </summary>
            Horizontal,

            /// <summary>
            /// Vertical orentation
            /// </summary>
            Vertical
        }

        /// <summary>
        /// Default data encoding
        /// </summary>
        public enum SymbolEncoding
        {
            /// <summary>
            /// Automatic encoding
            /// </summary>
            Auto,

            /// <summary>
            /// ASCII encoding
            /// </summary>
            ASCII,

            /// <summary>
            /// C40 encoding
            /// </summary>
            C40,

            /// <summary>
            /// Text encoding
            /// </summary>
            Text,

            /// <summary>
            /// ANSI X12 encoding
            /// </summary>
            X12,

            /// <summary>
            /// UN/EDIFACT encoding
            /// </summary>
            EDIFACT,

            /// <summary>
            /// ASCII Base256 encoding set
            /// </summary>
            Base256
        }

        #endregion


        #region Fields

        private SymbolOrientation _orientation;
        private SymbolEncoding    _encoding;

        private Rectangle _bounds;
        private int		  _rows;
        private int       _columns;
        private int       _moduleSize;
        private bool      _hasModuleSize;

        private License   _license;
        private bool      _disposed;

        private Color     _backColor;
        private Color     _foreColor;
        #endregion


        #region Properties

        /// <summary>
        /// Gets the bounding rectangle with which the barcode was rendered in <see cref="Render"/> method.
        /// </summary>
        public Rectangle Bounds 
        {
            get 
            {
                return _bounds;
            }
        }

        /// <summary>
        /// Gets starting orentation of the data matrix symbol
        /// </summary>
        public SymbolOrientation Orientation 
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
        /// Gets forecolor of the symbol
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
        /// Gets backcolor of the symbol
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
        /// Gets encoding scheme of the symbol
        /// </summary>
        public SymbolEncoding Encoding 
        {
            get 
            {
                return _encoding;
            }
            set 
            {
                _encoding = value;
            }
        }

        /// <summary>
        /// Gets number of rows generated by the call to <see cref="Render"/>
        /// </summary>
        public int Rows 
        {
            get 
            {
                return _rows;
            }
        }

        /// <summary>
        /// Gets number of columns in the symbol
        /// </summary>
        public int Columns 
        {
            get 
            {
                return _columns;
            }
        }

        /// <summary>
        /// Gets/Sets the size of the output symbol
        /// </summary>
        public SymbolSize Size 
        {
            get 
            {
                return _size;
            }
            set 
            {
                _size = value;
            }
        }

        /// <summary>
        /// Gets/Sets module size
        /// </summary>
        public int ModuleSize 
        {
            get 
            {
                return _moduleSize;
            }
            set 
            {
                // From now on Render keeps this size instead of fitting the symbol to the
                // rectangle.
                _hasModuleSize = true;
                _moduleSize = value;
            }
        }

        #endregion

		#region Render methods
		
        /// <summary>
        /// Same fitting rule as the one applied while drawing: the smaller module size across and
        /// down, unless ModuleSize was set.
        /// </summary>
        private void CalcLayout(Rectangle rect, DataMatrixSymbolInfo info)
        { 
            _rows     = info.SymbolDataRows;
            _columns  = info.SymbolDataColumns;
            if (!_hasModuleSize) 
            { 
                // The smaller of the two quotients is used, so the symbol fits both dimensions. A
                // rect narrower than SymbolDataColumns pixels gives 0.
                int h = rect.Width/info.SymbolDataColumns;
                int v = rect.Height/info.SymbolDataRows;
                _moduleSize = h > v ? v : h;        
            }
        }

        /// <summary>
        /// Renders the data matrix barcode
        /// </summary>
        /// <param name="buffer">The byte array representing the string/byte[] to be encoded</param>
        /// <param name="g">The graphics object</param>
        /// <param name="rect">The rectangle in which to render the barcode</param>
        public void Render(byte[] buffer, System.Drawing.Graphics g, System.Drawing.Rectangle rect) 
        {
			if (_disposed)
				throw new System.ObjectDisposedException(this.ToString(), "Instance already disposed");

            int buffSize = 0; 
            int[] Matrix = null;
            DataMatrixSymbolInfo info;
            DataMatrixEncoder Encoder = new DataMatrixEncoder();
            try
            {
                // Matrix and info are used after the try, so an exception here always leaves
                // before placement. The encoder is disposed on both paths.
                Matrix = Encoder.EncodeBytes(buffer);
                buffSize = Encoder.CodewordCount();
                // The codeword count is only known after encoding, so the limit can only be
                // checked at this point.
                if(buffSize > CodewordValues.MaxBufferSize) 
                { 
					throw new System.ArgumentException("The encoded input data is larger than the maximum allowed for a single DataMatrix symbol.");
                }
                info = Encoder.AssessInputData(buffSize);
            }
            finally
            {
                if (Encoder != null)
                    Encoder.Dispose();
            }

            ModulePlacer placer = new ModulePlacer();
            placer.Place(Matrix, info);
            Render(Matrix, info, g, rect);
        }

        /// <summary>
        /// Renders the data matrix barcode
        /// </summary>
        /// <param name="text">The string to be encoded</param>
        /// <param name="g">The graphics object</param>
        /// <param name="rect">The rectangle in which to render the barcode</param>
        public void Render(string text, Graphics g, Rectangle rect) 
        {
            int[] Matrix = null;

			if (_disposed)
				throw new System.ObjectDisposedException(this.ToString(), "Instance already disposed");
           
            int buffSize = 0; 
            DataMatrixSymbolInfo info;

			DataMatrixEncoder Encoder = new DataMatrixEncoder();
			try
			{
				Encoder.SetSymbolSize(_size);
				Matrix = Encoder.Encode(text, _encoding);

				buffSize = Encoder.CodewordCount();
				if(buffSize > CodewordValues.MaxBufferSize) 
				{ 
					throw new System.ArgumentException("The encoded input data is larger than the maximum allowed for a single DataMatrix symbol.");
				}
				info = Encoder.AssessInputData(buffSize);
			}
			finally
			{
				if (Encoder != null)
					Encoder.Dispose();
			}

			ModulePlacer placer = new ModulePlacer();
            placer.Place(Matrix, info);

			Render(Matrix, info, g, rect);
		}

		private void Render(int[] Matrix, DataMatrixSymbolInfo info, Graphics g, Rectangle rect)
		{
            // The state is saved before AlterTransform changes the transform, so g.Restore removes
            // the rotation before the caller sees g again.
            GraphicsState state = g.Save(); 
            using (Brush foreBrush = new SolidBrush(_foreColor))
            {
                using (Brush backBrush = new SolidBrush(_backColor))
                {
                    // Index 0 paints _backColor and index 1 paints _foreColor, so a set bit draws
                    // ForeColor.
                    Brush[] Brushes = {backBrush, foreBrush};

                    Rectangle Actual    = AlterTransform(rect, g);
                    g.FillRectangle(backBrush, Actual);
                    
                    SymbolMatrixBuilder m = new SymbolMatrixBuilder();
                    int[,] draw_mat = m.Build(info.MatrixRows, info.MatrixColumns);

                    for(int r = 0; r <= draw_mat.GetUpperBound(0); r++)
                    {
                        for(int c = 0; c <= draw_mat.GetUpperBound(1); c++)
                        {
                            int cell = draw_mat[r, c];
                            // Cells above 10 refer to a codeword bit: cell / 10 - 1 is the index
                            // into Matrix and cell % 10 is the bit, with 1 as the most
                            // significant. For example, cell 53 reads Matrix[4] with mask 1 << 5 =
                            // 32 and stores 0 or 1. Other cells keep the value Build gave them.
                            if(cell > 10)
                            {
                                int index  = cell / 10 - 1;
                                int bitPos = cell % 10;
                                if(bitPos > 0)
                                {
                                    int mask = 1 << (8 - bitPos);
                                    draw_mat[r, c] = (Matrix[index] & mask) / mask;
                                }
                            }
                        }
                    }

                    int rows    = draw_mat.GetUpperBound(0) + 1;
                    int columns = draw_mat.GetUpperBound(1) + 1;

                    // Number of data regions across and down, from the matrix size divided by the
                    // region size.
                    int RegionHorzCnt = columns / (info.DataRegionColumns);
                    int RegionVertCnt = rows / (info.DataRegionRows);

                    _rows     = info.SymbolDataRows;
                    _columns  = info.SymbolDataColumns;
                    if(!_hasModuleSize) 
                    { 
                        // For example, a 200 x 150 area with 20 columns and 10 rows gives 10 and
                        // 15, so each module is 10 pixels.
                        int h = Actual.Width/info.SymbolDataColumns;
                        int v = Actual.Height/info.SymbolDataRows;
                        _moduleSize = h > v ? v : h;                
                    }
                    // left and top are the edges of the centred symbol. For example, Actual.Width
                    // 100 with 10 modules of 8 gives a left offset of (100 - 80) / 2 = 10.
                    int left = Actual.X + (Actual.Width  - _moduleSize * info.SymbolDataColumns)/2; 
                    int top  = Actual.Y + (Actual.Height - _moduleSize * info.SymbolDataRows)   /2;

                    for(int vert = 0; vert < RegionVertCnt; vert++)
                    {
                        for(int horz = 0; horz < RegionHorzCnt; horz++)
                        {
                            // Each data region is framed as follows: the top row alternates
                            // starting with ForeColor, the left column is solid ForeColor, the
                            // right column alternates by row, and the bottom row is solid
                            // ForeColor.
                            int Y = top + vert*(info.DataRegionColumns+2)*_moduleSize;
                            int regionX = left + horz*(info.DataRegionColumns+2)*_moduleSize;
                            int X = regionX;
                            for(int i = 0; i < info.DataRegionColumns + 2; i++)
                            {
                                g.FillRectangle(Brushes[(i+1)%2], X, Y, _moduleSize, _moduleSize);
                                X += _moduleSize;
                            }
                            Y += _moduleSize;
                            for(int i = 0; i < info.DataRegionRows; i++)
                            {
                                X = regionX;
                                g.FillRectangle(Brushes[1], X, Y, _moduleSize, _moduleSize);
                                X += _moduleSize;
                                for(int j = 0; j < info.DataRegionColumns; j++)
                                {
                                    // Every cell read here indexes Brushes, so after the loop
                                    // above it must be 0 or 1.
                                    int bit = draw_mat[vert*info.DataRegionRows + i, horz*info.DataRegionColumns + j];
                                    g.FillRectangle(Brushes[bit], X, Y, _moduleSize, _moduleSize);
                                    X += _moduleSize;
                                }
                                g.FillRectangle(Brushes[(i+1)%2], X, Y, _moduleSize, _moduleSize);
                                Y += _moduleSize;
                            }
                            X = regionX;
                            g.FillRectangle(Brushes[1], X, Y, _moduleSize * (info.DataRegionColumns+2), _moduleSize);
                        }
                    }
                    if(_orientation != SymbolOrientation.Horizontal)
                    {
                        // In vertical mode the drawing happened in rotated coordinates starting at
                        // 0,0, with top measured from rect's right edge. The bounds therefore add
                        // rect's offset, count top back from that edge and swap width and height.
                        _bounds.Y      = left + rect.Y;
                        _bounds.X      = rect.X + rect.Width - top - _rows * _moduleSize;
                        _bounds.Width  = _rows    * _moduleSize;
                        _bounds.Height = _columns * _moduleSize;
                    }
                    else 
                    {
                        _bounds.Y      = top;
                        _bounds.X      = left;
                        _bounds.Width  = _columns * _moduleSize;
                        _bounds.Height = _rows    * _moduleSize;
                    }
                }
            }
            g.Restore(state);
        }

        private Rectangle AlterTransform(Rectangle rect, System.Drawing.Graphics g)
        {
            Rectangle Actual;
            if(_orientation == SymbolOrientation.Horizontal) 
            {
                Actual = rect;
            }
            else
            {
                // Moves the origin to the top-right corner of rect and rotates 90 degrees
                // clockwise. Local x then runs down the page, and the symbol is laid out in a rect
                // of swapped size at 0,0.
                g.TranslateTransform(rect.X+rect.Width, rect.Y);
                g.RotateTransform(90.0f);
                Actual = new Rectangle(0, 0, rect.Height, rect.Width);
            }
            return Actual;
        }
		#endregion


		#region Destructor and Dispose methods

        private void Dispose(bool disposing)
        {
            _disposed = true;
            if (_license != null) 
            {
                _license.Dispose();
                _license = null;
            }
        }

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~DataMatrix()
		{
			Dispose(false);
		}

        #endregion
		
	}

    #endregion
}
namespace Solrimex.Barcodes
{
    #region Pdf417 Class

    /// <summary>
    /// Renders PDF417 barcodes
    /// </summary>
    [LicenseProvider(typeof(BarcodeLicenseProvider))]
    public class Pdf417 : MarshalByRefObject, IDisposable
    {
        #region Enumerations

        /// <summary>
        /// Specifies the symbol orientation
        /// </summary>
        public enum SymbolOrientation
        {
            /// <summary>
            /// Horizontal orientation
            /// </summary>
            Horizontal,

            /// <summary> 
            /// Vertical orientation
            /// </summary>
            Vertical
        }

        /// <summary>
        /// Specifies the symbol layout
        /// </summary>
        public enum SymbolLayout
        {
            /// <summary>
            /// Automatically generate layout based on size of the input
            /// </summary>
            Auto,

            /// <summary>
            /// Manually sepcify rows/columns
            /// </summary>
            Manual
        }

        #endregion

        #region Fields

        private Color     ForeColor;
        private Color     BackColor;
        private Graphics   g;

        /// <summary>
        /// Drawn by Draw as bit patterns from the highest set bit down to bit 0.
        /// </summary>
        private static readonly int begin = 130728;
        private static readonly int end   = 260649;
        private static readonly int truncatedStop = 1;
        /// <summary>
        /// Written into every unused data cell of the grid.
        /// </summary>
        private static readonly int padCodeword = 900;
        private static readonly int codewordWidth = 17;
        private static readonly int startWidth = 17;
        private static readonly int stopWidth = 18;
        private static readonly int truncatedStopWidth = 1;

		/// <summary>
		/// Upper limit on rows * columns, the same value CheckParams enforces.
		/// </summary>
		internal static readonly int MaxSymbolCells = 925;

        private int _moduleWidth;
        private int _moduleHeight;
        private int _rows;
        private int _columns;

        private int _eccLevel;
        private SymbolLayout _symbolLayout;
        private SymbolOrientation _symbolOrientation;

        private bool _rowsSpecified;
        private bool _moduleWidthSpecified;
        private bool _moduleHeightSpecified;

        private Rectangle _bounds;
        private bool      _truncated;
        private License   _license;
        private bool      _disposed;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the bounding rectangle with which the barcode was rendered in <see cref="Render"/> method.
        /// </summary>
        public Rectangle Bounds 
        {
            get 
            {
                return _bounds;
            }
        }

        /// <summary>
        /// Gets the symbol layout mode of the symbol
        /// </summary>
        public SymbolLayout Layout 
        {
            get 
            {
                return _symbolLayout;
            }
            set 
            {
                // Setting Layout clears every Specified flag and resets the level to 0. It
                // therefore has to come before ErrorCorrectionLevel, ModuleWidth or ModuleHeight,
                // or those settings are lost.
                _symbolLayout              = value;

                _rowsSpecified         = false;
                _moduleWidthSpecified  = false;
                _moduleHeightSpecified = false;

                _eccLevel = 0;

                switch(value) 
                {
                    case SymbolLayout.Manual:
                        // Manual layout starts from 2 x 5 pixel modules unless ModuleWidth or
                        // ModuleHeight is set afterwards.
                        _moduleWidth  = 2;
                        _moduleHeight = 5;
                        break;

                    case SymbolLayout.Auto:
                        break;

                    default:
                        throw new System.ArgumentException("Invalid value", "SymbolLayout");
                }
            }
        }

        /// <summary>
        /// Gets /Sets the orientation of the symbol
        /// </summary>
        public SymbolOrientation Orientation 
        {
            get 
            {
                return _symbolOrientation;
            }
            set 
            {
                _symbolOrientation = value;
            }
        }

        /// <summary>
        /// Gets/Sets error correction level (0-8)
        /// </summary>
        public int ErrorCorrectionLevel 
        {
            get 
            {
                return _eccLevel;
            }
            set 
            {
                if(value < 0 || value > 8) 
                {
                    throw new System.ArgumentException("Error Correction Level must be between 0 and 8.");
                }
                _eccLevel   = value;
                // This flag is what keeps Render from replacing the level in Auto layout.
                _rowsSpecified  = true;
            }
        }

        /// <summary>
        /// Gets/Sets truncated mode
        /// </summary>
        public bool Truncated 
        {
            get 
            {
                return _truncated;
            }
            set 
            {
                _truncated = value;
            }
        }

        /// <summary>
        /// Gets/Sets number of rows in the symbol
        /// </summary>
        public int Rows 
        {
            get 
            {
                return _rows;
            }
            set 
            {
                // Same range that CheckParams enforces at render time.
                if(value < 3 || value > 90) 
                {
                    throw new System.ArgumentException("Onle values between 3 and 90 are valid.");
                }
                _rows = value;
            }
        }

        /// <summary>
        /// Gets/Sets number of columns in the symbol
        /// </summary>
        public int Columns
        {
            get 
            {
                return _columns;
            }
            set 
            {
                // Same range that CheckParams enforces at render time.
                if(value < 1 || value > 30) 
                {
                    throw new System.ArgumentException("Onle values between 1 and 30 are valid.");
                }
                _columns = value;
            }
        }


        /// <summary>
        /// Gets/Sets module width in pixels
        /// </summary>
        public int ModuleWidth 
        {
            get 
            {
                return _moduleWidth;
            }
            set 
            {
                if(value <= 0) 
                {
                    throw new System.ArgumentException("Invalid value. Value must be > 0.", "ModuleWidth");
                }
                _moduleWidthSpecified = true;
                _moduleWidth          = value;
            }
        }

        /// <summary>
        /// Gets/Sets module height in pixels
        /// </summary>        
        public int ModuleHeight 
        {
            get 
            {
                return _moduleHeight;
            }
            set 
            {
                if(value <= 0) 
                {
                    throw new System.ArgumentException("Invalid value. Value must be > 0.", "ModuleHeight");
                }
                _moduleHeightSpecified = true;
                _moduleHeight          = value;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// These limits match the Rows and Columns setters, plus the 925-cell and capacity checks
        /// that only a rows * columns product can violate.
        /// </summary>
        private bool CheckParams(int size)
        {
            if(_columns < 1 || _columns > 30)
            {
                throw new ArgumentException("Columns must be in the range 1-30.");
            }
            if(_rows < 3 || _rows > 90)
            {
                throw new ArgumentException("Rows must be in the range 3-90.");
            }
            if(_rows * _columns > MaxSymbolCells)
            {
                throw new ArgumentException("The product Rows*Column cannot exceed 925.");
            }
            if(_rows * _columns < size)
            {
                throw new ArgumentException("The combination of Rows and Columns is insufficient for the amount of information to encode.");
            }
            if(_eccLevel < 0 || _eccLevel > 8)
            {
                throw new ArgumentException("Error Correction Level must be in the range 0-8.");
            }
            return true;
        }

        /// <summary>
        /// Picks the left row indicator. The cluster cycles 0, 3, 6 every three rows, and the base
        /// rises by 30 every three rows. For example, row 4 with 10 rows at level 2 gives cluster 3
        /// and 30 + 6 + 0 = 36.
        /// </summary>
        private int LeftRowIndicator(int row, int rows, int columns)
        {
            int cluster = row%3 * 3;
            int   val   = 30*(row/3);
            switch(cluster) 
            {
                case 0:
                    val += (rows - 1)/3;
                    break;

                case 3:
                    val += _eccLevel*3 + ((rows - 1) % 3);
                    break;

                case 6:
                    val += columns - 1;
                    break;
            }
            return Pdf417Codewords.Lookup(row, val);
        }

        /// <summary>
        /// The right row indicator uses the same three values as the left one, rotated one cluster
        /// along.
        /// </summary>
        private int RightRowIndicator(int row, int rows, int columns)
        {
            int  cluster = row%3 * 3;
            int    val   = 30*(row/3);
            switch(cluster) 
            {
                case 0:
                    val += columns - 1;
                    break;

                case 3:
                    val += (rows - 1)/3;
                    break;

                case 6:
                    val += _eccLevel*3 + ((rows - 1) % 3);
                    break;
            }
            return Pdf417Codewords.Lookup(row, val);
        }


        #endregion

        #region Constructor
		/// <summary>
		/// Initializes a new instance of the Pdf417 class.
		/// </summary>
		public Pdf417()
		{
			_license = LicenseManager.Validate(typeof(Pdf417), this);
			ForeColor = Color.Black;
			BackColor = Color.White;
		}

		/// <summary>
		/// Finalizes an instance of the Pdf417 class.
		/// </summary>
        ~Pdf417()
        {
			Dispose(false);
        }
        #endregion

        #region Render methods

        /// <summary>
        /// Renders the PDF417 barcode
        /// </summary>
        /// <param name="bytes">The byte array representing the string/byte[] to be encoded</param>
        /// <param name="g">The graphics object</param>
        /// <param name="rect">The rectangle in which to render the barcode</param>
        public void Render(byte[] bytes, Graphics g, Rectangle rect) 
        {
			if (_disposed)
				throw new System.ObjectDisposedException(this.ToString(), "Instance already disposed");
			
			// The background is filled before the empty check, so empty input still clears rect.
			using (Brush backBrush = new SolidBrush(BackColor)) 
			{
				g.FillRectangle(backBrush, rect);
			}

			// Empty input leaves only the background fill.
			if(bytes.Length == 0)
				return;

			Pdf417ByteEncoder encoder = new Pdf417ByteEncoder();
			int[] codeWords = encoder.Encode(bytes);
			// The row drawing, AlterTransform and Draw all read this field. It keeps the last
			// Graphics after the call returns.
			this.g = g;
			Render(codeWords, rect);
		}

        /// <summary>
        /// Renders the PDF417 barcode
        /// </summary>
        /// <param name="text">The string to be encoded</param>
        /// <param name="g">The graphics object</param>
        /// <param name="rect">The rectangle in which to render the barcode</param>
        public void Render(string text, Graphics g, Rectangle rect) 
        {
			if (_disposed)
				throw new System.ObjectDisposedException(this.ToString(), "Instance already disposed");
			
			using (Brush backBrush = new SolidBrush(BackColor)) 
			{
				g.FillRectangle(backBrush, rect);
			}

			if (text.Length == 0)
				return;

			// Input made only of digits goes to Pdf417TextCompactor. Char.IsDigit also accepts
			// non-ASCII Unicode digits. Empty text never reaches this point.
			bool digits = true;
			int i = 0;
			while(i < text.Length) 
			{
				if(!Char.IsDigit(text[i])) 
				{
					digits = false;
					break;
				}
				i++;
			}
			int[] codeWords;
			if (!digits) 
			{
				Pdf417TextEncoder encoder = new Pdf417TextEncoder();
				codeWords = encoder.Encode(text);
			}
			else
			{
				Pdf417TextCompactor compactor = new Pdf417TextCompactor();
				codeWords = compactor.Compact(text);
			}
			this.g  = g;
			Render(codeWords, rect);
		}

        private void Render(int[] Message, Rectangle rect) 
        {
            int size     = 0;
            int cols     = 0;
            // Truncated symbols end with a one-module stop and no right indicator.
            int stopPattern  = _truncated ? truncatedStop : end;
            int stopModules  = _truncated ? truncatedStopWidth : stopWidth;

            GraphicsState state = g.Save();
            
            // Outside Manual layout the Orientation property is overwritten: a rect taller than it
            // is wide gives Vertical.
            if(_symbolLayout != SymbolLayout.Manual)
            {
                if(rect.Width < rect.Height)
                {
                    _symbolOrientation = SymbolOrientation.Vertical;
                }
                else
                {
                    _symbolOrientation = SymbolOrientation.Horizontal;
                }
            }

            Rectangle Actual = AlterTransform(rect);

            // In Auto layout the level follows the message length unless ErrorCorrectionLevel was
            // set. That setter raises _rowsSpecified.
            if(_symbolLayout != SymbolLayout.Manual && !_rowsSpecified)
            {
                _eccLevel = Pdf417ErrorCorrection.RecommendedLevel(Message.Length);
            }

            // One length codeword, plus the message, plus the correction codewords. For example,
            // 10 message codewords with 8 correction codewords gives 19.
            size = 1 + Message.Length + Pdf417ErrorCorrection.CodewordCount(_eccLevel);
            
            if (_symbolLayout != SymbolLayout.Manual)
            {
                CalculateDimensions(size, ref _columns, ref _rows);
            }
            
            // Symbol width in modules: start pattern, the left indicator plus the data columns,
            // and the stop pattern, with a right indicator added when not truncated. For example,
            // 4 columns gives 17 + 85 + 18 + 17 = 137 modules, or 17 + 85 + 1 = 103 when
            // truncated.
            cols = startWidth + (_columns+1)*codewordWidth + stopModules;
            if(!_truncated)
            {
                cols += codewordWidth;
            }

            if(_symbolLayout == SymbolLayout.Auto && !_moduleWidthSpecified)
            {
                // Integer division, so a width of 300 pixels over 137 modules gives 2. A rect
                // narrower than the symbol in modules gives 0.
                _moduleWidth = Actual.Width / cols;
            }            
            if(_symbolLayout == SymbolLayout.Auto && !_moduleHeightSpecified)
            {
                _moduleHeight = Actual.Height / _rows;
            }

            // Runs after the Auto dimensions are chosen. It throws on any violation and never
            // returns false. The saved state is restored before the exception leaves.
            try
            {
                CheckParams(size);
            }
            catch
            {
                g.Restore(state);
                throw;
            }

            // Unused cells of the rows * columns grid are filled with padCodeword. codeWords[0]
            // counts itself, the message and the padding, but not the correction codewords. For
            // example, 10 message codewords in a 5 x 4 grid with size 19 give padding 1 and
            // codeWords[0] = 12.
            int padding = _rows * _columns - size;
            int[] codeWords = new int[size + padding];
            codeWords[0] = 1 + Message.Length + padding;
            System.Array.Copy(Message, 0, codeWords, 1, Message.Length);
            for(int p = 0; p < padding; p++)
            {
                codeWords[p + 1 + Message.Length] = padCodeword;
            }

            WriteErrorCorrection(codeWords, _eccLevel);

            // y is the top edge and left the left edge of the symbol, centred in Actual. y
            // advances by one module height per drawn row.
            int y    = Actual.Top + (Actual.Height - _rows * _moduleHeight)/2; 
            int left = Actual.Left + (Actual.Width  - cols * _moduleWidth)/2;

            if(_symbolOrientation != SymbolOrientation.Horizontal)
            {
                _bounds.Y = left + rect.Y;
                _bounds.X = rect.X + rect.Width - y - _rows * _moduleHeight;
                _bounds.Width  = _rows * _moduleHeight;
                _bounds.Height = cols * _moduleWidth;
            }
            else 
            {          
                _bounds.Y = y;
                _bounds.X = left;
                _bounds.Width  = cols   * _moduleWidth;
                _bounds.Height = _rows * _moduleHeight;
            }
				using (Brush foreBrush = new SolidBrush(ForeColor)) 
				{
					using (Brush backBrush = new SolidBrush(BackColor)) 
					{
						// Each row is drawn as start pattern, left indicator, _columns data
						// codewords, right indicator (omitted when truncated), and stop pattern.
						// Every pattern is drawn in row i's cluster.
						for(int i = 0; i < _rows; i++) 
						{
							int x = left;
							Draw(ref x, y, begin, foreBrush, backBrush);
							Draw(ref x, y, LeftRowIndicator(i,_rows,_columns), foreBrush, backBrush);
							for(int j = 0; j < _columns; j++) 
							{
								Draw(ref x, y, Pdf417Codewords.Lookup(i, codeWords[i*_columns + j]), foreBrush, backBrush);
							}
							if(!_truncated) 
							{
								Draw(ref x, y, RightRowIndicator(i,_rows,_columns), foreBrush, backBrush);
							}
							Draw(ref x, y, stopPattern, foreBrush, backBrush);
							y += _moduleHeight;
						}
					}
				}
            g.Restore(state);
        }

        private Rectangle AlterTransform(Rectangle rect)
        {
            Rectangle Actual;
            if(_symbolOrientation == SymbolOrientation.Horizontal) 
            {
                Actual = rect;
            }
            else
            {
                g.TranslateTransform(rect.X+rect.Width, rect.Y);
                g.RotateTransform(90.0f);
                Actual = new Rectangle(0, 0, rect.Height, rect.Width);
            }
            return Actual;
        }

        /// <summary>
        /// Starts with about sqrt(n / 5) columns, using integer division, and takes rows as the
        /// smallest count that holds n codewords. For example, n = 100 gives 4 columns and 25 rows.
        /// Columns are then reduced, down to one, while the grid exceeds 925 cells. Rows above 90
        /// are left for CheckParams to reject.
        /// </summary>
        private void CalculateDimensions(int codeWords, ref int cols, ref int rows)
        {
            cols = (int)System.Math.Sqrt(codeWords/5);
            if(cols == 0)
               cols = 1;
            rows = codeWords/cols;
            while(rows*cols < codeWords)
            {
                rows = rows + 1;
            }
            while(cols > 1 && (rows*cols > MaxSymbolCells || rows*cols < codeWords))
            {
                cols = cols - 1;
                rows = codeWords/cols;
            }
        }

        /// <summary>
        /// Computes the PDF417 Reed-Solomon correction codewords over arithmetic modulo 929. Only
        /// Msg[0..n) is fed in, where n = Msg[0]. The result is written to Msg starting at index n,
        /// so Msg must have at least Coefficients(eccLevel).Length free slots after n.
        /// </summary>
        private void WriteErrorCorrection(int[] Msg, int eccLevel) 
        {
            int[] coefficients = Pdf417ErrorCorrection.Coefficients(eccLevel);
            int[] Ecc = new int[coefficients.Length];

            int t;
            int feedback = 0;
            int i   = 0;
            int n   = Msg[0];
            while(i < n)
            {
                // Ecc works as a shift register. Subtraction is done as 929 - t so every entry
                // stays in 0..928. With coefficients below 929, products stay under 929*929 and
                // fit in an int.
                feedback = ((Msg[i] + Ecc[0])%929);
                int j = 0;
                while(j < Ecc.Length-1) 
                {
                    t = (feedback*coefficients[j])%929;
                    Ecc[j] = ( Ecc[j+1] + 929 - t)%929;
                    j++;
                }
                t = feedback*coefficients[coefficients.Length-1]%929;
                Ecc[Ecc.Length-1] = (929 - t)%929;
                i++;
            }
            // Each nonzero entry is negated modulo 929. Zero has no complement and stays 0.
            for(int k = 0; k < Ecc.Length; k++)
            {
                if(Ecc[k] != 0)
                {
                    Ecc[k] = 929 - Ecc[k];
                }
            }
            System.Array.Copy(Ecc, 0, Msg, n, Ecc.Length);
        }

        private void Draw(ref int x, int y, int val, Brush fore, Brush back)
        {
            // BitArray built from an int puts its least significant bit at index 0. The pattern is
            // therefore read from bit codewordWidth (17) downward.
            System.Collections.BitArray f = new System.Collections.BitArray( new int[]{val} );
            int i = codewordWidth;
            // Leading zeros above the highest set bit are skipped, so each pattern draws only as
            // many modules as its significant bits. For example, truncatedStop (1) draws a single
            // foreground module. A val with no set bit at or below 17 drives i below 0, and
            // BitArray.Get then throws.
            while(!f.Get(i))
            {
                i--;
            }
            for(int j = i; j >= 0; j--)
            {
                Brush brush =  f.Get(j) ? fore : back;
                g.FillRectangle(brush, x, y, _moduleWidth, _moduleHeight);
                x += _moduleWidth;
            }
        }


        private void Dispose(bool disposing)
        {
            if (_license != null) 
            {
                _license.Dispose();
                _license = null;
            }
            _disposed = true;
        }

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
        #endregion

    }

    #endregion
}
