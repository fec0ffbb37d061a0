using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using Solrimex.Barcodes;

/// <summary>
/// Postnet encoder for 5, 9 or 11 digits. Each digit is five bars, two of them tall; a check digit
/// follows, and a tall framing bar stands at each end. In the pattern string '1' is a tall bar and
/// '0' a short one.
/// </summary>
internal class PostnetEncoder : BinaryBarRenderer
{
  /// <summary>
  /// Tall bars per digit, with weights 7, 4, 2, 1 and 0 (0 is 7 + 4).
  /// </summary>
  private static readonly string[] Patterns = new string[]
  {
    "11000", "00011", "00101", "00110", "01001",
    "01010", "01100", "10001", "10010", "10100"
  };

  /// <summary>
  /// Returns the bar string. displayText is the digits with the check digit that brings their sum
  /// to a multiple of 10: "12345" sums 15, so it becomes "123455".
  /// </summary>
  private string BuildPattern(
  string text,
  out string displayText)
  {
    if (text.Length != 5 && text.Length != 9 && text.Length != 11)
    {
      throw new System.ArgumentException("Postnet code must be 5, 9 or 11 digits long");
    }
    int sum = 0;
    foreach (char character in text)
    {
      if (character < '0' || character > '9')
      {
        throw new System.ArgumentException("Invalid character(s). Postnet symbology accepts only digits 0-9.");
      }
      sum += character - '0';
    }
    displayText = text + (10 - sum % 10) % 10;
    StringBuilder bars = new StringBuilder(displayText.Length * 5 + 2);
    bars.Append('1');
    foreach (char character in displayText)
    {
      bars.Append(Patterns[character - '0']);
    }
    bars.Append('1');
    if (!this.IsNegativeOrientation())
    {
      return bars.ToString();
    }
    return this.Reverse(bars);
  }

  /// <summary>
  /// Runs the full build only for its exceptions.
  /// </summary>
  public override void Validate(
  BarcodeStyle style,
  string text)
  {
    string displayText;
    this.BuildPattern(text, out displayText);
  }

  /// <summary>
  /// Builds, then draws with the input as caption. Returns the digits with the check digit.
  /// </summary>
  public override string Encode(
  BarcodeStyle style,
  string text)
  {
    string displayText;
    string bars = this.BuildPattern(text, out displayText);
    this.ScaleFactor = 1f;
    this.DrawBarcode(text, text, bars);
    return displayText;
  }

  /// <summary>
  /// Draws as BarcodeRenderer.DrawBarcode does, but every bar is one module wide with a one-module
  /// space after it, and a short bar is the lower half of a tall one.
  /// </summary>
  public override void DrawBarcode(
  string caption,
  string text,
  string bars)
  {
    GraphicsState state = this.Graphics.Save();
    this.ApplyTransform(this.Graphics);
    Rectangle area = this.GetOrientedBounds();
    float width = 2 * this.MarginWidth + (2 * bars.Length - 1) * this.ModuleWidth;
    if (width > area.Width)
    {
      this.ScaleFactor = area.Width / width;
    }
    this.Graphics.FillRectangle(this.BackBrush, area);
    this.AlignWidth(ref area, (int)(width * this.ScaleFactor));
    float x = area.X + this.MarginWidth * this.ScaleFactor;
    float barWidth = this.ModuleWidth * this.ScaleFactor;
    float shortHeight = area.Height / 2f;
    foreach (char bar in bars)
    {
      if (bar == '1')
      {
        this.Graphics.FillRectangle(this.ForeBrush, x, (float)area.Y, barWidth, (float)area.Height);
      }
      else
      {
        this.Graphics.FillRectangle(this.ForeBrush, x, area.Y + area.Height - shortHeight, barWidth, shortHeight);
      }
      x += 2 * barWidth;
    }
    if (this.ShowText)
    {
      this.DrawText(caption, area);
    }
    this.DrawnBounds = this.RotateRectangle(area);
    this.Graphics.Restore(state);
  }
}
