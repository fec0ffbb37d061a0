/*
 * Holds the fixed geometry and codeword budget of every ECC 200 size in one static table. The
 * counts in a row depend on each other. The full symbol is the mapping matrix plus a two-module
 * border per region: in 8x32 that is 6 + 2 = 8 rows and 28 + 2 × 2 = 32 columns. The matrix holds
 * exactly DataCodewords + ErrorCodewords codewords of eight modules each: in 32x32, 28 × 28 / 8 =
 * 98 = 62 + 36.
 */
using Solrimex.Barcodes;

/// <summary>
/// One ECC 200 symbol size: SymbolDataRows by SymbolDataColumns modules in all, data regions of
/// DataRegionRows by DataRegionColumns modules (DataRegionCount of them), a mapping matrix of
/// MatrixRows by MatrixColumns modules, DataCodewords data and ErrorCodewords error correction
/// codewords, split into BlockCount interleaved blocks of BlockDataCodewords data (or one less)
/// and BlockErrorCodewords error correction codewords.
/// </summary>
internal partial struct DataMatrixSymbolInfo
{
	/// <summary>
	/// This is the enum value the row describes. Sizes keeps its rows in enum order, so a new size
	/// needs its row placed at the matching index.
	/// </summary>
	public DataMatrix.SymbolSize Size;
	public int SymbolDataRows;
	public int SymbolDataColumns;
	/// <summary>
	/// This is the height of one data region without its border. MatrixRows is this height times
	/// the number of regions stacked down: in 32x32 that is 2 × 14 = 28.
	/// </summary>
	public int DataRegionRows;
	public int DataRegionColumns;
	/// <summary>
	/// This counts regions across and down together: 4 for a 2 × 2 grid, 16 for 4 × 4, and 2 for
	/// rectangular sizes such as 8x32 that have two regions side by side.
	/// </summary>
	public int DataRegionCount;
	/// <summary>
	/// MatrixRows and MatrixColumns give the area the codewords are placed in once region borders
	/// are removed; their product divided by 8 gives TotalSize.
	/// </summary>
	public int MatrixRows;
	public int MatrixColumns;
	public int DataCodewords;
	public int ErrorCodewords;
	/// <summary>
	/// The codewords are interleaved over this many blocks. In 52x52, 204 data codewords split into
	/// 2 blocks of 102, each with 42 error codewords.
	/// </summary>
	public int BlockCount;
	/// <summary>
	/// Only Symbol144x144 does not divide evenly: 1558 data codewords over 10 blocks of 156 would
	/// be 1560, so 2 of its blocks hold 155.
	/// </summary>
	public int BlockDataCodewords;
	/// <summary>
	/// In every row, BlockCount × BlockErrorCodewords equals ErrorCodewords; for 144x144, 10 × 62 =
	/// 620.
	/// </summary>
	public int BlockErrorCodewords;

	/// <summary>
	/// The sizes in the order of DataMatrix.SymbolSize, after Auto.
	/// </summary>
	public static readonly DataMatrixSymbolInfo[] Sizes = new DataMatrixSymbolInfo[]
	{
		new DataMatrixSymbolInfo(DataMatrix.SymbolSize.Symbol10x10, 10, 10, 8, 8, 1, 8, 8, 3, 5, 1, 3, 5),
		new DataMatrixSymbolInfo(DataMatrix.SymbolSize.Symbol12x12, 12, 12, 10, 10, 1, 10, 10, 5, 7, 1, 5, 7),
		new DataMatrixSymbolInfo(DataMatrix.SymbolSize.Symbol14x14, 14, 14, 12, 12, 1, 12, 12, 8, 10, 1, 8, 10),
		new DataMatrixSymbolInfo(DataMatrix.SymbolSize.Symbol16x16, 16, 16, 14, 14, 1, 14, 14, 12, 12, 1, 12, 12),
		new DataMatrixSymbolInfo(DataMatrix.SymbolSize.Symbol18x18, 18, 18, 16, 16, 1, 16, 16, 18, 14, 1, 18, 14),
		new DataMatrixSymbolInfo(DataMatrix.SymbolSize.Symbol20x20, 20, 20, 18, 18, 1, 18, 18, 22, 18, 1, 22, 18),
		new DataMatrixSymbolInfo(DataMatrix.SymbolSize.Symbol22x22, 22, 22, 20, 20, 1, 20, 20, 30, 20, 1, 30, 20),
		new DataMatrixSymbolInfo(DataMatrix.SymbolSize.Symbol24x24, 24, 24, 22, 22, 1, 22, 22, 36, 24, 1, 36, 24),
		new DataMatrixSymbolInfo(DataMatrix.SymbolSize.Symbol26x26, 26, 26, 24, 24, 1, 24, 24, 44, 28, 1, 44, 28),
		new DataMatrixSymbolInfo(DataMatrix.SymbolSize.Symbol32x32, 32, 32, 14, 14, 4, 28, 28, 62, 36, 1, 62, 36),
		new DataMatrixSymbolInfo(DataMatrix.SymbolSize.Symbol36x36, 36, 36, 16, 16, 4, 32, 32, 86, 42, 1, 86, 42),
		new DataMatrixSymbolInfo(DataMatrix.SymbolSize.Symbol40x40, 40, 40, 18, 18, 4, 36, 36, 114, 48, 1, 114, 48),
		new DataMatrixSymbolInfo(DataMatrix.SymbolSize.Symbol44x44, 44, 44, 20, 20, 4, 40, 40, 144, 56, 1, 144, 56),
		new DataMatrixSymbolInfo(DataMatrix.SymbolSize.Symbol48x48, 48, 48, 22, 22, 4, 44, 44, 174, 68, 1, 174, 68),
		new DataMatrixSymbolInfo(DataMatrix.SymbolSize.Symbol52x52, 52, 52, 24, 24, 4, 48, 48, 204, 84, 2, 102, 42),
		new DataMatrixSymbolInfo(DataMatrix.SymbolSize.Symbol64x64, 64, 64, 14, 14, 16, 56, 56, 280, 112, 2, 140, 56),
		new DataMatrixSymbolInfo(DataMatrix.SymbolSize.Symbol72x72, 72, 72, 16, 16, 16, 64, 64, 368, 144, 4, 92, 36),
		new DataMatrixSymbolInfo(DataMatrix.SymbolSize.Symbol80x80, 80, 80, 18, 18, 16, 72, 72, 456, 192, 4, 114, 48),
		new DataMatrixSymbolInfo(DataMatrix.SymbolSize.Symbol88x88, 88, 88, 20, 20, 16, 80, 80, 576, 224, 4, 144, 56),
		new DataMatrixSymbolInfo(DataMatrix.SymbolSize.Symbol96x96, 96, 96, 22, 22, 16, 88, 88, 696, 272, 4, 174, 68),
		new DataMatrixSymbolInfo(DataMatrix.SymbolSize.Symbol104x104, 104, 104, 24, 24, 16, 96, 96, 816, 336, 6, 136, 56),
		new DataMatrixSymbolInfo(DataMatrix.SymbolSize.Symbol120x120, 120, 120, 18, 18, 36, 108, 108, 1050, 408, 6, 175, 68),
		new DataMatrixSymbolInfo(DataMatrix.SymbolSize.Symbol132x132, 132, 132, 20, 20, 36, 120, 120, 1304, 496, 8, 163, 62),
		new DataMatrixSymbolInfo(DataMatrix.SymbolSize.Symbol144x144, 144, 144, 22, 22, 36, 132, 132, 1558, 620, 10, 156, 62),
		new DataMatrixSymbolInfo(DataMatrix.SymbolSize.Symbol8x18, 8, 18, 6, 16, 1, 6, 16, 5, 7, 1, 5, 7),
		new DataMatrixSymbolInfo(DataMatrix.SymbolSize.Symbol8x32, 8, 32, 6, 14, 2, 6, 28, 10, 11, 1, 10, 11),
		new DataMatrixSymbolInfo(DataMatrix.SymbolSize.Symbol12x26, 12, 26, 10, 24, 1, 10, 24, 16, 14, 1, 16, 14),
		new DataMatrixSymbolInfo(DataMatrix.SymbolSize.Symbol12x36, 12, 36, 10, 16, 2, 10, 32, 22, 18, 1, 22, 18),
		new DataMatrixSymbolInfo(DataMatrix.SymbolSize.Symbol16x36, 16, 36, 14, 16, 2, 14, 32, 32, 24, 1, 32, 24),
		new DataMatrixSymbolInfo(DataMatrix.SymbolSize.Symbol16x48, 16, 48, 14, 22, 2, 14, 44, 49, 28, 1, 49, 28)
	};
}
