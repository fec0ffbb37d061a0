using System;
using System.Collections.Generic;

/// <summary>
/// PDF417 text compaction. Each character becomes a value 0-29 in one of four sub-modes (Alpha,
/// Lower, Mixed, Punctuation), with latch and shift values between them, and each pair of values
/// makes one codeword 30 * v1 + v2; an odd last value is padded with 29. The symbol starts in text
/// compaction Alpha, so no 900 latch is written. A character no sub-mode holds goes in a byte shift
/// (913, then the byte) when it is 0-255; above 255 it throws ArgumentException.
/// </summary>
internal class Pdf417TextEncoder
{
  private const int Alpha = 0;
  private const int Lower = 1;
  private const int Mixed = 2;
  private const int Punctuation = 3;

  /// <summary>
  /// Characters by value in each sub-mode. Space is 26 in Alpha, Lower and Mixed and is left out of
  /// these strings (see Code); Mixed 25 is the latch to Punctuation.
  /// </summary>
  private static readonly string[] Characters = new string[]
  {
    "ABCDEFGHIJKLMNOPQRSTUVWXYZ",
    "abcdefghijklmnopqrstuvwxyz",
    "0123456789&\r\t,:#-.$/+%*=^",
    ";<>@[\\]_`~!\r\t,:\n-.$/\"|*()?{}'"
  };

  /// <summary>
  /// The values that latch from one sub-mode (first index) to another (second index).
  /// </summary>
  private static readonly int[][][] Latches = new int[][][]
  {
    new int[][] { new int[0], new int[] { 27 }, new int[] { 28 }, new int[] { 28, 25 } },
    new int[][] { new int[] { 28, 28 }, new int[0], new int[] { 28 }, new int[] { 28, 25 } },
    new int[][] { new int[] { 28 }, new int[] { 27 }, new int[0], new int[] { 25 } },
    new int[][] { new int[] { 29 }, new int[] { 29, 27 }, new int[] { 29, 28 }, new int[0] }
  };

  /// <summary>
  /// Shift values: 27 in Lower shifts one character to Alpha, 29 in Alpha, Lower or Mixed shifts
  /// one character to Punctuation, and 913 shifts one byte.
  /// </summary>
  private const int AlphaShift = 27;
  private const int PunctuationShift = 29;
  private const int ByteShift = 913;

  public int[] Encode(
  string text)
  {
    List<int> codewords = new List<int>();
    List<int> values = new List<int>();
    int mode = Pdf417TextEncoder.Alpha;
    for (int i = 0; i < text.Length; i++)
    {
      char c = text[i];
      bool last = i + 1 == text.Length;
      if (this.Code(mode, c) >= 0)
      {
        values.Add(this.Code(mode, c));
      }
      else if (mode == Pdf417TextEncoder.Lower && c >= 'A' && c <= 'Z'
        && (last || text[i + 1] < 'A' || text[i + 1] > 'Z'))
      {
        // A lone capital: shifting costs one value, latching there and back three.
        values.Add(Pdf417TextEncoder.AlphaShift);
        values.Add(this.Code(Pdf417TextEncoder.Alpha, c));
      }
      else if (mode != Pdf417TextEncoder.Punctuation && this.Code(Pdf417TextEncoder.Punctuation, c) >= 0
        && (last || this.Code(mode, text[i + 1]) >= 0))
      {
        // A punctuation mark followed by a character of the current sub-mode.
        values.Add(Pdf417TextEncoder.PunctuationShift);
        values.Add(this.Code(Pdf417TextEncoder.Punctuation, c));
      }
      else
      {
        int target = Pdf417TextEncoder.Alpha;
        while (target <= Pdf417TextEncoder.Punctuation && this.Code(target, c) < 0)
        {
          target++;
        }
        if (target <= Pdf417TextEncoder.Punctuation)
        {
          values.AddRange(Pdf417TextEncoder.Latches[mode][target]);
          mode = target;
          values.Add(this.Code(mode, c));
        }
        else
        {
          if (c > 255)
          {
            throw new ArgumentException("Character '" + c + "' cannot be encoded in PDF417 text compaction.");
          }
          // The byte shift must start a codeword, so a pending half is padded with 29. In
          // Punctuation 29 is the latch to Alpha, which is then the sub-mode that resumes.
          if (values.Count % 2 != 0)
          {
            values.Add(29);
            if (mode == Pdf417TextEncoder.Punctuation)
            {
              mode = Pdf417TextEncoder.Alpha;
            }
          }
          this.Flush(values, codewords);
          codewords.Add(Pdf417TextEncoder.ByteShift);
          codewords.Add(c);
        }
      }
    }
    if (values.Count % 2 != 0)
    {
      values.Add(29);
    }
    this.Flush(values, codewords);
    return codewords.ToArray();
  }

  /// <summary>
  /// The value of c in the given sub-mode, or -1 when the sub-mode does not hold it.
  /// </summary>
  private int Code(
  int mode,
  char c)
  {
    if (c == ' ' && mode != Pdf417TextEncoder.Punctuation)
    {
      return 26;
    }
    return Pdf417TextEncoder.Characters[mode].IndexOf(c);
  }

  /// <summary>
  /// Moves the pending values, an even count, into codewords two at a time.
  /// </summary>
  private void Flush(
  List<int> values,
  List<int> codewords)
  {
    for (int i = 0; i < values.Count; i += 2)
    {
      codewords.Add(30 * values[i] + values[i + 1]);
    }
    values.Clear();
  }
}
