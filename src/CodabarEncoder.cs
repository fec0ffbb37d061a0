using System.Text;
using Solrimex.Barcodes;

/// <summary>
/// Codabar encoder. Each character is seven elements, four bars and three spaces in turn, with a
/// narrow gap between characters; the data stands between start and stop characters A to D.
/// </summary>
internal class CodabarEncoder : AlternatingBarRenderer
{
  private const string Characters = "0123456789-$:/.+ABCD";

  /// <summary>
  /// Element widths indexed like Characters: 'n' narrow, 'w' wide.
  /// </summary>
  private static readonly string[] Patterns = new string[]
  {
    "nnnnnww", "nnnnwwn", "nnnwnnw", "wwnnnnn", "nnwnnwn",
    "wnnnnwn", "nwnnnnw", "nwnnwnn", "nwwnnnn", "wnnwnnn",
    "nnnwwnn", "nnwwnnn", "wnnnwnw", "wnwnnnw", "wnwnwnn",
    "nnwnwnw", "nnwwnwn", "nwnwnnw", "nnnwnww", "nnnwwwn"
  };

  /// <summary>
  /// Index of the first start/stop character in Characters.
  /// </summary>
  private const int FirstStartStop = 16;

  private bool IsStartStop(
  char character)
  {
    return Characters.IndexOf(character) >= FirstStartStop;
  }

  /// <summary>
  /// Returns the element string. displayText is the text as framed: "123" becomes "A123A", while
  /// "B123C" keeps its own start and stop.
  /// </summary>
  private string BuildPattern(
  string text,
  out string displayText)
  {
    displayText = text;
    if (text.Length < 2 || !this.IsStartStop(text[0]) || !this.IsStartStop(text[text.Length - 1]))
    {
      displayText = "A" + text + "A";
    }
    StringBuilder bars = new StringBuilder(displayText.Length * 8);
    for (int index = 0; index < displayText.Length; index++)
    {
      int value = Characters.IndexOf(displayText[index]);
      // A to D are allowed only at the two ends.
      bool end = index == 0 || index == displayText.Length - 1;
      if (value < 0 || (value >= FirstStartStop && !end))
      {
        throw new System.ArgumentException("Invalid character(s) for Codabar symbology.");
      }
      if (index > 0)
      {
        bars.Append('n');
      }
      bars.Append(Patterns[value]);
    }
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
  /// Builds, then draws with the input as caption. Returns the text with its start and stop.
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
