/*
 * Turns text into a Code 128 bar string of '1' and '0' modules and hands that string to the
 * drawing code. BuildPattern picks subset A, B or C from the style and appends the start pattern.
 * It maps each character, or each digit pair for C, to a symbol value through LookupCodeA,
 * LookupCodeB or LookupCodeC, and GetPattern gives the 11-module pattern for that value. A
 * weighted checksum is kept along the way, then the checksum pattern and the 13-module stop
 * pattern are appended, and the whole string is reversed for Left and Up orientations. Validate
 * runs the same build only for its exceptions, while Encode also draws the result.
 */
using System;
using System.Text;
using Solrimex.Barcodes;

internal class Code128Barcode : BinaryBarRenderer
{
  /// <summary>
  /// These start patterns equal GetPattern(103), GetPattern(104) and GetPattern(105), the same
  /// values BuildPattern uses to seed the checksum.
  /// </summary>
  private const string StartCodeA = "11010000100";
  private const string StartCodeB = "11010010000";
  private const string StartCodeC = "11010011100";
  /// <summary>
  /// The stop pattern is 13 modules long, unlike the 11-module symbols, which BuildPattern's
  /// capacity estimate accounts for.
  /// </summary>
  private const string StopPattern = "1100011101011";
  /// <summary>
  /// These equal GetPattern(102), GetPattern(97), GetPattern(96) and GetPattern(101) in that order.
  /// </summary>
  private const string Fnc1Pattern = "11110101110";
  private const string Fnc2Pattern = "11110101000";
  private const string Fnc3Pattern = "10111100010";
  private const string CodeAPattern = "11101011110";

  /// <summary>
  /// Maps one character to its subset A value and pattern. Printable characters from ' ' to '_'
  /// give 0 to 63, so ' ' gives 0, 'A' gives 33 and '_' gives 63. Control characters give 64 to 95,
  /// so '\0' gives 64 and '\x1F' gives 95.
  /// </summary>
  private void LookupCodeA(
  char character,
  out string pattern,
  out int value)
  {
    // Every case overwrites this value, and the default throws, so -1 never reaches the out
    // parameters.
    int code = -1;
    switch (character)
    {
      case '\u0003':
        code = 67;
        break;
      case 'V':
        code = 54;
        break;
      case '3':
        code = 19;
        break;
      case '\u000F':
        code = 79;
        break;
      case '+':
        code = 11;
        break;
      case '\u0002':
        code = 66;
        break;
      case '\u0018':
        code = 88;
        break;
      case 'X':
        code = 56;
        break;
      case '6':
        code = 22;
        break;
      case '\u0014':
        code = 84;
        break;
      case '\u001E':
        code = 94;
        break;
      case 'I':
        code = 41;
        break;
      case '1':
        code = 17;
        break;
      case '.':
        code = 14;
        break;
      case '7':
        code = 23;
        break;
      case '\u0016':
        code = 86;
        break;
      case '\f':
        code = 76;
        break;
      case 'E':
        code = 37;
        break;
      case 'F':
        code = 38;
        break;
      case ']':
        code = 61;
        break;
      case '=':
        code = 29;
        break;
      case '4':
        code = 20;
        break;
      case '\u000E':
        code = 78;
        break;
      case '<':
        code = 28;
        break;
      case '9':
        code = 25;
        break;
      case '8':
        code = 24;
        break;
      case 'Q':
        code = 49;
        break;
      case '"':
        code = 2;
        break;
      case 'N':
        code = 46;
        break;
      case 'A':
        code = 33;
        break;
      case '\b':
        code = 72;
        break;
      case 'C':
        code = 35;
        break;
      case '\u0013':
        code = 83;
        break;
      case ',':
        code = 12;
        break;
      case '!':
        code = 1;
        break;
      case '\u0019':
        code = 89;
        break;
      case ':':
        code = 26;
        break;
      case '-':
        code = 13;
        break;
      case '\v':
        code = 75;
        break;
      case '&':
        code = 6;
        break;
      case '0':
        code = 16;
        break;
      case '\\':
        code = 60;
        break;
      case ';':
        code = 27;
        break;
      case '\u0011':
        code = 81;
        break;
      case '\a':
        code = 71;
        break;
      case '\u0012':
        code = 82;
        break;
      case '\u0015':
        code = 85;
        break;
      case '2':
        code = 18;
        break;
      case 'Z':
        code = 58;
        break;
      case 'D':
        code = 36;
        break;
      case 'U':
        code = 53;
        break;
      case '*':
        code = 10;
        break;
      case '\u0006':
        code = 70;
        break;
      case 'Y':
        code = 57;
        break;
      case 'K':
        code = 43;
        break;
      case 'J':
        code = 42;
        break;
      case 'M':
        code = 45;
        break;
      case 'W':
        code = 55;
        break;
      case '\u001B':
        code = 91;
        break;
      case 'O':
        code = 47;
        break;
      case 'H':
        code = 40;
        break;
      case '^':
        code = 62;
        break;
      case '\r':
        code = 77;
        break;
      case 'T':
        code = 52;
        break;
      case '/':
        code = 15;
        break;
      case '%':
        code = 5;
        break;
      case '(':
        code = 8;
        break;
      case ' ':
        code = 0;
        break;
      case '5':
        code = 21;
        break;
      case 'L':
        code = 44;
        break;
      case '\x0005':
        code = 69;
        break;
      case '\x0004':
        code = 68;
        break;
      case '\x0001':
        code = 65;
        break;
      case 'B':
        code = 34;
        break;
      case '[':
        code = 59;
        break;
      case '\x0010':
        code = 80;
        break;
      case '#':
        code = 3;
        break;
      case '$':
        code = 4;
        break;
      case '\0':
        code = 64;
        break;
      case 'R':
        code = 50;
        break;
      case 'P':
        code = 48;
        break;
      case 'G':
        code = 39;
        break;
      case '_':
        code = 63;
        break;
      case '>':
        code = 30;
        break;
      case '\x001D':
        code = 93;
        break;
      case '\x0017':
        code = 87;
        break;
      case '\n':
        code = 74;
        break;
      case '?':
        code = 31;
        break;
      case '\x001C':
        code = 92;
        break;
      case '\x001A':
        code = 90;
        break;
      case 'S':
        code = 51;
        break;
      case '\x001F':
        code = 95;
        break;
      case ')':
        code = 9;
        break;
      case '@':
        code = 32;
        break;
      case '\t':
        code = 73;
        break;
      case '\'':
        code = 7;
        break;
      // Lowercase letters and any character above '_' land here. The exception aborts the whole
      // BuildPattern call, so no partial bar string is returned.
      default:
        throw new System.ArgumentException("Invalid character(s) for Code128A symbology.");
    }
    value = code;
    pattern = GetPattern(code);
  }

  /// <summary>
  /// Maps one character to its subset B value and pattern. Characters from ' ' to '\x7F' give 0 to
  /// 95, so ' ' gives 0, '`' gives 64 and '\x7F' gives 95. Control characters below ' ' are
  /// rejected, unlike in LookupCodeA.
  /// </summary>
  private void LookupCodeB(
  char character,
  out string pattern,
  out int value)
  {
    int code = -1;
    switch (character)
    {
      case 'c':
        code = 67;
        break;
      case 'V':
        code = 54;
        break;
      case '3':
        code = 19;
        break;
      case 'o':
        code = 79;
        break;
      case '+':
        code = 11;
        break;
      case 'b':
        code = 66;
        break;
      case 'x':
        code = 88;
        break;
      case 'X':
        code = 56;
        break;
      case '6':
        code = 22;
        break;
      case 't':
        code = 84;
        break;
      case '~':
        code = 94;
        break;
      case 'I':
        code = 41;
        break;
      case '1':
        code = 17;
        break;
      case '.':
        code = 14;
        break;
      case '7':
        code = 23;
        break;
      case 'v':
        code = 86;
        break;
      case 'l':
        code = 76;
        break;
      case 'E':
        code = 37;
        break;
      case 'F':
        code = 38;
        break;
      case ']':
        code = 61;
        break;
      case '=':
        code = 29;
        break;
      case '4':
        code = 20;
        break;
      case 'n':
        code = 78;
        break;
      case '<':
        code = 28;
        break;
      case '9':
        code = 25;
        break;
      case '8':
        code = 24;
        break;
      case 'Q':
        code = 49;
        break;
      case '"':
        code = 2;
        break;
      case 'N':
        code = 46;
        break;
      case 'A':
        code = 33;
        break;
      case 'h':
        code = 72;
        break;
      case 'C':
        code = 35;
        break;
      case 's':
        code = 83;
        break;
      case ',':
        code = 12;
        break;
      case '!':
        code = 1;
        break;
      case 'y':
        code = 89;
        break;
      case ':':
        code = 26;
        break;
      case '-':
        code = 13;
        break;
      case 'k':
        code = 75;
        break;
      case '&':
        code = 6;
        break;
      case '0':
        code = 16;
        break;
      case '\\':
        code = 60;
        break;
      case ';':
        code = 27;
        break;
      case 'q':
        code = 81;
        break;
      case 'g':
        code = 71;
        break;
      case 'r':
        code = 82;
        break;
      case 'u':
        code = 85;
        break;
      case '2':
        code = 18;
        break;
      case 'Z':
        code = 58;
        break;
      case 'D':
        code = 36;
        break;
      case 'U':
        code = 53;
        break;
      case '*':
        code = 10;
        break;
      case 'f':
        code = 70;
        break;
      case 'Y':
        code = 57;
        break;
      case 'K':
        code = 43;
        break;
      case 'J':
        code = 42;
        break;
      case 'M':
        code = 45;
        break;
      case 'W':
        code = 55;
        break;
      case '{':
        code = 91;
        break;
      case 'O':
        code = 47;
        break;
      case 'H':
        code = 40;
        break;
      case '^':
        code = 62;
        break;
      case 'm':
        code = 77;
        break;
      case 'T':
        code = 52;
        break;
      case '/':
        code = 15;
        break;
      case '%':
        code = 5;
        break;
      case '(':
        code = 8;
        break;
      case ' ':
        code = 0;
        break;
      case '5':
        code = 21;
        break;
      case 'L':
        code = 44;
        break;
      case 'e':
        code = 69;
        break;
      case 'd':
        code = 68;
        break;
      case 'a':
        code = 65;
        break;
      case 'B':
        code = 34;
        break;
      case '[':
        code = 59;
        break;
      case 'p':
        code = 80;
        break;
      case '#':
        code = 3;
        break;
      case '$':
        code = 4;
        break;
      case '`':
        code = 64;
        break;
      case 'R':
        code = 50;
        break;
      case 'P':
        code = 48;
        break;
      case 'G':
        code = 39;
        break;
      case '_':
        code = 63;
        break;
      case '>':
        code = 30;
        break;
      case '}':
        code = 93;
        break;
      case 'w':
        code = 87;
        break;
      case 'j':
        code = 74;
        break;
      case '?':
        code = 31;
        break;
      case '|':
        code = 92;
        break;
      case 'z':
        code = 90;
        break;
      case 'S':
        code = 51;
        break;
      case '\x007F':
        code = 95;
        break;
      case ')':
        code = 9;
        break;
      case '@':
        code = 32;
        break;
      case 'i':
        code = 73;
        break;
      case '\'':
        code = 7;
        break;
      // Any control character below ' ', or any character above '\x7F', ends the build here.
      default:
        throw new System.ArgumentException("Invalid character(s) for Code 128B symbology");
    }
    value = code;
    pattern = GetPattern(code);
  }

  /// <summary>
  /// In subset C the value is the number itself, 0 to 99, with no table lookup. A two-digit pair
  /// from BuildPattern cannot exceed 99, but a negative or larger number passed directly still
  /// throws.
  /// </summary>
  private void LookupCodeC(
  int number,
  out string pattern,
  out int value)
  {
    if (number < 0)
    {
      throw new System.ArgumentException("Value outside valid range for Code 128C");
    }
    if (number > 99)
    {
      throw new System.ArgumentException("Value outside valid range for Code 128C");
    }
    value = number;
    pattern = GetPattern(number);
  }

  /// <summary>
  /// Returns the 11-module pattern for a symbol value. Cases end with either return or break, and
  /// both paths yield the same assigned pattern. A value with no case falls through and returns the
  /// empty string.
  /// </summary>
  private string GetPattern(int code)
  {
    string pattern = "";
    switch (code)
    {
      case 74:
        pattern = "10000110010";
        return pattern;
      case 59:
        pattern = "11100011010";
        return pattern;
      case 21:
        pattern = "11011100100";
        return pattern;
      case 86:
        pattern = "11110100100";
        return pattern;
      case 12:
        pattern = "10110011100";
        return pattern;
      case 72:
        pattern = "10011000010";
        return pattern;
      case 96:
        pattern = "10111100010";
        return pattern;
      case 61:
        pattern = "11001000010";
        return pattern;
      case 24:
        pattern = "11101001100";
        return pattern;
      case 92:
        pattern = "10101111000";
        return pattern;
      case 103:
        pattern = "11010000100";
        return pattern;
      case 45:
        pattern = "10111011000";
        break;
      case 19:
        pattern = "11001011100";
        break;
      case 15:
        pattern = "10111001100";
        break;
      case 25:
        pattern = "11100101100";
        break;
      case 94:
        pattern = "10001011110";
        break;
      case 83:
        pattern = "10111100100";
        break;
      case 41:
        pattern = "11000100010";
        break;
      case 40:
        pattern = "11000101000";
        break;
      case 67:
        pattern = "10000101100";
        break;
      case 32:
        pattern = "11000110110";
        break;
      case 22:
        pattern = "11001110100";
        break;
      case 87:
        pattern = "11110010100";
        break;
      case 30:
        pattern = "11011011000";
        break;
      case 27:
        pattern = "11101100100";
        break;
      case 26:
        pattern = "11100100110";
        break;
      case 54:
        pattern = "11101011000";
        break;
      case 2:
        pattern = "11001100110";
        break;
      case 50:
        pattern = "11000101110";
        break;
      case 36:
        pattern = "10110001000";
        break;
      case 79:
        pattern = "10001111010";
        break;
      case 38:
        pattern = "10001100010";
        break;
      case 91:
        pattern = "11110110110";
        break;
      case 14:
        pattern = "10011001110";
        break;
      case 1:
        pattern = "11001101100";
        break;
      case 97:
        pattern = "11110101000";
        break;
      case 28:
        pattern = "11100110100";
        break;
      case 13:
        pattern = "10011011100";
        break;
      case 82:
        pattern = "10010011110";
        break;
      case 7:
        pattern = "10011000100";
        break;
      case 17:
        pattern = "10011100110";
        break;
      case 65:
        pattern = "10010110000";
        break;
      case 29:
        pattern = "11100110010";
        break;
      case 88:
        pattern = "11110010010";
        break;
      case 78:
        pattern = "11000010100";
        break;
      case 89:
        pattern = "11011011110";
        break;
      case 93:
        pattern = "10100011110";
        break;
      case 18:
        pattern = "11001110010";
        break;
      case 63:
        pattern = "10100110000";
        break;
      case 39:
        pattern = "11010001000";
        break;
      case 58:
        pattern = "11101100010";
        break;
      case 11:
        pattern = "11000100100";
        break;
      case 77:
        pattern = "11110111010";
        break;
      case 62:
        pattern = "11110001010";
        break;
      case 47:
        pattern = "10001110110";
        break;
      case 44:
        pattern = "10001101110";
        break;
      case 48:
        pattern = "11101110110";
        break;
      case 57:
        pattern = "11101101000";
        break;
      case 99:
        pattern = "10111011110";
        break;
      case 51:
        pattern = "11011101000";
        break;
      case 46:
        pattern = "10111000110";
        break;
      case 66:
        pattern = "10010000110";
        break;
      case 84:
        pattern = "10011110100";
        break;
      case 60:
        pattern = "11101111010";
        break;
      case 20:
        pattern = "11001001110";
        break;
      case 6:
        pattern = "10011001000";
        break;
      case 10:
        pattern = "11001000100";
        break;
      case 3:
        pattern = "10010011000";
        break;
      case 16:
        pattern = "10011101100";
        break;
      case 43:
        pattern = "10110001110";
        break;
      case 75:
        pattern = "11000010010";
        break;
      case 73:
        pattern = "10000110100";
        break;
      case 70:
        pattern = "10110000100";
        break;
      case 37:
        pattern = "10001101000";
        break;
      case 56:
        pattern = "11100010110";
        break;
      case 85:
        pattern = "10011110010";
        break;
      case 0:
        pattern = "11011001100";
        break;
      case 4:
        pattern = "10010001100";
        break;
      case 68:
        pattern = "10000100110";
        break;
      case 53:
        pattern = "11011101110";
        break;
      case 52:
        pattern = "11011100010";
        break;
      case 42:
        pattern = "10110111000";
        break;
      case 64:
        pattern = "10100001100";
        break;
      case 23:
        pattern = "11101101110";
        break;
      case 100:
        pattern = "10111101110";
        break;
      case 80:
        pattern = "10100111100";
        break;
      case 76:
        pattern = "11001010000";
        break;
      case 34:
        pattern = "10001011000";
        break;
      case 98:
        pattern = "11110100010";
        break;
      case 90:
        pattern = "11011110110";
        break;
      case 69:
        pattern = "10110010000";
        break;
      case 95:
        pattern = "10111101000";
        break;
      case 31:
        pattern = "11011000110";
        break;
      case 35:
        pattern = "10001000110";
        break;
      case 101:
        pattern = "11101011110";
        break;
      case 71:
        pattern = "10011010000";
        break;
      case 104:
        pattern = "11010010000";
        break;
      case 55:
        pattern = "11101000110";
        break;
      case 49:
        pattern = "11010001110";
        break;
      case 81:
        pattern = "10010111100";
        break;
      case 102:
        pattern = "11110101110";
        return pattern;
      case 105:
        pattern = "11010011100";
        return pattern;
      case 5:
        pattern = "10001001100";
        return pattern;
      case 8:
        pattern = "10001100100";
        return pattern;
      case 33:
        pattern = "10100011000";
        return pattern;
      case 9:
        pattern = "11001001000";
        return pattern;
    }
    return pattern;
  }

  private string BuildPattern(
  string text,
  BarcodeStyle style,
  out string displayText)
  {
    // The capacity allows 11 modules per character plus the start and checksum symbols, and 2
    // extra for the 13-module stop: 3 × 11 + 2 = 35. A null text fails here on text.Length before
    // any style check.
    StringBuilder bars = new StringBuilder((text.Length + 3) * 11 + 2);
    string pattern;
    int checksum = 0;
    int value = 0;
    // The display text is always the input unchanged, even when subset C pads it with a leading
    // zero.
    displayText = text;
    switch (style)
    {
      case BarcodeStyle.Code128A:
        bars.Append(StartCodeA);
        // Seeding with the start symbol's value makes it the first term of the checksum, with
        // weight 1.
        checksum = 103;
        int indexA = 0;
        while (indexA < text.Length)
        {
          LookupCodeA(text[indexA], out pattern, out value);
          bars.Append(pattern);
          // Data characters are weighted by position starting at 1. For "AB" in subset B this
          // gives 104 + 1×33 + 2×34 = 205.
          checksum += (indexA + 1) * value;
          indexA++;
        }
        break;
      case BarcodeStyle.Code128B:
        bars.Append(StartCodeB);
        checksum = 104;
        int indexB = 0;
        while (indexB < text.Length)
        {
          LookupCodeB(text[indexB], out pattern, out value);
          bars.Append(pattern);
          checksum += (indexB + 1) * value;
          indexB++;
        }
        break;
      case BarcodeStyle.Code128C:
        bars.Append(StartCodeC);
        checksum = 105;
        string digits = text;
        // Subset C encodes digit pairs, so an odd-length input gets a leading zero. For example,
        // "123" becomes "0123" and encodes as the pairs 01 and 23.
        if (digits.Length % 2 != 0)
        {
          digits = "0" + digits;
        }
        int position = 0;
        // The weight counts pairs, not digits. For "0123" the sum is 105 + 1×1 + 2×23 = 152.
        int weight = 1;
        while (position < digits.Length)
        {
          // Any failure in a pair becomes this single ArgumentException. That covers a non-digit,
          // a sign or a space, all of which the parser rejects with NumberStyles.None.
          try
          {
            // NumberStyles.None allows only the digits themselves, so a sign, a space or a decimal
            // point in a pair fails to parse.
            int number = int.Parse(digits.Substring(position, 2), System.Globalization.NumberStyles.None, null);
            LookupCodeC(number, out pattern, out value);
            bars.Append(pattern);
            checksum += weight * value;
          }
          catch
          {
            // The bare catch also replaces a range exception from LookupCodeC, so every failure
            // inside a pair is reported with this one message.
            throw new System.ArgumentException("Invalid character(s). Code 128C symbology accepts only numeric characters 0-9.");
          }
          position += 2;
          weight++;
        }
        break;
      // Any style other than the three subsets throws before the checksum or the stop pattern is
      // appended.
      default:
        throw new System.ArgumentException("Wrong Code 128 Style");
    }
    // The remainder is always between 0 and 102. For example, 205 gives 102 and 152 gives 49.
    // Empty text leaves only the start value, so subset A gives 0, B gives 1 and C gives 2.
    checksum %= 103;
    bars.Append(GetPattern(checksum));
    bars.Append(StopPattern);
    // Reversal happens only after the stop pattern is in place, so Left and Up orientations get
    // the entire symbol mirrored, from the stop pattern back to the start pattern.
    if (!IsNegativeOrientation())
    {
      return bars.ToString();
    }
    return Reverse(bars);
  }

  /// <summary>
  /// Builds the full pattern and discards it, so the only effect is the ArgumentException thrown
  /// for a bad style, a bad character or an invalid digit pair.
  /// </summary>
  public override void Validate(
  BarcodeStyle style,
  string text)
  {
    string displayText;
    this.BuildPattern(text, style, out displayText);
  }

  /// <summary>
  /// BuildPattern runs before anything is drawn, so invalid input throws without calling
  /// DrawBarcode. The returned text is the input as given.
  /// </summary>
  public override string Encode(
  BarcodeStyle style,
  string text)
  {
    string displayText = string.Empty;
    string caption = text;
    string bars = this.BuildPattern(text, style, out displayText);
    // The scale is reset to 1 on every encode, so a value set earlier on the instance does not
    // carry over.
    this.ScaleFactor = 1f;
    this.DrawBarcode(caption, text, bars);
    return displayText;
  }

  public Code128Barcode()
  {
  }

  /// <summary>
  /// This delegate has the same signature as LookupCodeA and LookupCodeB.
  /// </summary>
  private delegate void CodeLookupDelegate(char character, out string pattern, out int value);
}
