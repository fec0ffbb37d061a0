using System;
using Solrimex.Barcodes;

/// <summary>
/// The codeword buffer of the Data Matrix encoder, its randomising, the symbol choice and the
/// padding that ends every encode.
/// </summary>
internal class DataMatrixEncoderBase
{
	protected int size = 0;
	protected int[] codewords = new int[256];
	private DataMatrix.SymbolSize symbolSize = DataMatrix.SymbolSize.Auto;

	/// <summary>
	/// Appends one codeword, growing codewords when it is full.
	/// </summary>
	protected void Append(int value)
	{
		if (this.size == this.codewords.Length)
		{
			Array.Resize(ref this.codewords, this.codewords.Length * 2);
		}
		this.codewords[this.size] = value;
		this.size++;
	}
	/// <summary>
	/// Opens a slot at index by moving the codewords from index on up one.
	/// </summary>
	protected void OpenSlot(int index)
	{
		this.Append(0);
		Array.Copy(this.codewords, index, this.codewords, index + 1, this.size - 1 - index);
	}
	protected void SetCodeword(int value, int index)
	{
		this.codewords[index] = value;
	}
	/// <summary>
	/// The 255-state randomising of a Base256 value written at the 0-based position.
	/// </summary>
	protected int Randomise255(int value, int position)
	{
		int randomised = value + (149 * (position + 1)) % 255 + 1;
		return randomised <= 255 ? randomised : randomised - 256;
	}
	/// <summary>
	/// The set Size, else the smallest square symbol that holds count data codewords, or the
	/// largest when none does.
	/// </summary>
	protected DataMatrixSymbolInfo ChooseSymbol(int count)
	{
		if (this.symbolSize != DataMatrix.SymbolSize.Auto)
		{
			return DataMatrixSymbolInfo.Sizes[(int)this.symbolSize - 1];
		}
		int index = 0;
		while (index < (int)DataMatrix.SymbolSize.Symbol144x144 - 1 && DataMatrixSymbolInfo.Sizes[index].DataCodewords < count)
		{
			index++;
		}
		return DataMatrixSymbolInfo.Sizes[index];
	}
	/// <summary>
	/// Pads to the data capacity of the symbol for size, first with 129 and then with the
	/// 253-state randomised 129, and sizes codewords for the data and error correction codewords.
	/// </summary>
	protected void Pad()
	{
		DataMatrixSymbolInfo info = this.ChooseSymbol(this.size);
		Array.Resize(ref this.codewords, Math.Max(this.size, info.TotalSize()));
		if (this.size < info.DataCodewords)
		{
			this.Append(129);
		}
		while (this.size < info.DataCodewords)
		{
			int pad = 129 + (149 * (this.size + 1)) % 253 + 1;
			this.Append(pad <= 254 ? pad : pad - 254);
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
		DataMatrixSymbolInfo info = this.ChooseSymbol(count);
		if (count > info.DataCodewords)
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
	public const int LatchBase256 = 231;
	/// <summary>Upper shift, for characters 128 to 255 in ASCII.</summary>
	public const int UpperShift = 235;
	/// <summary>Unlatch from C40, Text or X12 to ASCII.</summary>
	public const int Unlatch = 254;
	/// <summary>Latch to C40.</summary>
	public const int LatchC40 = 230;
	/// <summary>Latch to Text.</summary>
	public const int LatchText = 239;
	/// <summary>Latch to X12.</summary>
	public const int LatchX12 = 238;
	/// <summary>Latch to EDIFACT.</summary>
	public const int LatchEdifact = 240;
	/// <summary>The EDIFACT unlatch value.</summary>
	public const int EdifactUnlatch = 31;
	/// <summary>The data capacity of the largest symbol, 144x144.</summary>
	public const int MaxBufferSize = 1558;
}
