/// <summary>
/// The ECC 200 module placement over the mapping matrix. Each placed cell holds 10 times the
/// codeword number, counted from 1, plus the bit, 1 being the most significant. Cells left 0
/// are light, and the fixed lower-right corner modules are 1.
/// </summary>
internal class SymbolMatrixBuilder
{
	private int[,] matrix;
	private int rows;
	private int columns;

	public int[,] Build(int rows, int columns)
	{
		this.matrix = new int[rows, columns];
		this.rows = rows;
		this.columns = columns;
		int codeword = 1;
		int row = 4;
		int column = 0;
		do
		{
			// The four corner cases, each met at most once as the diagonal sweep reaches them.
			if (row == rows && column == 0)
			{
				this.PlaceCorner(codeword++, new int[] { rows - 1, 0, rows - 1, 1, rows - 1, 2, 0, columns - 2, 0, columns - 1, 1, columns - 1, 2, columns - 1, 3, columns - 1 });
			}
			if (row == rows - 2 && column == 0 && columns % 4 != 0)
			{
				this.PlaceCorner(codeword++, new int[] { rows - 3, 0, rows - 2, 0, rows - 1, 0, 0, columns - 4, 0, columns - 3, 0, columns - 2, 0, columns - 1, 1, columns - 1 });
			}
			if (row == rows - 2 && column == 0 && columns % 8 == 4)
			{
				this.PlaceCorner(codeword++, new int[] { rows - 3, 0, rows - 2, 0, rows - 1, 0, 0, columns - 2, 0, columns - 1, 1, columns - 1, 2, columns - 1, 3, columns - 1 });
			}
			if (row == rows + 4 && column == 2 && columns % 8 == 0)
			{
				this.PlaceCorner(codeword++, new int[] { rows - 1, 0, rows - 1, columns - 1, 0, columns - 3, 0, columns - 2, 0, columns - 1, 1, columns - 3, 1, columns - 2, 1, columns - 1 });
			}
			// Up and to the right, then down and to the left.
			do
			{
				if (row < rows && column >= 0 && this.matrix[row, column] == 0)
				{
					this.PlaceUtah(row, column, codeword++);
				}
				row -= 2;
				column += 2;
			}
			while (row >= 0 && column < columns);
			row += 1;
			column += 3;
			do
			{
				if (row >= 0 && column < columns && this.matrix[row, column] == 0)
				{
					this.PlaceUtah(row, column, codeword++);
				}
				row += 2;
				column -= 2;
			}
			while (row < rows && column >= 0);
			row += 3;
			column += 1;
		}
		while (row < rows || column < columns);
		if (this.matrix[rows - 1, columns - 1] == 0)
		{
			this.matrix[rows - 1, columns - 1] = 1;
			this.matrix[rows - 2, columns - 2] = 1;
		}
		return this.matrix;
	}
	/// <summary>
	/// Places one bit, wrapping positions that fall off the top or left edge to the other side.
	/// </summary>
	private void PlaceModule(int row, int column, int codeword, int bit)
	{
		if (row < 0)
		{
			row += this.rows;
			column += 4 - (this.rows + 4) % 8;
		}
		if (column < 0)
		{
			column += this.columns;
			row += 4 - (this.columns + 4) % 8;
		}
		this.matrix[row, column] = 10 * codeword + bit;
	}
	/// <summary>
	/// The usual codeword shape, with bit 8 at row, column.
	/// </summary>
	private void PlaceUtah(int row, int column, int codeword)
	{
		this.PlaceModule(row - 2, column - 2, codeword, 1);
		this.PlaceModule(row - 2, column - 1, codeword, 2);
		this.PlaceModule(row - 1, column - 2, codeword, 3);
		this.PlaceModule(row - 1, column - 1, codeword, 4);
		this.PlaceModule(row - 1, column, codeword, 5);
		this.PlaceModule(row, column - 2, codeword, 6);
		this.PlaceModule(row, column - 1, codeword, 7);
		this.PlaceModule(row, column, codeword, 8);
	}
	/// <summary>
	/// A corner codeword, given as row, column pairs for bits 1 to 8.
	/// </summary>
	private void PlaceCorner(int codeword, int[] cells)
	{
		for (int bit = 1; bit <= 8; bit++)
		{
			this.PlaceModule(cells[2 * bit - 2], cells[2 * bit - 1], codeword, bit);
		}
	}
}
