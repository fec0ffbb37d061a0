using System.Drawing;
using Solrimex.Barcodes;
using Xunit;
using ZXing;

public class LinearBarcodeTests
{
    [Fact]
    public void Code128B_reads_back()
    {
        Barcode barcode = TestSupport.NewBarcode(BarcodeStyle.Code128B);
        using (Bitmap bitmap = TestSupport.Draw(400, 100, g => barcode.Render("Hello-128", g, new Rectangle(10, 10, 380, 80))))
        {
            Assert.Equal("Hello-128", TestSupport.Read(bitmap, BarcodeFormat.CODE_128));
        }
    }
}
