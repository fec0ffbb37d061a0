using System.Drawing;
using System.Drawing.Drawing2D;
using Solrimex.Barcodes;

internal abstract partial class BarcodeRenderer
{
  /// <summary>
  /// Width in pixels of a '1'/'0' module and of a narrow 'n' element.
  /// </summary>
  public int ModuleWidth;

  /// <summary>
  /// A wide 'w' element is ModuleWidth times this.
  /// </summary>
  public float ModuleRatio;

  /// <summary>
  /// The rectangle DrawBarcode actually drew, in device coordinates.
  /// </summary>
  public Rectangle DrawnBounds;

  /// <summary>
  /// Runs the full build for its exceptions only; nothing is drawn.
  /// </summary>
  public abstract void Validate(BarcodeStyle style, string text);

  /// <summary>
  /// Builds the pattern, draws it and returns the encoded text.
  /// </summary>
  public abstract string Encode(BarcodeStyle style, string text);

  /// <summary>
  /// Width of one element of the pattern string before ScaleFactor: 'w' is wide, anything else is
  /// one module.
  /// </summary>
  public float GetElementWidth(
  char bar)
  {
    if (bar == 'w')
    {
      return this.ModuleWidth * this.ModuleRatio;
    }
    return this.ModuleWidth;
  }

  /// <summary>
  /// Draws the pattern string with MarginWidth of quiet zone on each side, shrunk by ScaleFactor
  /// when it is wider than the oriented bounds, and the caption under the bars when ShowText is
  /// set.
  /// </summary>
  public virtual void DrawBarcode(
  string caption,
  string text,
  string bars)
  {
    GraphicsState state = this.Graphics.Save();
    this.ApplyTransform(this.Graphics);
    Rectangle area = this.GetOrientedBounds();
    float width = 2 * this.MarginWidth;
    foreach (char bar in bars)
    {
      width += this.GetElementWidth(bar);
    }
    if (width > area.Width)
    {
      this.ScaleFactor = area.Width / width;
    }
    this.Graphics.FillRectangle(this.BackBrush, area);
    this.AlignWidth(ref area, (int)(width * this.ScaleFactor));
    float x = area.X + this.MarginWidth * this.ScaleFactor;
    for (int index = 0; index < bars.Length; index++)
    {
      float barWidth = this.GetElementWidth(bars[index]) * this.ScaleFactor;
      this.Graphics.FillRectangle(this.GetBrush(bars[index], index), x, area.Y, barWidth, area.Height);
      x += barWidth;
    }
    if (this.ShowText)
    {
      this.DrawText(caption, area);
    }
    this.DrawnBounds = this.RotateRectangle(area);
    this.Graphics.Restore(state);
  }
}
