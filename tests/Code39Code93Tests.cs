using System.Drawing;
using Solrimex.Barcodes;
using Xunit;
using ZXing;

public class Code39Code93Tests
{
    /// <summary>
    /// Each style drawn by Barcode.Render reads back as the encoded text. Code 39 check characters:
    /// "CODE 39" sums 113, 113 % 43 = 27 'R'; "ab" is "+A+B", 41 + 10 + 41 + 11 = 103 % 43 = 17 'H'.
    /// ZXing rejects a Code 93 symbol whose C or K is wrong.
    /// </summary>
    [Theory]
    [InlineData(BarcodeStyle.Code39, "CODE-39 $/+%.", "CODE-39 $/+%.")]
    [InlineData(BarcodeStyle.Code39Chk, "CODE 39", "CODE 39R")]
    [InlineData(BarcodeStyle.Code39Ext, "Ab*!~", "Ab*!~")]
    [InlineData(BarcodeStyle.Code39ExtChk, "ab", "abH")]
    [InlineData(BarcodeStyle.Code93, "CODE 93-$/+%. 0123456789", "CODE 93-$/+%. 0123456789")]
    [InlineData(BarcodeStyle.Code93Ext, "Code93 *!~", "Code93 *!~")]
    public void Reads_back(BarcodeStyle style, string text, string expected)
    {
        Barcode barcode = TestSupport.NewBarcode(style);
        bool code39 = style != BarcodeStyle.Code93 && style != BarcodeStyle.Code93Ext;
        bool extended = style == BarcodeStyle.Code39Ext || style == BarcodeStyle.Code39ExtChk;
        using (Bitmap bitmap = TestSupport.Draw(900, 100, g => barcode.Render(text, g, new Rectangle(40, 10, 820, 80))))
        {
            Assert.Equal(expected, barcode.EncodedText);
            Assert.Equal(expected, TestSupport.Read(bitmap, code39 ? BarcodeFormat.CODE_39 : BarcodeFormat.CODE_93, extended));
        }
    }
}
