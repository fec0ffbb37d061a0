using System.Text;
using Solrimex.Barcodes;

/// <summary>
/// MSI Plessey encoder. Each digit is four bits, most significant first; a bit is a bar and a
/// space, "110" for 1 and "100" for 0. A modulo 10 check digit follows the data, between the start
/// "110" and the stop "1001".
/// </summary>
internal class MsiPlesseyEncoder : BinaryBarRenderer
{
  /// <summary>
  /// The MSI modulo 10 rule: from the rightmost digit, every other digit is doubled and a product
  /// above 9 counts its two digits; the check digit brings the sum to a multiple of 10. Example:
  /// "1234567" sums 5 + 6 + 1 + 4 + 6 + 2 + 2 = 26 from the right, so the check digit is 4.
  /// </summary>
  private int CalculateCheckDigit(
  string digits)
  {
    int sum = 0;
    bool doubled = true;
    for (int index = digits.Length - 1; index >= 0; index--)
    {
      int value = digits[index] - '0';
      if (doubled)
      {
        value *= 2;
        if (value > 9)
        {
          value -= 9;
        }
      }
      sum += value;
      doubled = !doubled;
    }
    return (10 - sum % 10) % 10;
  }

  /// <summary>
  /// Returns the module string. displayText is the digits with the check digit appended.
  /// </summary>
  private string BuildPattern(
  string text,
  out string displayText)
  {
    foreach (char character in text)
    {
      if (character < '0' || character > '9')
      {
        throw new System.ArgumentException("Invalid character(s). MSI Plessey symbology accepts only digits 0-9.");
      }
    }
    displayText = text + this.CalculateCheckDigit(text);
    StringBuilder bars = new StringBuilder(displayText.Length * 12 + 7);
    bars.Append("110");
    foreach (char character in displayText)
    {
      int value = character - '0';
      for (int bit = 8; bit > 0; bit /= 2)
      {
        bars.Append((value & bit) != 0 ? "110" : "100");
      }
    }
    bars.Append("1001");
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
}
