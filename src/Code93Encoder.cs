using System.Collections.Generic;
using System.Text;
using Solrimex.Barcodes;

/// <summary>
/// Code 93 encoder for Code93 and Code93Ext. Each character is nine modules, '1' bar and '0'
/// space; the data is followed by check characters C and K, framed by the start/stop character,
/// and closed by a one-module termination bar.
/// </summary>
internal class Code93Encoder : BinaryBarRenderer
{
  /// <summary>
  /// The shifts in the order of their values 43 to 46, after the 43 characters of
  /// Code39Encoder.Characters, as Code39Encoder.GetExtendedPair names them.
  /// </summary>
  private const string Shifts = "$%/+";

  private const string StartStopPattern = "101011110";

  /// <summary>
  /// Module patterns indexed by value 0 to 46.
  /// </summary>
  private static readonly string[] Patterns = new string[]
  {
    "100010100", "101001000", "101000100", "101000010", "100101000",
    "100100100", "100100010", "101010000", "100010010", "100001010",
    "110101000", "110100100", "110100010", "110010100", "110010010",
    "110001010", "101101000", "101100100", "101100010", "100110100",
    "100011010", "101011000", "101001100", "101000110", "100101100",
    "100010110", "110110100", "110110010", "110101100", "110100110",
    "110010110", "110011010", "101101100", "101100110", "100110110",
    "100111010", "100101110", "111010100", "111010010", "111001010",
    "101101110", "101110110", "110101110", "100100110", "111011010",
    "111010110", "100110010"
  };

  /// <summary>
  /// Sum of each value times its weight, counting 1, 2, ... up to maxWeight from the right and
  /// starting again at 1, modulo 47.
  /// </summary>
  private int CalculateCheck(
  List<int> values,
  int maxWeight)
  {
    int sum = 0;
    int weight = 1;
    for (int index = values.Count - 1; index >= 0; index--)
    {
      sum += values[index] * weight;
      weight = weight == maxWeight ? 1 : weight + 1;
    }
    return sum % 47;
  }

  /// <summary>
  /// Returns the module string from start to termination bar. The returned text is the input: the
  /// check characters may be shift characters that have no text form.
  /// </summary>
  private string BuildPattern(
  string text,
  BarcodeStyle style)
  {
    List<int> values = new List<int>(text.Length * 2 + 2);
    foreach (char character in text)
    {
      if (style == BarcodeStyle.Code93Ext)
      {
        string pair = Code39Encoder.GetExtendedPair(character);
        if (pair.Length == 2)
        {
          values.Add(43 + Shifts.IndexOf(pair[0]));
          values.Add(Code39Encoder.Characters.IndexOf(pair[1]));
          continue;
        }
      }
      int value = Code39Encoder.Characters.IndexOf(character);
      if (value < 0)
      {
        throw new System.ArgumentException("Invalid character(s) for Code 93 symbology.");
      }
      values.Add(value);
    }
    // C weighs the data, then K weighs the data and C.
    values.Add(this.CalculateCheck(values, 20));
    values.Add(this.CalculateCheck(values, 15));
    StringBuilder bars = new StringBuilder((values.Count + 2) * 9 + 1);
    bars.Append(StartStopPattern);
    foreach (int value in values)
    {
      bars.Append(Patterns[value]);
    }
    bars.Append(StartStopPattern);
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
    this.BuildPattern(text, style);
  }

  /// <summary>
  /// Builds, then draws with the input as caption, and returns the input.
  /// </summary>
  public override string Encode(
  BarcodeStyle style,
  string text)
  {
    string bars = this.BuildPattern(text, style);
    this.ScaleFactor = 1f;
    this.DrawBarcode(text, text, bars);
    return text;
  }
}
