using System.Collections.Generic;
using System.Numerics;

/// <summary>
/// PDF417 numeric compaction of an all-digit string: the 902 latch, then each group of up to 44
/// digits as the base-900 number of "1" followed by the group's digits, most significant first.
/// </summary>
internal class Pdf417TextCompactor
{
  public int[] Compact(
  string text)
  {
    List<int> codewords = new List<int>();
    codewords.Add(902);
    for (int start = 0; start < text.Length; start += 44)
    {
      string group = text.Substring(start, System.Math.Min(44, text.Length - start));
      BigInteger value = BigInteger.Parse("1" + group);
      List<int> digits = new List<int>();
      while (value > 0)
      {
        digits.Add((int)(value % 900));
        value /= 900;
      }
      digits.Reverse();
      codewords.AddRange(digits);
    }
    return codewords.ToArray();
  }
}
