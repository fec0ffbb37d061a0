// TEMPORARY placeholders so the build compiles; each is replaced by the real class.
using Solrimex.Barcodes;
internal class DataMatrixEncoderBase
{
	protected int dm;
	protected int[] dn;
	protected void b(int value) { throw new System.NotImplementedException(); }
	protected void c(int index) { throw new System.NotImplementedException(); }
	protected void gy(int value, int index) { throw new System.NotImplementedException(); }
	protected int a(int value, int position) { throw new System.NotImplementedException(); }
	protected DataMatrixSymbolInfo a(int count) { throw new System.NotImplementedException(); }
	protected void h() { throw new System.NotImplementedException(); }
	public void SetSymbolSize(DataMatrix.SymbolSize size) { throw new System.NotImplementedException(); }
	public DataMatrixSymbolInfo AssessInputData(int count) { throw new System.NotImplementedException(); }
}
internal static class CodewordValues { public const int b = 231, c = 235, d = 254, e = 230, f = 239, g = 238, h = 240, n = 31, MaxBufferSize = 1558; }
internal partial struct DataMatrixSymbolInfo
{
	public DataMatrix.SymbolSize ej; public int ek, b, c, d, e, f, g, h, i, j, k, l;
	public int SymbolDataRows { get { return 0; } } public int SymbolDataColumns { get { return 0; } } public int MatrixRows { get { return 0; } } public int MatrixColumns { get { return 0; } } public int DataRegionRows { get { return 0; } } public int DataRegionColumns { get { return 0; } }
}
internal class ModulePlacer { public void Place(int[] codewords, DataMatrixSymbolInfo info) { throw new System.NotImplementedException(); } }
internal class SymbolMatrixBuilder { public int[,] Build(int rows, int columns) { throw new System.NotImplementedException(); } }
