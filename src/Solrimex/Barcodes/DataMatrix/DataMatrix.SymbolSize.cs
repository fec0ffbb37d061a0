using System;
using System.ComponentModel;
using System.Drawing;

namespace Solrimex.Barcodes
{
    public partial class DataMatrix
    {
        /// <summary>
        /// ECC 200 symbol size, rows by columns
        /// </summary>
        public enum SymbolSize
        {
            /// <summary>
            /// The smallest square symbol that holds the data
            /// </summary>
            Auto,
            Symbol10x10,
            Symbol12x12,
            Symbol14x14,
            Symbol16x16,
            Symbol18x18,
            Symbol20x20,
            Symbol22x22,
            Symbol24x24,
            Symbol26x26,
            Symbol32x32,
            Symbol36x36,
            Symbol40x40,
            Symbol44x44,
            Symbol48x48,
            Symbol52x52,
            Symbol64x64,
            Symbol72x72,
            Symbol80x80,
            Symbol88x88,
            Symbol96x96,
            Symbol104x104,
            Symbol120x120,
            Symbol132x132,
            Symbol144x144,
            Symbol8x18,
            Symbol8x32,
            Symbol12x26,
            Symbol12x36,
            Symbol16x36,
            Symbol16x48
        }

        private SymbolSize _size;

        /// <summary>
        /// Initializes a new instance of the DataMatrix class.
        /// </summary>
        public DataMatrix()
        {
            _license = LicenseManager.Validate(typeof(DataMatrix), this);

            _foreColor = Color.Black;
            _backColor = Color.White;
        }
    }
}
