using System.Drawing;
using System.Text;
using Solrimex.Barcodes;
using Xunit;
using ZXing;
using ZXing.Common;

public class LinearEncoderTests
{
    /// <summary>
    /// Check digits: MSI "1234567" sums 26 (Luhn from the right), so 4; ITF "1234568" weighs
    /// 3,1,3... from the right to 63, so 7; ITF "12345" is read with its padding 0.
    /// </summary>
    [Theory]
    [InlineData(BarcodeStyle.Codabar, "40156", BarcodeFormat.CODABAR, "A40156A", "A40156A")]
    [InlineData(BarcodeStyle.Codabar, "B40-1.5$6D", BarcodeFormat.CODABAR, "B40-1.5$6D", "B40-1.5$6D")]
    [InlineData(BarcodeStyle.MsiPlessey, "1234567", BarcodeFormat.MSI, "12345674", "12345674")]
    [InlineData(BarcodeStyle.Interleaved2of5, "12345", BarcodeFormat.ITF, "12345", "012345")]
    [InlineData(BarcodeStyle.Interleaved2of5Chk, "1234568", BarcodeFormat.ITF, "12345687", "12345687")]
    public void Reads_back(BarcodeStyle style, string text, BarcodeFormat format, string encoded, string read)
    {
        Barcode barcode = TestSupport.NewBarcode(style);
        using (Bitmap bitmap = TestSupport.Draw(600, 100, g => barcode.Render(text, g, new Rectangle(40, 10, 520, 80))))
        {
            Assert.Equal(encoded, barcode.EncodedText);
            BarcodeReader reader = new BarcodeReader();
            reader.Options = new DecodingOptions { TryHarder = true, PossibleFormats = new[] { format }, ReturnCodabarStartEnd = true };
            Result result = reader.Decode(bitmap);
            Assert.Equal(read, result == null ? null : result.Text);
        }
    }

    /// <summary>
    /// Tall and short bars, read left to right: a tall framing bar, five per digit (check digit
    /// included), a tall framing bar. "12345" sums 15, check 5; "123456789" sums 45, check 5.
    /// </summary>
    [Theory]
    [InlineData("12345", "123455", "1" + "00011" + "00101" + "00110" + "01001" + "01010" + "01010" + "1")]
    [InlineData("123456789", "1234567895", "1" + "00011" + "00101" + "00110" + "01001" + "01010" + "01100" + "10001" + "10010" + "10100" + "01010" + "1")]
    public void Postnet_draws_tall_and_short_bars(string text, string encoded, string bars)
    {
        Barcode barcode = TestSupport.NewBarcode(BarcodeStyle.Postnet);
        using (Bitmap bitmap = TestSupport.Draw(300, 60, g => barcode.Render(text, g, new Rectangle(10, 10, 280, 40))))
        {
            Assert.Equal(encoded, barcode.EncodedText);
            StringBuilder read = new StringBuilder();
            bool inBar = false;
            for (int x = 0; x < bitmap.Width; x++)
            {
                bool dark = bitmap.GetPixel(x, 45).R < 128;
                if (dark && !inBar)
                {
                    read.Append(bitmap.GetPixel(x, 15).R < 128 ? '1' : '0');
                }
                inBar = dark;
            }
            Assert.Equal(bars, read.ToString());
        }
    }
}
