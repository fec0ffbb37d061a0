using System.Text;
using Solrimex.Barcodes;

/// <summary>
/// Interleaved 2 of 5 encoder for Interleaved2of5 and Interleaved2of5Chk. Digits go in pairs: the
/// first digit of a pair is drawn in the five bars and the second in the five spaces between them.
/// </summary>
internal class Interleaved2of5Encoder : AlternatingBarRenderer
{
  /// <summary>
  /// Five widths per digit, two of them wide, with weights 1, 2, 4, 7 and 0 (0 is 4 + 7).
  /// </summary>
  private static readonly string[] Patterns = new string[]
  {
    "nnwwn", "wnnnw", "nwnnw", "wwnnn", "nnwnw",
    "wnwnn", "nwwnn", "nnnww", "wnnwn", "nwnwn"
  };

  /// <summary>
  /// Weight 3 on the rightmost digit, then 1 and 3 in turn; the check digit brings the sum to a
  /// multiple of 10. Example: "1234568" sums 24 + 6 + 15 + 4 + 9 + 2 + 3 = 63, check digit 7.
  /// </summary>
  private int CalculateCheckDigit(
  string digits)
  {
    int sum = 0;
    int weight = 3;
    for (int index = digits.Length - 1; index >= 0; index--)
    {
      sum += (digits[index] - '0') * weight;
      weight = 4 - weight;
    }
    return (10 - sum % 10) % 10;
  }

  /// <summary>
  /// Returns the element string. displayText is the digits, with the check digit for
  /// Interleaved2of5Chk, but without the leading 0 that pads an odd count.
  /// </summary>
  private string BuildPattern(
  string text,
  BarcodeStyle style,
  out string displayText)
  {
    foreach (char character in text)
    {
      if (character < '0' || character > '9')
      {
        throw new System.ArgumentException("Invalid character(s). Interleaved 2 of 5 symbology accepts only digits 0-9.");
      }
    }
    displayText = text;
    if (style == BarcodeStyle.Interleaved2of5Chk)
    {
      displayText = text + this.CalculateCheckDigit(text);
    }
    string digits = displayText;
    if (digits.Length % 2 != 0)
    {
      digits = "0" + digits;
    }
    StringBuilder bars = new StringBuilder(digits.Length * 5 + 7);
    bars.Append("nnnn");
    for (int index = 0; index < digits.Length; index += 2)
    {
      string barWidths = Patterns[digits[index] - '0'];
      string spaceWidths = Patterns[digits[index + 1] - '0'];
      for (int element = 0; element < 5; element++)
      {
        bars.Append(barWidths[element]);
        bars.Append(spaceWidths[element]);
      }
    }
    bars.Append("wnn");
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
    this.BuildPattern(text, style, out displayText);
  }

  /// <summary>
  /// Builds, then draws with the input as caption. Returns the digits with the check digit where
  /// the style has one.
  /// </summary>
  public override string Encode(
  BarcodeStyle style,
  string text)
  {
    string displayText;
    string bars = this.BuildPattern(text, style, out displayText);
    this.ScaleFactor = 1f;
    this.DrawBarcode(text, text, bars);
    return displayText;
  }
}
