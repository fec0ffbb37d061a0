/*
 * Draws three symbols onto one white 600 × 280 bitmap and saves it as a PNG: a captioned Code128B
 * barcode across the top, then a Data Matrix and a PDF417 side by side below it. The path comes
 * from the first argument, or example.png if there is none. The exit code is 0 on success and 1
 * when a LicenseException is thrown.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using Solrimex.Barcodes;

/// <summary>
/// Draws one symbol of each public class into a PNG file.
/// </summary>
internal static class Program
{
    private static int Main(string[] args)
    {
        string path = args.Length > 0 ? args[0] : "example.png";
        try
        {
            using (Barcode barcode = new Barcode(BarcodeStyle.Code128B))
            using (DataMatrix matrix = new DataMatrix())
            using (Pdf417 pdf = new Pdf417())
            using (Bitmap bitmap = new Bitmap(600, 280))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                barcode.DisplayCaption = true;
                barcode.Render("Solrimex 128", g, new Rectangle(10, 10, 580, 90));
                matrix.Render("Data Matrix example", g, new Rectangle(10, 110, 160, 160));
                pdf.Render("PDF417 example", g, new Rectangle(180, 110, 410, 160));
                // All three Render calls must finish before this line, because the file is written
                // once from the shared bitmap.
                bitmap.Save(path, ImageFormat.Png);
            }
            Console.WriteLine("Wrote " + path);
            return 0;
        }
        catch (LicenseException e)
        {
            Console.WriteLine("Licence refused: " + e.Message);
            return 1;
        }
    }
}
