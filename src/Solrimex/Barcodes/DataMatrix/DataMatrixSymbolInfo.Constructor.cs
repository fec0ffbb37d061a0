internal partial struct DataMatrixSymbolInfo {
	// Methods
	public int TotalSize() {
		// Equals the codewords the mapping matrix holds at eight modules each: for Symbol10x10, 8
		// × 8 = 64 modules give 8 = 3 + 5.
		return (DataCodewords + ErrorCodewords);
	}
	
	/// <summary>
	/// Each parameter is stored in the field of the same position, and no value is checked or
	/// derived.
	/// </summary>
	public DataMatrixSymbolInfo(Solrimex.Barcodes.DataMatrix.SymbolSize size, int rows, int columns, int regionRows, int regionColumns, int regionCount, int matrixRows, int matrixColumns, int dataCodewords, int errorCodewords, int blockCount, int blockDataCodewords, int blockErrorCodewords) {
		Size = size;
		SymbolDataRows = rows;
		SymbolDataColumns = columns;
		DataRegionRows = regionRows;
		DataRegionColumns = regionColumns;
		DataRegionCount = regionCount;
		MatrixRows = matrixRows;
		MatrixColumns = matrixColumns;
		DataCodewords = dataCodewords;
		ErrorCodewords = errorCodewords;
		BlockCount = blockCount;
		BlockDataCodewords = blockDataCodewords;
		BlockErrorCodewords = blockErrorCodewords;
	}
}
