/// <summary>
/// Adds the ECC 200 Reed-Solomon error correction codewords after the data codewords.
/// </summary>
internal class ModulePlacer
{
	private readonly int[] exp = new int[255];
	private readonly int[] log = new int[256];

	/// <summary>
	/// GF(256) with the field polynomial 301: exp[n] is alpha to the n, log its inverse.
	/// </summary>
	public ModulePlacer()
	{
		int value = 1;
		for (int n = 0; n < 255; n++)
		{
			this.exp[n] = value;
			this.log[value] = n;
			value <<= 1;
			if (value > 255)
			{
				value ^= 301;
			}
		}
	}
	private int Multiply(int x, int y)
	{
		if (x == 0 || y == 0)
		{
			return 0;
		}
		return this.exp[(this.log[x] + this.log[y]) % 255];
	}
	/// <summary>
	/// Block j of info.BlockCount blocks takes the data codewords j, j + blocks, ... and its
	/// info.BlockErrorCodewords error correction codewords take the following positions p with
	/// p % blocks == j.
	/// </summary>
	public void Place(int[] codewords, DataMatrixSymbolInfo info)
	{
		int blocks = info.BlockCount;
		int eccCount = info.BlockErrorCodewords;
		// The generator polynomial (x - alpha) ... (x - alpha^eccCount), highest power first.
		int[] generator = new int[eccCount + 1];
		generator[0] = 1;
		for (int root = 1; root <= eccCount; root++)
		{
			for (int n = root; n > 0; n--)
			{
				generator[n] ^= this.Multiply(generator[n - 1], this.exp[root]);
			}
		}
		for (int block = 0; block < blocks; block++)
		{
			int[] remainder = new int[eccCount];
			for (int index = block; index < info.DataCodewords; index += blocks)
			{
				int feedback = codewords[index] ^ remainder[0];
				for (int n = 0; n < eccCount - 1; n++)
				{
					remainder[n] = remainder[n + 1] ^ this.Multiply(feedback, generator[n + 1]);
				}
				remainder[eccCount - 1] = this.Multiply(feedback, generator[eccCount]);
			}
			// Codeword p belongs to block p % blocks throughout, so when info.DataCodewords is not a
			// multiple of blocks (144x144) the error correction of block 0 does not start at
			// info.DataCodewords.
			int first = info.DataCodewords + ((block - info.DataCodewords) % blocks + blocks) % blocks;
			for (int n = 0; n < eccCount; n++)
			{
				codewords[first + n * blocks] = remainder[n];
			}
		}
	}
}
