/*
 * Holds the drawing state that every renderer shares as public fields, plus the geometry helpers
 * that read it. Subclasses choose each bar's brush through GetBrush, and Code128Barcode reverses
 * its bar string when IsNegativeOrientation is true. ApplyTransform, GetOrientedBounds and
 * RotateRectangle all read Bounds and Orientation, so those fields must be set before any of these
 * helpers is called. DrawText also needs Graphics, Font and both brushes.
 */
using System.Text;
using System.Drawing;
using Solrimex.Barcodes;

internal abstract partial class BarcodeRenderer
{
  public Rectangle Bounds;

  public BarcodeAlignment Alignment;

  public BarcodeOrientation Orientation;

  public Graphics Graphics;

  public Brush ForeBrush;

  public Brush BackBrush;

  public Font Font;

  public bool ShowText;

  public float ScaleFactor;

  public int MarginWidth;

  /// <summary>
  /// Called with a bar's character and its position in the bar string. AlternatingBarRenderer
  /// decides by the position and BinaryBarRenderer by the character.
  /// </summary>
  public abstract Brush GetBrush(char bar, int index);

  /// <summary>
  /// Copies the characters from last to first, so an empty builder gives an empty string. The
  /// string overload below uses the same loop.
  /// </summary>
  public string Reverse(StringBuilder source)
  {
    StringBuilder result = new StringBuilder(source.Length);
    int index = source.Length - 1;
    while (index >= 0)
    {
      result.Append(source[index]);
      index--;
    }
    return result.ToString();
  }

  public string Reverse(string source)
  {
    StringBuilder result = new StringBuilder(source.Length);
    int index = source.Length - 1;
    while (index >= 0)
    {
      result.Append(source[index]);
      index--;
    }
    return result.ToString();
  }

  /// <summary>
  /// Left and Up are the two orientations whose bar order is flipped. Code128Barcode reverses its
  /// finished pattern when this returns true.
  /// </summary>
  public bool IsNegativeOrientation()
  {
    return this.Orientation == BarcodeOrientation.Left || this.Orientation == BarcodeOrientation.Up;
  }

  /// <summary>
  /// The enum's default value counts as left-oriented along with Left, so an unset Orientation
  /// keeps width along X.
  /// </summary>
  public bool IsLeftOriented()
  {
    return this.Orientation == default(BarcodeOrientation) || this.Orientation == BarcodeOrientation.Left;
  }

  /// <summary>
  /// For any non-left orientation, width and height swap so that layout can be computed as if the
  /// barcode ran horizontally. For example, Bounds of 200×80 become 80×200.
  /// </summary>
  public Rectangle GetOrientedBounds()
  {
    Rectangle result;
    if (this.IsLeftOriented())
    {
      result = new Rectangle(0, 0, this.Bounds.Width, this.Bounds.Height);
    }
    else
    {
      result = new Rectangle(0, 0, this.Bounds.Height, this.Bounds.Width);
    }
    return result;
  }

  public void ApplyTransform(
  Graphics graphics)
  {
    // Resetting first keeps repeated calls from compounding earlier rotations. An orientation with
    // no case here keeps the identity transform.
    graphics.ResetTransform();
    switch (this.Orientation)
    {
      case BarcodeOrientation.Down:
        // The origin moves to the top-right corner before a 90° clockwise turn, so drawing along X
        // runs down the bounds.
        graphics.TranslateTransform(this.Bounds.X + this.Bounds.Width, this.Bounds.Y);
        graphics.RotateTransform(90f);
        break;
      case BarcodeOrientation.Left:
        graphics.TranslateTransform(this.Bounds.X + this.Bounds.Width, this.Bounds.Y + this.Bounds.Height);
        graphics.RotateTransform(180f);
        break;
      case BarcodeOrientation.Up:
        graphics.TranslateTransform(this.Bounds.X, this.Bounds.Y + this.Bounds.Height);
        graphics.RotateTransform(270f);
        break;
      case BarcodeOrientation.Right:
        graphics.TranslateTransform(this.Bounds.X, this.Bounds.Y);
        break;
    }
  }

  /// <summary>
  /// Far moves the area to its right edge and Center splits the slack in half; other alignments
  /// keep X. For example, X=10, Width=200 and width=150 under Center give X = 10 + 25 = 35. If
  /// width exceeds the area, the slack is negative and X moves left.
  /// </summary>
  public void AlignWidth(
  ref Rectangle area,
  int width)
  {
    switch (this.Alignment)
    {
      case BarcodeAlignment.Far:
        area.X = area.X + (area.Width - width);
        break;
      case BarcodeAlignment.Center:
        area.X = area.X + (area.Width - width) / 2;
        break;
    }
    area.Width = width;
  }

  /// <summary>
  /// Maps a rectangle laid out in oriented coordinates, as from GetOrientedBounds, back into
  /// Bounds. Orientations without a case return the area unchanged.
  /// </summary>
  public Rectangle RotateRectangle(
  Rectangle area)
  {
    Rectangle result = area;
    switch (this.Orientation)
    {
      case BarcodeOrientation.Down:
        result.X = this.Bounds.X;
        result.Y = this.Bounds.Y + area.X;
        result.Width = area.Height;
        result.Height = area.Width;
        break;
      case BarcodeOrientation.Up:
        result.X = this.Bounds.X;
        // Up measures from the bottom. With Bounds.Y=0, Height=100, area.X=10 and Width=30, Y =
        // 100 − 30 − 10 = 60.
        result.Y = this.Bounds.Y + (this.Bounds.Height - area.Width - area.X);
        result.Width = area.Height;
        result.Height = area.Width;
        break;
      case BarcodeOrientation.Left:
        // Left mirrors X inside Bounds and pins Y to the top of Bounds, without swapping width and
        // height.
        result.X = this.Bounds.X + (this.Bounds.Width - area.Width - area.X);
        result.Y = this.Bounds.Y;
        break;
      case BarcodeOrientation.Right:
        result.X = area.X + this.Bounds.X;
        result.Y = area.Y + this.Bounds.Y;
        break;
    }
    return result;
  }

  public void EnlargeSize(
  ref SizeF size)
  {
    // Adds 10% in each direction so the background box has some padding around the measured text.
    size.Width = size.Width * 1.1f;
    size.Height = size.Height * 1.1f;
  }

  public virtual void DrawText(
  string text,
  Rectangle area)
  {
    // Without a font, no text is drawn at all.
    if (this.Font != null)
    {
      SizeF size = this.Graphics.MeasureString(text, this.Font);
      this.EnlargeSize(ref size);
      Rectangle textArea = new Rectangle();
      textArea.X = area.X + (int)((area.Width - size.Width) / 2f);
      // The box is centred horizontally and sits on the bottom edge of the area.
      textArea.Y = area.Y + area.Height - (int)size.Height;
      textArea.Width = (int)size.Width;
      textArea.Height = (int)size.Height;
      // The background is filled first so that the caption covers any bars beneath it.
      this.Graphics.FillRectangle(this.BackBrush, textArea);
      StringFormat format = new StringFormat();
      format.Alignment = StringAlignment.Center;
      format.LineAlignment = StringAlignment.Center;
      this.Graphics.DrawString(text, this.Font, this.ForeBrush, textArea, format);
      format.Dispose();
    }
  }
}
