using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.Serialization;
using Solrimex.Barcodes;
using ZXing;
using ZXing.Common;

/// <summary>
/// Instances begin behind the licence check, as the constructors would leave them, and drawn
/// symbols are read back with ZXing.Net.
/// </summary>
internal static class TestSupport
{
    public static T Uninitialized<T>()
    {
        return (T)FormatterServices.GetUninitializedObject(typeof(T));
    }

    public static Barcode NewBarcode(BarcodeStyle style)
    {
        Barcode barcode = Uninitialized<Barcode>();
        barcode.Style = style;
        barcode.ForeColor = Color.Black;
        barcode.BackColor = Color.White;
        barcode.ModuleWidth = 2;
        barcode.ModuleRatio = 3f;
        return barcode;
    }

    public static DataMatrix NewDataMatrix()
    {
        DataMatrix matrix = Uninitialized<DataMatrix>();
        matrix.ForeColor = Color.Black;
        matrix.BackColor = Color.White;
        return matrix;
    }

    /// <summary>
    /// Pdf417 has no public colour setters: this sets its two private colour fields as its
    /// constructor does.
    /// </summary>
    public static Pdf417 NewPdf417()
    {
        Pdf417 pdf = Uninitialized<Pdf417>();
        typeof(Pdf417).GetField("ForeColor", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(pdf, Color.Black);
        typeof(Pdf417).GetField("BackColor", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(pdf, Color.White);
        return pdf;
    }

    /// <summary>
    /// A white bitmap of the given size with render applied to it.
    /// </summary>
    public static Bitmap Draw(int width, int height, Action<Graphics> render)
    {
        Bitmap bitmap = new Bitmap(width, height);
        using (Graphics g = Graphics.FromImage(bitmap))
        {
            g.Clear(Color.White);
            render(g);
        }
        return bitmap;
    }

    /// <summary>
    /// The text ZXing.Net reads from the bitmap in the given format, or null.
    /// </summary>
    public static string Read(Bitmap bitmap, BarcodeFormat format, bool code39Extended = false)
    {
        BarcodeReader reader = new BarcodeReader();
        reader.AutoRotate = true;
        reader.Options = new DecodingOptions
        {
            TryHarder = true,
            PossibleFormats = new[] { format },
            UseCode39ExtendedMode = code39Extended,
            UseCode39RelaxedExtendedMode = code39Extended
        };
        Result result = reader.Decode(bitmap);
        return result == null ? null : result.Text;
    }

    /// <summary>
    /// The smallest rectangle holding every dark pixel.
    /// </summary>
    public static Rectangle InkBounds(Bitmap bitmap)
    {
        int left = bitmap.Width, top = bitmap.Height, right = -1, bottom = -1;
        for (int y = 0; y < bitmap.Height; y++)
        {
            for (int x = 0; x < bitmap.Width; x++)
            {
                if (bitmap.GetPixel(x, y).R < 128)
                {
                    left = Math.Min(left, x);
                    top = Math.Min(top, y);
                    right = Math.Max(right, x);
                    bottom = Math.Max(bottom, y);
                }
            }
        }
        return Rectangle.FromLTRB(left, top, right + 1, bottom + 1);
    }
}
