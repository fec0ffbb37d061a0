/*
 * Checks PDF417 end to end, by rendering symbols and decoding them with ZXing, and checks the
 * encoder parts directly. The direct checks cover Reed–Solomon generator coefficients, the
 * recommended error level, text sub-mode latches and shifts, numeric base-900 grouping and byte
 * packing. Layout checks confirm that Bounds matches the drawn ink and that manual, vertical and
 * truncated layouts have the expected module counts.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Numerics;
using System.Text;
using Solrimex.Barcodes;
using Xunit;
using ZXing;

public class Pdf417Tests
{
    private static string RenderAndRead(Pdf417 pdf, string text, int width, int height)
    {
        // The bitmap adds a 20-pixel margin around the rectangle on every side.
        using (Bitmap bitmap = TestSupport.Draw(width + 40, height + 40, g => pdf.Render(text, g, new Rectangle(20, 20, width, height))))
        {
            return TestSupport.Read(bitmap, BarcodeFormat.PDF_417);
        }
    }

    [Fact]
    public void Text_with_mixed_case_digits_punctuation_and_latin1_reads_back()
    {
        string text = "Hello, World! Order #42: a@b.c (x*y) {ok} Gr\u00f6\u00dfe ~end{}\u00e9B";
        Assert.Equal(text, RenderAndRead(TestSupport.NewPdf417(), text, 600, 300));
    }

    [Fact]
    public void Long_digit_string_reads_back()
    {
        // Digits follow i × 7 mod 10, which avoids one repeated digit and gives 120 digits for
        // numeric compaction.
        string digits = string.Concat(Enumerable.Range(0, 120).Select(i => (char)('0' + i * 7 % 10)));
        Assert.Equal(digits, RenderAndRead(TestSupport.NewPdf417(), digits, 600, 300));
    }

    [Theory]
    [InlineData(12)]
    [InlineData(13)]
    public void Bytes_above_127_read_back(int count)
    {
        // All values lie from 255 down to 147, above 127. 12 bytes are two full groups of six; 13
        // leave one byte over.
        byte[] bytes = Enumerable.Range(0, count).Select(i => (byte)(255 - i * 9)).ToArray();
        Pdf417 pdf = TestSupport.NewPdf417();
        using (Bitmap bitmap = TestSupport.Draw(640, 340, g => pdf.Render(bytes, g, new Rectangle(20, 20, 600, 300))))
        {
            // The reader returns bytes as Latin-1 characters, so the input is decoded the same way
            // for comparison.
            Assert.Equal(Encoding.GetEncoding("ISO-8859-1").GetString(bytes), TestSupport.Read(bitmap, BarcodeFormat.PDF_417));
        }
    }

    [Fact]
    public void Manual_layout_uses_the_given_rows_columns_and_modules()
    {
        Pdf417 pdf = TestSupport.NewPdf417();
        pdf.Layout = Pdf417.SymbolLayout.Manual;
        pdf.Rows = 12;
        pdf.Columns = 4;
        pdf.ErrorCorrectionLevel = 4;
        pdf.ModuleWidth = 3;
        pdf.ModuleHeight = 9;
        Assert.Equal("Manual layout 123", RenderAndRead(pdf, "Manual layout 123", 600, 300));
        // Start, indicators, 4 columns, stop: 17 + 6 * 17 + 18 modules of 3 pixels; 12 rows of 9.
        Assert.Equal(new Size(137 * 3, 12 * 9), pdf.Bounds.Size);
    }

    [Fact]
    public void Rectangle_taller_than_wide_is_drawn_vertical()
    {
        Pdf417 pdf = TestSupport.NewPdf417();
        using (Bitmap bitmap = TestSupport.Draw(240, 640, g => pdf.Render("Vertical symbol", g, new Rectangle(20, 20, 200, 600))))
        {
            Assert.Equal("Vertical symbol", TestSupport.Read(bitmap, BarcodeFormat.PDF_417));
            // Orientation is read after Render, which set it to Vertical because the rectangle is
            // taller than it is wide.
            Assert.Equal(Pdf417.SymbolOrientation.Vertical, pdf.Orientation);
            Assert.True(pdf.Bounds.Height > pdf.Bounds.Width);
            Assert.Equal(TestSupport.InkBounds(bitmap), pdf.Bounds);
        }
    }

    [Fact]
    public void Truncated_symbol_drops_right_indicator_and_ends_in_one_module_stop()
    {
        Pdf417 pdf = TestSupport.NewPdf417();
        pdf.Truncated = true;
        using (Bitmap bitmap = TestSupport.Draw(640, 340, g => pdf.Render("Truncated", g, new Rectangle(20, 20, 600, 300))))
        {
            Assert.Equal("Truncated", TestSupport.Read(bitmap, BarcodeFormat.PDF_417));
            Rectangle b = pdf.Bounds;
            int mw = pdf.ModuleWidth;
            int mh = pdf.ModuleHeight;
            // The width is the 17-module start, the left indicator and each data column at 17
            // modules each, then the single stop module.
            Assert.Equal((17 + (pdf.Columns + 1) * 17 + 1) * mw, b.Width);
            Assert.Equal(pdf.Rows * mh, b.Height);
            Assert.Equal(TestSupport.InkBounds(bitmap), b);
            Func<int, int, bool> dark = (x, y) => bitmap.GetPixel(x, y).R < 128;
            for (int r = 0; r < pdf.Rows; r++)
            {
                // Samples the middle pixel row of each symbol row.
                int y = b.Top + r * mh + mh / 2;
                // Start pattern: eight bar modules, then a space.
                Assert.True(dark(b.Left, y) && dark(b.Left + 8 * mw - 1, y) && !dark(b.Left + 8 * mw, y));
                // Stop: a single bar module after the last codeword's closing space.
                Assert.True(dark(b.Right - 1, y) && dark(b.Right - mw, y) && !dark(b.Right - mw - 1, y));
            }
        }
    }

    [Fact]
    public void Rows_and_columns_too_small_for_the_data_throw()
    {
        Pdf417 pdf = TestSupport.NewPdf417();
        pdf.Layout = Pdf417.SymbolLayout.Manual;
        pdf.Orientation = Pdf417.SymbolOrientation.Vertical;
        pdf.Rows = 3;
        pdf.Columns = 2;
        using (Bitmap bitmap = new Bitmap(10, 10))
        using (Graphics g = Graphics.FromImage(bitmap))
        {
            // 3 rows × 2 columns give only 6 codeword cells, too few for this text, so Render
            // throws.
            Assert.Throws<ArgumentException>(() => pdf.Render("More text than six cells can hold", g, new Rectangle(0, 0, 300, 600)));
            Assert.True(g.Transform.IsIdentity); // the rotation is undone
        }
    }

    [Fact]
    public void Coefficients_are_the_generator_with_roots_3_to_the_i()
    {
        Assert.Equal(new[] { 917, 27 }, Pdf417ErrorCorrection.Coefficients(0));
        for (int level = 0; level <= 8; level++)
        {
            int[] c = Pdf417ErrorCorrection.Coefficients(level);
            int k = Pdf417ErrorCorrection.CodewordCount(level);
            // Level L gives 2 << L coefficients, for example 2 at level 0 and 512 at level 8. The
            // loop assumes CodewordCount gives the same count.
            Assert.Equal(2 << level, c.Length);
            int root = 1;
            for (int i = 1; i <= k; i++)
            {
                root = root * 3 % 929;
                // Horner evaluation with an implicit leading 1 must give 0 mod 929 at each root
                // 3^i. At level 0, 9 + 917 × 3 + 27 = 2787 = 3 × 929, and 81 + 917 × 9 + 27 = 8361
                // = 9 × 929.
                long value = 1;
                foreach (int coefficient in c)
                {
                    value = (value * root + coefficient) % 929;
                }
                Assert.Equal(0, value);
            }
        }
    }

    [Theory]
    [InlineData(40, 2)]
    [InlineData(41, 3)]
    [InlineData(160, 3)]
    [InlineData(161, 4)]
    [InlineData(321, 5)]
    [InlineData(900, 5)]
    public void Recommended_level_follows_the_data_length(int dataCodewords, int level)
    {
        // Boundaries are checked on both sides: 40 and 41, and 160 and 161. Both 321 and 900 give
        // level 5.
        Assert.Equal(level, Pdf417ErrorCorrection.RecommendedLevel(dataCodewords));
    }

    [Theory]
    // Alpha to Lower latch (27); the odd last value is padded with 29.
    [InlineData("Ab", new[] { 30 * 0 + 27, 30 * 1 + 29 })]
    // A lone capital in Lower is shifted (27) and Lower goes on.
    [InlineData("aBc", new[] { 30 * 27 + 0, 30 * 27 + 1, 30 * 2 + 29 })]
    // Lower back to Alpha for a run of capitals: ml al (28 28).
    [InlineData("aBC", new[] { 30 * 27 + 0, 30 * 28 + 28, 30 * 1 + 2 })]
    // Digits latch to Mixed (28); Mixed latches back to Alpha with 28.
    [InlineData("A1B", new[] { 30 * 0 + 28, 30 * 1 + 28, 30 * 1 + 29 })]
    // One punctuation mark is shifted (29); two in a row latch ml pl (28 25), then al (29).
    [InlineData("A!B", new[] { 30 * 0 + 29, 30 * 10 + 1 })]
    [InlineData("A!!B", new[] { 30 * 0 + 28, 30 * 25 + 10, 30 * 10 + 29, 30 * 1 + 29 })]
    // Byte shift: the pending half is padded with 29, and Lower resumes after it.
    [InlineData("a\u00e9b", new[] { 30 * 27 + 0, 913, 0xE9, 30 * 1 + 29 })]
    [InlineData("\u00e9A", new[] { 913, 0xE9, 30 * 0 + 29 })]
    // In Punctuation the pad 29 is the latch to Alpha, so Alpha resumes.
    [InlineData("A!!\u00e9B", new[] { 30 * 0 + 28, 30 * 25 + 10, 30 * 10 + 29, 913, 0xE9, 30 * 1 + 29 })]
    public void Text_compaction_latches_and_shifts(string text, int[] codewords)
    {
        // Each expected codeword is two sub-mode values packed as 30 × first + second. No 900 text
        // latch appears, so the encoder's output starts in Alpha.
        Assert.Equal(codewords, new Pdf417TextEncoder().Encode(text));
    }

    [Fact]
    public void Text_compaction_rejects_characters_above_255()
    {
        // Text compaction reaches byte values only through the byte shift, so a character above
        // 255 cannot be written and is rejected.
        Assert.Throws<ArgumentException>(() => new Pdf417TextEncoder().Encode("A\u0100"));
    }

    [Fact]
    public void Numeric_compaction_groups_44_digits_with_a_leading_1()
    {
        // The standard's example: 000213298174000 is 1 624 434 632 282 200.
        Assert.Equal(new[] { 902, 1, 624, 434, 632, 282, 200 }, new Pdf417TextCompactor().Compact("000213298174000"));
        // 44 digits fill one group. The extra 7 becomes a second group, "17" with its leading 1,
        // which is the single codeword 17. Rebuilding the first group from base 900 must give "1"
        // followed by the 44 digits.
        string first = string.Concat(Enumerable.Range(0, 44).Select(i => (char)('0' + i % 10)));
        int[] codewords = new Pdf417TextCompactor().Compact(first + "7");
        BigInteger value = codewords.Skip(1).Take(codewords.Length - 2).Aggregate(BigInteger.Zero, (v, c) => v * 900 + c);
        Assert.Equal(BigInteger.Parse("1" + first), value);
        Assert.Equal(new[] { 902, 17 }, new[] { codewords[0], codewords[codewords.Length - 1] });
    }

    [Fact]
    public void Byte_compaction_packs_six_bytes_into_five_codewords()
    {
        // 3 * 256 + 132 = 900.
        byte[] six = { 0, 0, 0, 0, 3, 132 };
        // A multiple of six bytes uses the 924 latch. With a seventh byte the latch is 901, and
        // the leftover byte is written unchanged after the packed group.
        Assert.Equal(new[] { 924, 0, 0, 0, 1, 0 }, new Pdf417ByteEncoder().Encode(six));
        Assert.Equal(new[] { 901, 0, 0, 0, 1, 0, 200 }, new Pdf417ByteEncoder().Encode(six.Concat(new byte[] { 200 }).ToArray()));
    }
}
