/*
 * Turns a string of decimal digits into an EAN-13, EAN-8, UPC-A or UPC-E bar pattern, a string of
 * '0' and '1' modules, and hands it to the inherited drawing code. Encode and Validate both go
 * through EncodeBars. EncodeBars checks that every character is a digit, checks the length for the
 * chosen style and calls one method per symbology. Each of those methods appends a start guard,
 * left-hand patterns from the odd or even table, a centre guard, right-hand patterns and an end
 * guard, and gets the check digit from CalculateCheckDigit. The three pattern tables are static
 * and are filled once by the static constructor; 11-digit UPC-E input is first compressed to six
 * digits, while 6-digit input is expanded only to compute its check digit.
 */
using System;
using System.Text;
using CultureInfo = System.Globalization.CultureInfo;

/// <summary>
/// Stateless apart from the inherited ScaleFactor and orientation, so one instance can encode any
/// of the four supported styles in turn.
/// </summary>
internal class EanUpcEncoder : BinaryBarRenderer {
  // Fields
  private static string[] oddPatterns;
  /// <summary>
  /// Left-hand patterns used where a digit takes even parity; each entry is the right-hand pattern
  /// of the same digit read backwards, e.g. "1110010" becomes "0100111".
  /// </summary>
  private static string[] evenPatterns;
  /// <summary>
  /// Right-hand patterns, each the bitwise complement of the odd pattern for the same digit, e.g.
  /// "0001101" becomes "1110010"; also used for the computed check digit, so the index must stay
  /// within 0-9.
  /// </summary>
  private static string[] rightPatterns;
  
  // Methods  
  // Returns check digit
  private int CalculateCheckDigit(string digits) {
    // Subtracting 48 turns a character '0'-'9' into its value; callers run ValidateDigits first,
    // so every term is in 0-9.
    int sum = 0;
    // The first pass starts at the last digit and steps back by two, so the digits weighted by 3
    // are counted from the right end, whatever the length of the input.
    int index = digits.Length - 1;
    while (index >= 0) {
      sum = (sum + (digits[index] - 48));
      index = (index - 2);
    }
    sum = (sum * 3);
    // The second pass takes the remaining digits at weight 1. Example for UPC-A 03600029145: the
    // weighted digits 5,1,2,0,6,0 sum to 14, giving 42; the others, 4,9,0,0,3, add 16, for a total
    // of 58.
    index = (digits.Length - 2);
    while (index >= 0) {
      sum = (sum + (digits[index] - 48));
      index = (index - 2);
    }
    // The outer % 10 turns a result of 10 into 0 when the sum is already a multiple of ten; for
    // the total of 58 this gives (10 - 8) % 10 = 2, so the full code reads 036000291452.
    sum = ((10 - (sum % 10)) % 10);
    return sum;
  }
  
  // EAN-13: 12 digits, the check digit is computed
  private string EncodeEan13(string digits, out string text) {
    // The capacity is only an initial size hint; the builder grows if more is appended.
    System.Text.StringBuilder bars = new System.Text.StringBuilder((digits.Length * 7) + 12);
    // The leading digit gets no bars of its own; it is carried by the odd/even mix of the next six
    // digits picked in the switch below.
    int firstDigit = (digits[0] - 48);
    // Start guard.
    bars.Append("101");
    int index = 1;
    switch (firstDigit) {
      // A leading 0 uses odd parity throughout, so the left half matches that of a UPC-A symbol.
      case 0:
        while (index < 7) {
          bars.Append(EanUpcEncoder.oddPatterns[digits[index] - '0']);
          index++;
        }
        break;
      case 1:
        bars.Append(EanUpcEncoder.oddPatterns[digits[1] - '0']);
        bars.Append(EanUpcEncoder.oddPatterns[digits[2] - '0']);
        bars.Append(EanUpcEncoder.evenPatterns[digits[3] - '0']);
        bars.Append(EanUpcEncoder.oddPatterns[digits[4] - '0']);
        bars.Append(EanUpcEncoder.evenPatterns[digits[5] - '0']);
        bars.Append(EanUpcEncoder.evenPatterns[digits[6] - '0']);
        break;
      case 2:
        bars.Append(EanUpcEncoder.oddPatterns[digits[1] - '0']);
        bars.Append(EanUpcEncoder.oddPatterns[digits[2] - '0']);
        bars.Append(EanUpcEncoder.evenPatterns[digits[3] - '0']);
        bars.Append(EanUpcEncoder.evenPatterns[digits[4] - '0']);
        bars.Append(EanUpcEncoder.oddPatterns[digits[5] - '0']);
        bars.Append(EanUpcEncoder.evenPatterns[digits[6] - '0']);
        break;
      case 3:
        bars.Append(EanUpcEncoder.oddPatterns[digits[1] - '0']);
        bars.Append(EanUpcEncoder.oddPatterns[digits[2] - '0']);
        bars.Append(EanUpcEncoder.evenPatterns[digits[3] - '0']);
        bars.Append(EanUpcEncoder.evenPatterns[digits[4] - '0']);
        bars.Append(EanUpcEncoder.evenPatterns[digits[5] - '0']);
        bars.Append(EanUpcEncoder.oddPatterns[digits[6] - '0']);
        break;
      case 4:
        bars.Append(EanUpcEncoder.oddPatterns[digits[1] - '0']);
        bars.Append(EanUpcEncoder.evenPatterns[digits[2] - '0']);
        bars.Append(EanUpcEncoder.oddPatterns[digits[3] - '0']);
        bars.Append(EanUpcEncoder.oddPatterns[digits[4] - '0']);
        bars.Append(EanUpcEncoder.evenPatterns[digits[5] - '0']);
        bars.Append(EanUpcEncoder.evenPatterns[digits[6] - '0']);
        break;
      case 5:
        bars.Append(EanUpcEncoder.oddPatterns[digits[1] - '0']);
        bars.Append(EanUpcEncoder.evenPatterns[digits[2] - '0']);
        bars.Append(EanUpcEncoder.evenPatterns[digits[3] - '0']);
        bars.Append(EanUpcEncoder.oddPatterns[digits[4] - '0']);
        bars.Append(EanUpcEncoder.oddPatterns[digits[5] - '0']);
        bars.Append(EanUpcEncoder.evenPatterns[digits[6] - '0']);
        break;
      case 6:
        bars.Append(EanUpcEncoder.oddPatterns[digits[1] - '0']);
        bars.Append(EanUpcEncoder.evenPatterns[digits[2] - '0']);
        bars.Append(EanUpcEncoder.evenPatterns[digits[3] - '0']);
        bars.Append(EanUpcEncoder.evenPatterns[digits[4] - '0']);
        bars.Append(EanUpcEncoder.oddPatterns[digits[5] - '0']);
        bars.Append(EanUpcEncoder.oddPatterns[digits[6] - '0']);
        break;
      case 7:
        bars.Append(EanUpcEncoder.oddPatterns[digits[1] - '0']);
        bars.Append(EanUpcEncoder.evenPatterns[digits[2] - '0']);
        bars.Append(EanUpcEncoder.oddPatterns[digits[3] - '0']);
        bars.Append(EanUpcEncoder.evenPatterns[digits[4] - '0']);
        bars.Append(EanUpcEncoder.oddPatterns[digits[5] - '0']);
        bars.Append(EanUpcEncoder.evenPatterns[digits[6] - '0']);
        break;
      case 8:
        bars.Append(EanUpcEncoder.oddPatterns[digits[1] - '0']);
        bars.Append(EanUpcEncoder.evenPatterns[digits[2] - '0']);
        bars.Append(EanUpcEncoder.oddPatterns[digits[3] - '0']);
        bars.Append(EanUpcEncoder.evenPatterns[digits[4] - '0']);
        bars.Append(EanUpcEncoder.evenPatterns[digits[5] - '0']);
        bars.Append(EanUpcEncoder.oddPatterns[digits[6] - '0']);
        break;
      case 9:
        bars.Append(EanUpcEncoder.oddPatterns[digits[1] - '0']);
        bars.Append(EanUpcEncoder.evenPatterns[digits[2] - '0']);
        bars.Append(EanUpcEncoder.evenPatterns[digits[3] - '0']);
        bars.Append(EanUpcEncoder.oddPatterns[digits[4] - '0']);
        bars.Append(EanUpcEncoder.evenPatterns[digits[5] - '0']);
        bars.Append(EanUpcEncoder.oddPatterns[digits[6] - '0']);
        break;
      // This is only reached when the first character is not 0-9; EncodeBars validates every digit
      // before calling here.
      default:
        throw new System.ArgumentException("Invalid character(s). EAN-13 Symbology supports only digits 0-9");
    }
    // Centre guard between the left and right halves.
    bars.Append("01010");
    // Digits 7 to 11 take right-hand patterns; the computed check digit adds a sixth, so the right
    // half has six symbols like the left.
    index = 7;
    while (index < digits.Length) {
      bars.Append(EanUpcEncoder.rightPatterns[digits[index] - '0']);
      index++;
    }
    int checkDigit = this.CalculateCheckDigit(digits);
    bars.Append(EanUpcEncoder.rightPatterns[checkDigit]);
    bars.Append("101");
    // The returned text is the 12 input digits plus the check digit, so 13 digits in all.
    text = digits + checkDigit.ToString((IFormatProvider)null);
    // When IsNegativeOrientation reports true, the builder is handed to base.Reverse and its
    // result is returned instead of the plain string.
    if (!this.IsNegativeOrientation()) {
      return bars.ToString();
    }
    return base.Reverse(bars);
  }
  
  
  // EAN-8: 7 digits, the check digit is computed
  private string EncodeEan8(string digits, out string text) {
    System.Text.StringBuilder bars = new System.Text.StringBuilder();
    bars.Append("101");
    int index = 0;
    // EAN-8 has no parity mixing: all four left digits use the odd table and no digit is hidden in
    // parity.
    while (index < 4) {
      bars.Append(EanUpcEncoder.oddPatterns[digits[index] - '0']);
      index++;
    }
    bars.Append("01010");
    // The index continues from 4, so digits 4 to 6 plus the check digit make the four right-hand
    // symbols.
    while (index < digits.Length) {
      bars.Append(EanUpcEncoder.rightPatterns[digits[index] - '0']);
      index++;
    }
    int checkDigit = this.CalculateCheckDigit(digits);
    bars.Append(EanUpcEncoder.rightPatterns[checkDigit]);
    bars.Append("101");
    text = digits + checkDigit.ToString((IFormatProvider)null);
    if (!this.IsNegativeOrientation()) {
      return bars.ToString();
    }
    
    return base.Reverse(bars);
  }
  
  // UPC-A: 11 digits, the check digit is computed
  private string EncodeUpcA(string digits, out string text) {
    System.Text.StringBuilder bars = new System.Text.StringBuilder((digits.Length * 7) + 12);
    bars.Append("101");
    int index = 0;
    // Six left digits, including the number-system digit, all in odd parity.
    while (index < 6) {
      bars.Append(EanUpcEncoder.oddPatterns[digits[index] - '0']);
      index++;
    }
    bars.Append("01010");
    // Digits 6 to 10 plus the check digit make the six right-hand symbols.
    while (index < digits.Length) {
      bars.Append(EanUpcEncoder.rightPatterns[digits[index] - '0']);
      index++;
    }
    int checkDigit = this.CalculateCheckDigit(digits);
    bars.Append(EanUpcEncoder.rightPatterns[checkDigit]);
    bars.Append("101");
    text = digits + checkDigit.ToString((IFormatProvider)null);
    if (!this.IsNegativeOrientation()) {
      return bars.ToString();
    }
    
    return base.Reverse(bars);
  }
  
  
  // Based on system Numbers 0 and 1 
  private string EncodeUpcE(int numberSystem, int checkDigit, string digits) {
    System.Text.StringBuilder bars = new System.Text.StringBuilder((digits.Length * 7) + 12);
    bars.Append("101");
    if (numberSystem == 0) {
      // checkDigit comes from CalculateCheckDigit and is therefore 0-9; any other value would
      // match no case and append no digit patterns at all.
      switch (checkDigit) {
        case 0:
          bars.Append(EanUpcEncoder.evenPatterns[digits[0] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[1] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[2] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[3] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[4] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[5] - '0']);
          break;
        case 1:
          bars.Append(EanUpcEncoder.evenPatterns[digits[0] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[1] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[2] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[3] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[4] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[5] - '0']);
          break;
        case 2:
          bars.Append(EanUpcEncoder.evenPatterns[digits[0] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[1] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[2] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[3] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[4] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[5] - '0']);
          break;
        case 3:
          bars.Append(EanUpcEncoder.evenPatterns[digits[0] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[1] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[2] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[3] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[4] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[5] - '0']);
          break;
        case 4:
          bars.Append(EanUpcEncoder.evenPatterns[digits[0] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[1] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[2] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[3] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[4] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[5] - '0']);
          break;
        case 5:
          bars.Append(EanUpcEncoder.evenPatterns[digits[0] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[1] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[2] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[3] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[4] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[5] - '0']);
          break;
        case 6:
          bars.Append(EanUpcEncoder.evenPatterns[digits[0] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[1] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[2] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[3] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[4] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[5] - '0']);
          break;
        case 7:
          bars.Append(EanUpcEncoder.evenPatterns[digits[0] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[1] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[2] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[3] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[4] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[5] - '0']);
          break;
        case 8:
          bars.Append(EanUpcEncoder.evenPatterns[digits[0] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[1] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[2] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[3] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[4] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[5] - '0']);
          break;
        case 9:
          bars.Append(EanUpcEncoder.evenPatterns[digits[0] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[1] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[2] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[3] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[4] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[5] - '0']);
          break;
      }
    } else {
      // Reached for any system number other than 0; only 1 continues, every other value throws.
      if (numberSystem != 1) {
        throw new ArgumentException("Invalid System Number. Only System Numbers 0 and 1 are supported in UPC-E Symbology");
      }
      switch (checkDigit) {
        case 0:
          bars.Append(EanUpcEncoder.oddPatterns[digits[0] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[1] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[2] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[3] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[4] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[5] - '0']);
          break;
        case 1:
          bars.Append(EanUpcEncoder.oddPatterns[digits[0] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[1] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[2] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[3] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[4] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[5] - '0']);
          break;
        case 2:
          bars.Append(EanUpcEncoder.oddPatterns[digits[0] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[1] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[2] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[3] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[4] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[5] - '0']);
          break;
        case 3:
          bars.Append(EanUpcEncoder.oddPatterns[digits[0] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[1] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[2] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[3] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[4] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[5] - '0']);
          break;
        case 4:
          bars.Append(EanUpcEncoder.oddPatterns[digits[0] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[1] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[2] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[3] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[4] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[5] - '0']);
          break;
        case 5:
          bars.Append(EanUpcEncoder.oddPatterns[digits[0] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[1] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[2] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[3] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[4] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[5] - '0']);
          break;
        case 6:
          bars.Append(EanUpcEncoder.oddPatterns[digits[0] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[1] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[2] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[3] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[4] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[5] - '0']);
          break;
        case 7:
          bars.Append(EanUpcEncoder.oddPatterns[digits[0] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[1] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[2] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[3] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[4] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[5] - '0']);
          break;
        case 8:
          bars.Append(EanUpcEncoder.oddPatterns[digits[0] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[1] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[2] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[3] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[4] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[5] - '0']);
          break;
        case 9:
          bars.Append(EanUpcEncoder.oddPatterns[digits[0] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[1] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[2] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[3] - '0']);
          bars.Append(EanUpcEncoder.evenPatterns[digits[4] - '0']);
          bars.Append(EanUpcEncoder.oddPatterns[digits[5] - '0']);
          break;
      }
    }
    // UPC-E ends with a single six-module guard in place of the centre and end guards of the other
    // symbologies.
    bars.Append("010101");
    if (!this.IsNegativeOrientation()) {
      return bars.ToString();
    }
    return base.Reverse(bars);
  }
  
  // checks that every character is a digit
  private void ValidateDigits(string digits) {
    // An empty string passes unchanged, while a null string fails on Length; the length rules are
    // enforced later by EncodeBars.
    int index = 0;
    while (index < digits.Length) {
      // The non-short-circuit & evaluates both comparisons, which has no side effects here.
      if ((digits[index] >= '0') & (digits[index] <= '9')) {
        index++;
      } else {
        throw new System.ArgumentException("Invalid character(s). UPC/EAN Symbology supports only digits 0-9");
      }
    }
  }
  
  // 11 digit UPC-A code compressed to a 6 digit UPC-E code, the check digit is computed from the UPC-A code
  private string ConvertUpcAToUpcE(string digits, out string text) {
    // The check digit is taken from the full 11-digit UPC-A code before compression, so the UPC-E
    // symbol carries the same check digit as the UPC-A symbol.
    int checkDigit = this.CalculateCheckDigit(digits);
    // The first digit is passed on as the number system; values other than 0 or 1 are rejected
    // later, inside EncodeUpcE.
    int numberSystem = (digits[0] - 48);
    string manufacturerText = digits.Substring(1, 5);
    // Digits 1-5 are the manufacturer part and digits 6-10 the product part; they are parsed as
    // numbers only to test for trailing zeros and small sizes.
    int manufacturer = System.Convert.ToInt32(manufacturerText, null);
    string productText = digits.Substring(6, 5);
    int product = System.Convert.ToInt32(productText, null);
    System.Text.StringBuilder compressed = new System.Text.StringBuilder();
    // The rules are tried in order and the first match wins. For a manufacturer ending in 000, 100
    // or 200 with a product under 1000: the first two manufacturer digits, then the last three
    // product digits, then the third manufacturer digit. Example: 0 12000 00345 compresses to
    // 123450.
    if ((((manufacturer % 1000) == 0) | ((manufacturer % 1000) == 100) | ((manufacturer % 1000) == 200)) & (product < 1000)) {
      compressed.Append(manufacturerText, 0, 2);
      compressed.Append(productText, productText.Length - 3, 3);
      compressed.Append(manufacturerText[2]);
    } else {
      // Manufacturer ending in 00 and product under 100: the first three manufacturer digits, the
      // last two product digits and the marker 3, e.g. manufacturer 12300 with product 00045 gives
      // 123453.
      if (((manufacturer % 100) == 0) & (product < 100)) {
        compressed.Append(manufacturerText, 0, 3);
        compressed.Append(productText, productText.Length - 2, 2);
        compressed.Append('3');
      } else {
        // Manufacturer ending in 0 and product under 10: the first four manufacturer digits, the
        // last product digit and the marker 4.
        if (((manufacturer % 10) == 0) & (product < 10)) {
          compressed.Append(manufacturerText, 0, 4);
          compressed.Append(productText, productText.Length - 1, 1);
          compressed.Append('4');
        } else {
          // Otherwise the product must be 5-9: all five manufacturer digits followed by that
          // single digit, which then also serves as the last UPC-E digit.
          if ((product >= 5) & (product <= 9)) {
            compressed.Append(manufacturerText);
            compressed.Append(productText, productText.Length - 1, 1);
          } else {
            throw new System.ArgumentException("Specific UPC-A code can not be transformed to UPC-E");
          }
        }
      }
    }
    // The text is number system, the six compressed digits and the check digit, so eight digits in
    // all.
    text = numberSystem.ToString((IFormatProvider)null) + compressed.ToString() + checkDigit.ToString((IFormatProvider)null);
    return this.EncodeUpcE(numberSystem, checkDigit, compressed.ToString());
  }
  
  
  // 6 digit UPC-E code, the check digit is computed from its UPC-A expansion
  private string EncodeShortUpcE(string digits, out string text) {
    // EncodeBars only routes 6-digit input here, so this check holds for every call made from this
    // class.
    if (digits.Length != 6) {
      throw new System.ArgumentException("UPC-6 code must be 6 digits long");
    }
    System.Text.StringBuilder expanded = new System.Text.StringBuilder();
    // Short input always implies number system 0; the leading '0' here and the first argument to
    // EncodeUpcE both rely on that.
    expanded.Append('0');
    // The last digit selects how the six digits expand back to an 11-digit UPC-A form, reversing
    // the rules in ConvertUpcAToUpcE. Example: 123450 expands to 0 12 0 0000 345, giving
    // 01200000345.
    switch (digits[5]) {
      case '0':
      case '1':
      case '2':
        expanded.Append(digits, 0, 2);
        expanded.Append(digits[5]);
        expanded.Append("0000");
        expanded.Append(digits, 2, 3);
        break;
      // A last digit of 3 means three manufacturer digits followed by zeros, then a two-digit
      // product.
      case '3':
        expanded.Append(digits, 0, 3);
        expanded.Append("00000");
        expanded.Append(digits, 3, 2);
        break;
      case '4':
        expanded.Append(digits, 0, 4);
        expanded.Append("00000");
        expanded.Append(digits, 4, 1);
        break;
      // For a last digit of 5-9, the five leading digits, four zeros and the last digit; every
      // branch yields 11 digits, as CalculateCheckDigit expects for UPC-A.
      default:
        expanded.Append(digits, 0, 5);
        expanded.Append("0000");
        expanded.Append(digits, 5, 1);
        break;
    }
    // For 01200000345 the weighted digits 5,3,0,0,2,0 sum to 10, giving 30; the others add 5, for
    // a total of 35, so the check digit is 5 and the text is 01234505.
    int checkDigit = this.CalculateCheckDigit(expanded.ToString());
    text = '0' + digits + checkDigit.ToString((IFormatProvider)null);
    return this.EncodeUpcE(0, checkDigit, digits);
  }
  
  // Checks that the digits can be encoded in the given symbology
  public override void Validate(Solrimex.Barcodes.BarcodeStyle style, string digits) {
    // Runs the full encoding and discards the result, so an invalid input shows up as the
    // ArgumentException thrown by that code and a valid one returns silently.
    string text;
    this.EncodeBars(style, digits, out text);
  }
  
  // Builds the bar pattern: style - symbology, digits - number to encode, text - number with check digit
  private string EncodeBars(Solrimex.Barcodes.BarcodeStyle style, string digits, out string text) {
    // A style not handled by the switch falls through with an empty pattern and empty text rather
    // than an error.
    string bars = ""; // return value
    text = "";
    // Must come before the switch: every table lookup below subtracts '0' and would index outside
    // the tables for a non-digit.
    this.ValidateDigits(digits);
    
    switch (style) {
      case Solrimex.Barcodes.BarcodeStyle.Ean13:
      {
        if (digits.Length != 12)
          throw new System.ArgumentException("EAN-13 code must be 12 digits long");
        
        bars = this.EncodeEan13(digits, out text);
        break;
      }
      case Solrimex.Barcodes.BarcodeStyle.Ean8:
      {
        if (digits.Length != 7)
          throw new System.ArgumentException("EAN-8 code must be 7 digits long");

        bars = this.EncodeEan8(digits, out text);
        break;
      }
      case Solrimex.Barcodes.BarcodeStyle.UpcA:
      {
        if (digits.Length != 11) 
          throw new System.ArgumentException("UPC-A code must be 11 digits long");

        bars = this.EncodeUpcA(digits, out text);
        break;
      }
      case Solrimex.Barcodes.BarcodeStyle.UpcE:
      {
        // Both a 6-digit UPC-E code and an 11-digit UPC-A code are accepted, even though the
        // message names only six digits.
        if (digits.Length != 6 && digits.Length != 11) 
          throw new System.ArgumentException("UPC-E code must be 6 digits long");
        
        if (digits.Length == 11)
          bars = this.ConvertUpcAToUpcE(digits, out text);
        else
          bars = this.EncodeShortUpcE(digits, out text);
        break;
      }
    }
    return bars;
  }

  // Encodes and renders the digits, returns the number with check digit
  public override string Encode(Solrimex.Barcodes.BarcodeStyle style, string digits) {
    string text;
    // The caption passed to DrawBarcode is the input without its check digit, while the returned
    // text includes it.
    string caption = digits;
    string bars = this.EncodeBars(style, digits, out text);
    // ScaleFactor is reset to 1.0 before each drawing, so any value set on the base between calls
    // is overwritten here.
    base.ScaleFactor = 1.0f;
    this.DrawBarcode(caption, digits, bars);
    return text;
  }

  // Constructor
  public EanUpcEncoder() {
    base.ScaleFactor = 1.0f;
  }
  
  // Static constructor - Mapping decimal numbers 0 - 9 to corresponding bit patterns:
  // left hand odd parity, left hand even parity and right hand patterns
  static EanUpcEncoder() {
    // Entries are indexed by digit value; all three tables hold seven-character strings, one per
    // module, which keeps each symbol at a fixed width.
    EanUpcEncoder.oddPatterns = new string[] 
        {"0001101", 
         "0011001", 
         "0010011", 
         "0111101", 
         "0100011",
         "0110001", 
         "0101111", 
         "0111011", 
         "0110111", 
         "0001011"};
    
    // Each entry equals the matching rightPatterns entry reversed, so the two tables must be
    // changed together.
    EanUpcEncoder.evenPatterns = new string[] 
        {"0100111", 
         "0110011", 
         "0011011", 
         "0100001", 
         "0011101",
         "0111001", 
         "0000101", 
         "0010001", 
         "0001001", 
         "0010111"};
    
    // Each entry is the complement of the matching oddPatterns entry.
    EanUpcEncoder.rightPatterns = new string[] 
        {"1110010", 
         "1100110", 
         "1101100", 
         "1000010", 
         "1011100",
         "1001110", 
         "1010000", 
         "1000100", 
         "1001000", 
         "1110100"};
  }
}
