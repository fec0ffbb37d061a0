/*
 * Checks linear barcodes by rendering them into fixed rectangles and decoding them with ZXing. It
 * checks the check digits that are added, the UPC-E compression, rejected input, every orientation
 * and alignment, shrinking when bars are too wide, and the caption. EncodedText is compared after
 * Render because it holds what the last Render actually encoded, check digit included.
 */
using System;
using System.Drawing;
using Solrimex.Barcodes;
using Xunit;
using ZXing;

public class LinearBarcodeTests
{
    /// <summary>
    /// A 360 × 80 rectangle inside a 400 × 120 bitmap, leaving a 20-pixel quiet zone on each side.
    /// </summary>
    private static readonly Rectangle Area = new Rectangle(20, 20, 360, 80);

    private static string RenderAndRead(Barcode barcode, string text, BarcodeFormat format)
    {
        using (Bitmap bitmap = TestSupport.Draw(400, 120, g => barcode.Render(text, g, Area)))
        {
            return TestSupport.Read(bitmap, format);
        }
    }

    [Theory]
    [InlineData(BarcodeStyle.Code128A, "CODE-128 A")]
    [InlineData(BarcodeStyle.Code128B, "Code 128 b!")]
    [InlineData(BarcodeStyle.Code128C, "12345678")]
    public void Code128_reads_back(BarcodeStyle style, string text)
    {
        Barcode barcode = TestSupport.NewBarcode(style);
        Assert.Equal(text, RenderAndRead(barcode, text, BarcodeFormat.CODE_128));
        Assert.Equal(text, barcode.EncodedText);
    }

    [Theory]
    [InlineData(BarcodeStyle.UpcA, "03600029145", "036000291452", BarcodeFormat.UPC_A)]
    [InlineData(BarcodeStyle.UpcE, "123450", "01234505", BarcodeFormat.UPC_E)]
    [InlineData(BarcodeStyle.UpcE, "01200000345", "01234505", BarcodeFormat.UPC_E)]
    [InlineData(BarcodeStyle.Ean13, "400638133393", "4006381333931", BarcodeFormat.EAN_13)]
    [InlineData(BarcodeStyle.Ean8, "9638507", "96385074", BarcodeFormat.EAN_8)]
    public void UpcEan_reads_back_with_check_digit(BarcodeStyle style, string digits, string encoded, BarcodeFormat format)
    {
        Barcode barcode = TestSupport.NewBarcode(style);
        Assert.Equal(encoded, RenderAndRead(barcode, digits, format));
        Assert.Equal(encoded, barcode.EncodedText);
    }

    [Theory]
    [InlineData("01200000345", "123450", "01234505")]
    [InlineData("01230000045", "123453", "01234531")]
    [InlineData("01234000007", "123474", "01234747")]
    [InlineData("01234500007", "123457", "01234572")]
    public void UpcE_compresses_each_rule_as_its_six_digit_form(string upcA, string upcE, string encoded)
    {
        // Two instances keep the EncodedText of the 11-digit input apart from that of the
        // six-digit input.
        Barcode fromUpcA = TestSupport.NewBarcode(BarcodeStyle.UpcE);
        Barcode fromUpcE = TestSupport.NewBarcode(BarcodeStyle.UpcE);
        // Each row exercises a different rule. For 012 00 00345 the manufacturer 12000 and product
        // 345 become 12345 followed by 0. For 01230000045 the manufacturer 12300 becomes 123, then
        // 45, then 3. A last digit of 4 keeps four manufacturer digits, and a digit from 5 to 9
        // keeps five. The final digit is the check digit of the expanded UPC-A.
        Assert.Equal(encoded, RenderAndRead(fromUpcA, upcA, BarcodeFormat.UPC_E));
        Assert.Equal(encoded, RenderAndRead(fromUpcE, upcE, BarcodeFormat.UPC_E));
        Assert.Equal(encoded, fromUpcA.EncodedText);
    }

    [Fact]
    public void Code128C_pads_odd_length_in_front()
    {
        Barcode barcode = TestSupport.NewBarcode(BarcodeStyle.Code128C);
        // The reader sees a leading 0, which makes the digit count even for pairs, while
        // EncodedText keeps the five digits given.
        Assert.Equal("012345", RenderAndRead(barcode, "12345", BarcodeFormat.CODE_128));
        Assert.Equal("12345", barcode.EncodedText);
    }

    [Theory]
    [InlineData(BarcodeStyle.Code128A, "lower")]
    [InlineData(BarcodeStyle.Code128C, "12a4")]
    [InlineData(BarcodeStyle.Code128C, "12 4")]
    [InlineData(BarcodeStyle.Ean13, "40063813339A")]
    [InlineData(BarcodeStyle.UpcA, "0360002914")]
    [InlineData(BarcodeStyle.UpcE, "01234500012")]
    [InlineData(BarcodeStyle.Code39, "A*B")]
    [InlineData(BarcodeStyle.Code39Ext, "\u00e9")]
    [InlineData(BarcodeStyle.Code93, "abc")]
    [InlineData(BarcodeStyle.Codabar, "12a")]
    [InlineData(BarcodeStyle.Codabar, "A12")]
    [InlineData(BarcodeStyle.MsiPlessey, "12a")]
    [InlineData(BarcodeStyle.Interleaved2of5, "12a")]
    [InlineData(BarcodeStyle.Postnet, "1234")]
    [InlineData(BarcodeStyle.Postnet, "1234a")]
    public void Bad_input_throws_from_Render(BarcodeStyle style, string text)
    {
        // Each row is either a character outside that style's set or a length or form the style
        // refuses, such as an 11-digit UPC-A with no UPC-E form. All of them must throw
        // ArgumentException during Render, before anything is drawn.
        Barcode barcode = TestSupport.NewBarcode(style);
        using (Bitmap bitmap = new Bitmap(10, 10))
        using (Graphics g = Graphics.FromImage(bitmap))
        {
            Assert.Throws<ArgumentException>(() => barcode.Render(text, g, Area));
        }
    }

    [Fact]
    public void Validate_needs_no_graphics()
    {
        Barcode barcode = TestSupport.NewBarcode(BarcodeStyle.Ean8);
        // With false, bad input gives a result of false; with true, the same kind of fault throws
        // instead.
        Assert.True(barcode.Validate("9638507", false));
        Assert.False(barcode.Validate("963850", false));
        Assert.Throws<ArgumentException>(() => barcode.Validate("96385O7", true));
    }

    [Fact]
    public void Every_orientation_and_alignment_reads_back_inside_the_rectangle()
    {
        Rectangle rect = new Rectangle(30, 30, 300, 300);
        foreach (BarcodeOrientation orientation in Enum.GetValues(typeof(BarcodeOrientation)))
        {
            foreach (BarcodeAlignment alignment in Enum.GetValues(typeof(BarcodeAlignment)))
            {
                Barcode barcode = TestSupport.NewBarcode(BarcodeStyle.Code128B);
                barcode.Orientation = orientation;
                barcode.Alignment = alignment;
                using (Bitmap bitmap = TestSupport.Draw(360, 360, g => barcode.Render("Turn", g, rect)))
                {
                    string where = orientation + "/" + alignment;
                    Assert.True("Turn" == TestSupport.Read(bitmap, BarcodeFormat.CODE_128), where);
                    Assert.True(rect.Contains(barcode.Bounds), where);
                    // Every pixel outside Bounds must stay light, so Bounds must enclose all drawn
                    // ink in each orientation and alignment, not just lie inside rect.
                    for (int y = 0; y < bitmap.Height; y++)
                    {
                        for (int x = 0; x < bitmap.Width; x++)
                        {
                            if (!barcode.Bounds.Contains(x, y))
                            {
                                Assert.True(bitmap.GetPixel(x, y).R > 128, where + " bar outside Bounds at " + x + "," + y);
                            }
                        }
                    }
                    // Normal means the pattern fitted at its set module width without scaling.
                    Assert.Equal(BarcodeLayoutMode.Normal, barcode.LayoutMode);
                }
            }
        }
    }

    [Fact]
    public void Pattern_wider_than_the_rectangle_is_shrunk_to_fit()
    {
        Barcode barcode = TestSupport.NewBarcode(BarcodeStyle.Code128B);
        barcode.ModuleWidth = 4;
        Rectangle rect = new Rectangle(40, 20, 250, 80);
        using (Bitmap bitmap = TestSupport.Draw(330, 120, g => barcode.Render("SHRINK", g, rect)))
        {
            Assert.Equal("SHRINK", TestSupport.Read(bitmap, BarcodeFormat.CODE_128));
        }
        // At 4 pixels per module the pattern is wider than 250, so Render scales it down, and
        // LayoutMode reports Scaled.
        Assert.Equal(BarcodeLayoutMode.Scaled, barcode.LayoutMode);
        Assert.True(rect.Contains(barcode.Bounds));
    }

    [Fact]
    public void Caption_is_drawn_under_the_bars()
    {
        Barcode barcode = TestSupport.NewBarcode(BarcodeStyle.Code128B);
        barcode.Alignment = BarcodeAlignment.Center;
        barcode.CaptionFont = new Font(FontFamily.GenericSansSerif, 10f);
        foreach (bool caption in new[] { false, true })
        {
            barcode.DisplayCaption = caption;
            using (Bitmap bitmap = TestSupport.Draw(400, 120, g => barcode.Render("CAPTION", g, Area)))
            {
                Assert.Equal("CAPTION", TestSupport.Read(bitmap, BarcodeFormat.CODE_128));
                Rectangle bounds = barcode.Bounds;
                int differing = 0;
                // Without a caption, the bars run the full height, so a row near the top matches a
                // row near the bottom at every x. With a caption, its text lies in the lower rows
                // and makes at least one pixel differ.
                for (int x = bounds.Left; x < bounds.Right; x++)
                {
                    if (bitmap.GetPixel(x, bounds.Top + 2) != bitmap.GetPixel(x, bounds.Bottom - 4))
                    {
                        differing++;
                    }
                }
                Assert.Equal(caption, differing > 0);
            }
        }
    }
}
