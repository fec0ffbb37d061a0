using System.Collections.Generic;

/// <summary>
/// PDF417 byte compaction. The latch is 924 when the byte count is a multiple of 6 and 901
/// otherwise; each full group of six bytes becomes five base-900 codewords and the remaining bytes
/// one codeword each.
/// </summary>
internal class Pdf417ByteEncoder
{
  public int[] Encode(
  byte[] data)
  {
    List<int> codewords = new List<int>();
    codewords.Add(data.Length % 6 == 0 ? 924 : 901);
    int i = 0;
    while (i + 6 <= data.Length)
    {
      // Six bytes read as a 48-bit number, written as five base-900 digits, most significant
      // first.
      long value = 0;
      for (int j = 0; j < 6; j++)
      {
        value = (value << 8) | data[i + j];
      }
      int[] group = new int[5];
      for (int j = 4; j >= 0; j--)
      {
        group[j] = (int)(value % 900);
        value /= 900;
      }
      codewords.AddRange(group);
      i += 6;
    }
    for (; i < data.Length; i++)
    {
      codewords.Add(data[i]);
    }
    return codewords.ToArray();
  }
}
