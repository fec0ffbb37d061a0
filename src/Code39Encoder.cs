using System.Text;
using Solrimex.Barcodes;

/// <summary>
/// Code 39 encoder for Code39, Code39Chk, Code39Ext and Code39ExtChk. Each character is nine
/// elements, bar and space in turn, of which three are wide; a narrow gap separates characters, and
/// '*' starts and stops the symbol.
/// </summary>
internal class Code39Encoder : AlternatingBarRenderer
{
  /// <summary>
  /// The 43 data characters in order of their check value, 0 to 42. Code 93 gives its 43 characters
  /// the same values.
  /// </summary>
  internal const string Characters = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%";

  private const string StartStopPattern = "nwnnwnwnn";

  /// <summary>
  /// Element widths of each data character, indexed like Characters: 'n' narrow, 'w' wide.
  /// </summary>
  private static readonly string[] Patterns = new string[]
  {
    "nnnwwnwnn", "wnnwnnnnw", "nnwwnnnnw", "wnwwnnnnn", "nnnwwnnnw",
    "wnnwwnnnn", "nnwwwnnnn", "nnnwnnwnw", "wnnwnnwnn", "nnwwnnwnn",
    "wnnnnwnnw", "nnwnnwnnw", "wnwnnwnnn", "nnnnwwnnw", "wnnnwwnnn",
    "nnwnwwnnn", "nnnnnwwnw", "wnnnnwwnn", "nnwnnwwnn", "nnnnwwwnn",
    "wnnnnnnww", "nnwnnnnww", "wnwnnnnwn", "nnnnwnnww", "wnnnwnnwn",
    "nnwnwnnwn", "nnnnnnwww", "wnnnnnwwn", "nnwnnnwwn", "nnnnwnwwn",
    "wwnnnnnnw", "nwwnnnnnw", "wwwnnnnnn", "nwnnwnnnw", "wwnnwnnnn",
    "nwwnwnnnn", "nwnnnnwnw", "wwnnnnwnn", "nwwnnnwnn", "nwnwnwnnn",
    "nwnwnnnwn", "nwnnnwnwn", "nnnwnwnwn"
  };

  /// <summary>
  /// The standard full ASCII table: the one or two characters of the 43-character set that stand
  /// for an ASCII character. The first of a pair is the shift '$', '%', '/' or '+'. Code93Encoder
  /// uses the same table with its own four shift characters.
  /// </summary>
  internal static string GetExtendedPair(
  char character)
  {
    if (character == 0)
    {
      return "%U";
    }
    if (character < 27)
    {
      return "$" + (char)('A' + character - 1);
    }
    if (character < 32)
    {
      return "%" + (char)('A' + character - 27);
    }
    if (character == ' ' || character == '-' || character == '.' || (character >= '0' && character <= '9') || (character >= 'A' && character <= 'Z'))
    {
      return character.ToString();
    }
    if (character <= ',')
    {
      return "/" + (char)('A' + character - '!');
    }
    if (character == '/')
    {
      return "/O";
    }
    if (character == ':')
    {
      return "/Z";
    }
    if (character <= '?')
    {
      return "%" + (char)('F' + character - ';');
    }
    if (character == '@')
    {
      return "%V";
    }
    if (character <= '_')
    {
      return "%" + (char)('K' + character - '[');
    }
    if (character == '`')
    {
      return "%W";
    }
    if (character <= 'z')
    {
      return "+" + (char)('A' + character - 'a');
    }
    if (character <= '\x007F')
    {
      return "%" + (char)('P' + character - '{');
    }
    throw new System.ArgumentException("Invalid character(s). Code 39 Extended symbology accepts only ASCII characters 0-127.");
  }

  /// <summary>
  /// Returns the element string from start to stop. displayText is the text with the check
  /// character appended for the check styles.
  /// </summary>
  private string BuildPattern(
  string text,
  BarcodeStyle style,
  out string displayText)
  {
    bool extended = style == BarcodeStyle.Code39Ext || style == BarcodeStyle.Code39ExtChk;
    bool check = style == BarcodeStyle.Code39Chk || style == BarcodeStyle.Code39ExtChk;
    string data = text;
    if (extended)
    {
      StringBuilder pairs = new StringBuilder(text.Length * 2);
      foreach (char character in text)
      {
        pairs.Append(GetExtendedPair(character));
      }
      data = pairs.ToString();
    }
    StringBuilder bars = new StringBuilder((data.Length + 3) * 10);
    bars.Append(StartStopPattern);
    int checksum = 0;
    foreach (char character in data)
    {
      int value = Characters.IndexOf(character);
      if (value < 0)
      {
        throw new System.ArgumentException("Invalid character(s) for Code 39 symbology.");
      }
      // The narrow gap keeps bars on even positions, because every character has nine elements.
      bars.Append('n');
      bars.Append(Patterns[value]);
      checksum += value;
    }
    displayText = text;
    if (check)
    {
      // Example: "CODE 39" sums 12 + 24 + 13 + 14 + 38 + 3 + 9 = 113, and 113 % 43 = 27, 'R'.
      checksum %= 43;
      bars.Append('n');
      bars.Append(Patterns[checksum]);
      displayText = text + Characters[checksum];
    }
    bars.Append('n');
    bars.Append(StartStopPattern);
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
  /// Builds, then draws with the input as caption. Returns the text with its check character where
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
