using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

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
            System.Collections.BitArray bits = new System.Collections.BitArray( new int[]{val} );
            int i = codewordWidth;
            // Leading zeros above the highest set bit are skipped, so each pattern draws only as
            // many modules as its significant bits. For example, truncatedStop (1) draws a single
            // foreground module. A val with no set bit at or below 17 drives i below 0, and
            // BitArray.Get then throws.
            while(!bits.Get(i))
            {
                i--;
            }
            for(int j = i; j >= 0; j--)
            {
                Brush brush =  bits.Get(j) ? fore : back;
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
