/// <summary>
/// PDF417 error correction sizes and the Reed-Solomon generator polynomial over GF(929) that
/// Pdf417.WriteErrorCorrection divides by.
/// </summary>
internal static class Pdf417ErrorCorrection
{
  /// <summary>
  /// The standard's recommended minimum level for a count of data codewords: up to 40 gives 2, up
  /// to 160 gives 3, up to 320 gives 4, and anything larger gives 5.
  /// </summary>
  public static int RecommendedLevel(
  int dataCodewords)
  {
    if (dataCodewords <= 40)
    {
      return 2;
    }
    if (dataCodewords <= 160)
    {
      return 3;
    }
    if (dataCodewords <= 320)
    {
      return 4;
    }
    return 5;
  }

  /// <summary>
  /// Level n adds 2^(n+1) correction codewords.
  /// </summary>
  public static int CodewordCount(
  int level)
  {
    return 1 << (level + 1);
  }

  /// <summary>
  /// The coefficients of (x - 3)(x - 3^2)...(x - 3^k), k = CodewordCount(level), modulo 929,
  /// highest degree first and without the leading 1, the order WriteErrorCorrection reads them.
  /// Level 0 gives x^2 - 12x + 27, so {917, 27}.
  /// </summary>
  public static int[] Coefficients(
  int level)
  {
    int k = Pdf417ErrorCorrection.CodewordCount(level);
    // poly[0] is the leading coefficient; poly[d] is that of x^(degree - d).
    int[] poly = new int[k + 1];
    poly[0] = 1;
    int root = 1;
    for (int i = 1; i <= k; i++)
    {
      root = root * 3 % 929;
      // Multiply the degree i - 1 polynomial in poly[0..i) by (x - root).
      for (int d = i; d > 0; d--)
      {
        poly[d] = (poly[d] + 929 - poly[d - 1] * root % 929) % 929;
      }
    }
    int[] coefficients = new int[k];
    System.Array.Copy(poly, 1, coefficients, 0, k);
    return coefficients;
  }
}
