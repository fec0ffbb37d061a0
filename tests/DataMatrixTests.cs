/*
 * Checks the Data Matrix symbol through two routes. Rendered symbols are decoded by a ZXing reader
 * and must match the input in each encoding, size and orientation. The encoder's codeword stream
 * is inspected directly for the Base256 length fields, the padding and the choice of size. The
 * codeword checks undo the position-dependent randomising, so they depend on index positions being
 * counted exactly as the encoder counts them.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Text;
using Solrimex.Barcodes;
using Xunit;
using ZXing;

public class DataMatrixTests
{
    /// <summary>
    /// Starts from TestSupport's instance, then sets the encoding before the size; both apply on
    /// the next Render.
    /// </summary>
    private static DataMatrix NewMatrix(DataMatrix.SymbolEncoding encoding, DataMatrix.SymbolSize size)
    {
        DataMatrix matrix = TestSupport.NewDataMatrix();
        matrix.Encoding = encoding;
        matrix.Size = size;
        return matrix;
    }

    /// <summary>
    /// Renders into a square bitmap with a 20-pixel quiet margin on every side, then decodes it as
    /// Data Matrix.
    /// </summary>
    private static string Read(int side, Action<Graphics, Rectangle> render)
    {
        using (Bitmap bitmap = TestSupport.Draw(side, side, g => render(g, new Rectangle(20, 20, side - 40, side - 40))))
        {
            return TestSupport.Read(bitmap, BarcodeFormat.DATA_MATRIX);
        }
    }

    /// <summary>
    /// The value of a Base256 codeword at a 0-based position before its 255-state randomising.
    /// </summary>
    private static int Unrandomise(int codeword, int position)
    {
        // Inverts value + (149 × (position + 1) mod 255) + 1, taken mod 256; adding 256 keeps the
        // result non-negative. For example, 251 at position 1 adds 298 mod 255 + 1 = 44 to give
        // 39, and (39 − 43 − 1 + 256) mod 256 gives back 251.
        return (codeword - (149 * (position + 1)) % 255 - 1 + 256) % 256;
    }

    [Theory]
    [InlineData(DataMatrix.SymbolEncoding.Auto, "Order 4711: 12 boxes, ABC-99")]
    [InlineData(DataMatrix.SymbolEncoding.Auto, "2*2C1A>113 00AA>B3*110C")] // EDIFACT, then ASCII
    [InlineData(DataMatrix.SymbolEncoding.Auto, "A/B.C-D:E/F.G-H:")] // ends in EDIFACT
    [InlineData(DataMatrix.SymbolEncoding.Auto, "A/B.C-D:E/F123")] // leaves EDIFACT two codewords from the end
    [InlineData(DataMatrix.SymbolEncoding.ASCII, "Hello, World! 2024")]
    [InlineData(DataMatrix.SymbolEncoding.C40, "PART NO 12345 REV B")]
    [InlineData(DataMatrix.SymbolEncoding.Text, "lower case text 42")]
    [InlineData(DataMatrix.SymbolEncoding.X12, "ABC*123>XYZ 789")]
    [InlineData(DataMatrix.SymbolEncoding.EDIFACT, "AB @CD 12/34")] // a group whose third codeword is 0
    [InlineData(DataMatrix.SymbolEncoding.EDIFACT, "ABCDEFGHIJKLMNOPQRSTUVWXYZ")]
    [InlineData(DataMatrix.SymbolEncoding.Base256, "Caf\u00e9 \u00ff bytes")]
    public void Text_reads_back_in_each_encoding(DataMatrix.SymbolEncoding encoding, string text)
    {
        // Size is left on Auto, so each row also checks that the chosen symbol is large enough for
        // that encoding's codewords.
        DataMatrix matrix = NewMatrix(encoding, DataMatrix.SymbolSize.Auto);
        Assert.Equal(text, Read(300, (g, r) => matrix.Render(text, g, r)));
    }

    [Theory]
    [InlineData(DataMatrix.SymbolSize.Symbol24x24, 24, 24)]
    [InlineData(DataMatrix.SymbolSize.Symbol16x48, 16, 48)]
    public void Set_size_reads_back(DataMatrix.SymbolSize size, int rows, int columns)
    {
        DataMatrix matrix = NewMatrix(DataMatrix.SymbolEncoding.Auto, size);
        Assert.Equal("SIZE 42", Read(400, (g, r) => matrix.Render("SIZE 42", g, r)));
        // Rows and Columns are read after Render, so they report the symbol that was actually
        // drawn.
        Assert.Equal(rows, matrix.Rows);
        Assert.Equal(columns, matrix.Columns);
    }

    [Fact]
    public void Bytes_read_back()
    {
        byte[] data = { 0, 1, 65, 127, 128, 200, 255, 66 };
        DataMatrix matrix = TestSupport.NewDataMatrix();
        // The reader is expected to return each byte, including 0 and values above 127, as the
        // char with the same value.
        string expected = new string(data.Select(b => (char)b).ToArray());
        Assert.Equal(expected, Read(300, (g, r) => matrix.Render(data, g, r)));
    }

    [Fact]
    public void Vertical_reads_back_with_swapped_bounds()
    {
        DataMatrix matrix = NewMatrix(DataMatrix.SymbolEncoding.Auto, DataMatrix.SymbolSize.Symbol12x36);
        matrix.Orientation = DataMatrix.SymbolOrientation.Vertical;
        using (Bitmap bitmap = TestSupport.Draw(400, 400, g => matrix.Render("TURNED", g, new Rectangle(20, 20, 361, 360))))
        {
            Assert.Equal("TURNED", TestSupport.Read(bitmap, BarcodeFormat.DATA_MATRIX));
            Assert.Equal(TestSupport.InkBounds(bitmap), matrix.Bounds);
        }
        // Vertical swaps the two sides, so the 12-module side lies across and the 36-module side
        // runs down.
        Assert.Equal(12 * matrix.ModuleSize, matrix.Bounds.Width);
        Assert.Equal(36 * matrix.ModuleSize, matrix.Bounds.Height);
    }

    [Fact]
    public void Module_size_set_by_hand_is_kept()
    {
        DataMatrix matrix = NewMatrix(DataMatrix.SymbolEncoding.Auto, DataMatrix.SymbolSize.Auto);
        matrix.ModuleSize = 7;
        Assert.Equal("FIXED 7", Read(300, (g, r) => matrix.Render("FIXED 7", g, r)));
        Assert.Equal(7, matrix.ModuleSize);
        // A ModuleSize set by hand is not recomputed from the rectangle, so Bounds width is
        // Columns × 7.
        Assert.Equal(matrix.Columns * 7, matrix.Bounds.Width);
    }

    [Theory]
    [InlineData("Abc 12345 xyz. ", 28, DataMatrix.SymbolEncoding.ASCII, 72)] // 4 blocks, 16 regions
    [InlineData("Abc 12345 xyz. ", 110, DataMatrix.SymbolEncoding.ASCII, 144)] // 10 unequal blocks
    [InlineData("\u00e9\u00ff\u00c4", 100, DataMatrix.SymbolEncoding.Auto, 72)] // Base256 run of 300
    public void Long_text_reads_back(string piece, int repeat, DataMatrix.SymbolEncoding encoding, int rows)
    {
        // The ASCII piece costs 13 codewords, because "12" and "34" pack as digit pairs. Repeated
        // 28 times that is 364, which fits 72x72 (368) but not 64x64 (280); repeated 110 times it
        // is 1430, which needs 144x144. The Base256 run is 300 bytes plus a latch and two length
        // codewords, 303 in all, which also lands in 72x72.
        string text = string.Concat(Enumerable.Repeat(piece, repeat));
        DataMatrix matrix = NewMatrix(encoding, DataMatrix.SymbolSize.Auto);
        // The bitmap side allows 6 pixels per module plus the 40-pixel margin.
        Assert.Equal(text, Read(rows * 6 + 40, (g, r) => matrix.Render(text, g, r)));
        Assert.Equal(rows, matrix.Rows);
    }

    [Fact]
    public void Text_the_encoding_cannot_hold_or_too_large_throws()
    {
        DataMatrix x12 = NewMatrix(DataMatrix.SymbolEncoding.X12, DataMatrix.SymbolSize.Auto);
        // X12 has no lowercase letters. 10x10 holds only 3 data codewords, so "ABCD" does not fit.
        // 2000 bytes exceed 1558, the largest capacity.
        Assert.Throws<ArgumentException>(() => Read(200, (g, r) => x12.Render("ABC def", g, r)));
        DataMatrix small = NewMatrix(DataMatrix.SymbolEncoding.ASCII, DataMatrix.SymbolSize.Symbol10x10);
        Assert.Throws<ArgumentException>(() => Read(200, (g, r) => small.Render("ABCD", g, r)));
        DataMatrix bytes = TestSupport.NewDataMatrix();
        Assert.Throws<ArgumentException>(() => Read(200, (g, r) => bytes.Render(new byte[2000], g, r)));
    }

    [Fact]
    public void Base256_length_of_600_splits_into_251_and_100()
    {
        using (DataMatrix.DataMatrixEncoder encoder = new DataMatrix.DataMatrixEncoder())
        {
            // 600 = 2 × 250 + 100, so the first length value is 249 + 2 = 251 and the second is
            // 100. The stream is then the latch, two length codewords and 600 data bytes: 603.
            int[] codewords = encoder.EncodeBytes(new byte[600]);
            Assert.Equal(CodewordValues.LatchBase256, codewords[0]);
            Assert.Equal(251, Unrandomise(codewords[1], 1));
            Assert.Equal(100, Unrandomise(codewords[2], 2));
            Assert.Equal(0, Unrandomise(codewords[3], 3));
            Assert.Equal(603, encoder.CodewordCount());
        }
    }

    [Fact]
    public void Auto_base256_run_of_250_or_more_keeps_its_characters()
    {
        string text = new string('\u00e9', 260);
        using (DataMatrix.DataMatrixEncoder encoder = new DataMatrix.DataMatrixEncoder())
        {
            // With Auto the run length is only known when the run ends, yet the data must still
            // sit at positions 3 to 262 with randomising for those positions. A 260-character run
            // gives 249 + 1 = 250 and 10 as its length values.
            int[] codewords = encoder.Encode(text, DataMatrix.SymbolEncoding.Auto);
            // The latch, two length values written when the run ends, then the characters
            // randomised for the positions they end up at.
            Assert.Equal(CodewordValues.LatchBase256, codewords[0]);
            Assert.Equal(250, Unrandomise(codewords[1], 1));
            Assert.Equal(10, Unrandomise(codewords[2], 2));
            Assert.All(Enumerable.Range(3, 260), i => Assert.Equal(0xe9, Unrandomise(codewords[i], i)));
        }
    }

    [Theory]
    [InlineData(3, DataMatrix.SymbolSize.Auto, DataMatrix.SymbolSize.Symbol10x10)]
    [InlineData(4, DataMatrix.SymbolSize.Auto, DataMatrix.SymbolSize.Symbol12x12)]
    [InlineData(1305, DataMatrix.SymbolSize.Auto, DataMatrix.SymbolSize.Symbol144x144)]
    [InlineData(5, DataMatrix.SymbolSize.Symbol8x18, DataMatrix.SymbolSize.Symbol8x18)]
    public void Symbol_choice_is_the_set_size_or_the_smallest_square(int count, DataMatrix.SymbolSize set, DataMatrix.SymbolSize expected)
    {
        // Auto picks the smallest square that holds the count: 3 fits 10x10; 4 needs 12x12 (5);
        // 1305 is one more than 132x132's 1304. A set size is kept even if a smaller one would
        // fit. 1559 exceeds 144x144's 1558 and throws whatever size is set.
        DataMatrixEncoderBase encoder = new DataMatrix.DataMatrixEncoder();
        encoder.SetSymbolSize(set);
        Assert.Equal(expected, encoder.AssessInputData(count).Size);
        Assert.Throws<ArgumentException>(() => encoder.AssessInputData(1559));
    }

    [Fact]
    public void Padding_is_129_then_253_state_randomised_129()
    {
        using (DataMatrix.DataMatrixEncoder encoder = new DataMatrix.DataMatrixEncoder())
        {
            ((DataMatrixEncoderBase)encoder).SetSymbolSize(DataMatrix.SymbolSize.Symbol12x12);
            // "A" is ASCII 65 + 1 = 66, and the first pad is a plain 129. At position 3: 149 × 3
            // mod 253 = 194, and 129 + 194 + 1 = 324, less 254, gives 70. Positions 4 and 5 give
            // 220 and 115 the same way.
            int[] codewords = encoder.Encode("A", DataMatrix.SymbolEncoding.ASCII);
            // Pad at 1-based position p: 129 + (149 p mod 253) + 1, less 254 above 254.
            Assert.Equal(new[] { 66, 129, 70, 220, 115 }, codewords.Take(5));
            // 12x12 carries 5 data and 7 error codewords, so the full stream is 12.
            Assert.Equal(12, codewords.Length);
        }
    }
}
