using System;
using Solrimex.Barcodes;

/// <summary>
/// The codeword buffer of the Data Matrix encoder, its randomising, the symbol choice and the
/// padding that ends every encode.
/// </summary>
internal class DataMatrixEncoderBase
{
	protected int dm = 0;
	protected int[] dn = new int[256];
	private DataMatrix.SymbolSize symbolSize = DataMatrix.SymbolSize.Auto;

	/// <summary>
	/// Appends one codeword, growing dn when it is full.
	/// </summary>
	protected void b(int value)
	{
		if (this.dm == this.dn.Length)
		{
			Array.Resize(ref this.dn, this.dn.Length * 2);
		}
		this.dn[this.dm] = value;
		this.dm++;
	}
	/// <summary>
	/// Opens a slot at index by moving the codewords from index on up one.
	/// </summary>
	protected void c(int index)
	{
		this.b(0);
		Array.Copy(this.dn, index, this.dn, index + 1, this.dm - 1 - index);
	}
	protected void gy(int value, int index)
	{
		this.dn[index] = value;
	}
	/// <summary>
	/// The 255-state randomising of a Base256 value written at the 0-based position.
	/// </summary>
	protected int a(int value, int position)
	{
		int randomised = value + (149 * (position + 1)) % 255 + 1;
		return randomised <= 255 ? randomised : randomised - 256;
	}
	/// <summary>
	/// The set Size, else the smallest square symbol that holds count data codewords, or the
	/// largest when none does.
	/// </summary>
	protected DataMatrixSymbolInfo a(int count)
	{
		if (this.symbolSize != DataMatrix.SymbolSize.Auto)
		{
			return DataMatrixSymbolInfo.Sizes[(int)this.symbolSize - 1];
		}
		int index = 0;
		while (index < (int)DataMatrix.SymbolSize.Symbol144x144 - 1 && DataMatrixSymbolInfo.Sizes[index].h < count)
		{
			index++;
		}
		return DataMatrixSymbolInfo.Sizes[index];
	}
	/// <summary>
	/// Pads to the data capacity of the symbol for dm, first with 129 and then with the 253-state
	/// randomised 129, and sizes dn for the data and error correction codewords.
	/// </summary>
	protected void h()
	{
		DataMatrixSymbolInfo info = this.a(this.dm);
		Array.Resize(ref this.dn, Math.Max(this.dm, info.TotalSize()));
		if (this.dm < info.h)
		{
			this.b(129);
		}
		while (this.dm < info.h)
		{
			int pad = 129 + (149 * (this.dm + 1)) % 253 + 1;
			this.b(pad <= 254 ? pad : pad - 254);
		}
	}
	public void SetSymbolSize(DataMatrix.SymbolSize size)
	{
		this.symbolSize = size;
	}
	/// <summary>
	/// The symbol for count data codewords. Throws when the set Size cannot hold them.
	/// </summary>
	public DataMatrixSymbolInfo AssessInputData(int count)
	{
		DataMatrixSymbolInfo info = this.a(count);
		if (count > info.h)
		{
			throw new ArgumentException("The encoded input data is larger than the chosen DataMatrix symbol size holds.");
		}
		return info;
	}
}

/// <summary>
/// Data Matrix ECC 200 codeword values.
/// </summary>
internal static class CodewordValues
{
	/// <summary>Latch to Base256.</summary>
	public const int b = 231;
	/// <summary>Upper shift, for characters 128 to 255 in ASCII.</summary>
	public const int c = 235;
	/// <summary>Unlatch from C40, Text or X12 to ASCII.</summary>
	public const int d = 254;
	/// <summary>Latch to C40.</summary>
	public const int e = 230;
	/// <summary>Latch to Text.</summary>
	public const int f = 239;
	/// <summary>Latch to X12.</summary>
	public const int g = 238;
	/// <summary>Latch to EDIFACT.</summary>
	public const int h = 240;
	/// <summary>The EDIFACT unlatch value.</summary>
	public const int n = 31;
	/// <summary>The data capacity of the largest symbol, 144x144.</summary>
	public const int MaxBufferSize = 1558;
}
