// TEMPORARY placeholders so the build compiles; each is replaced by the real class.
internal class Pdf417TextEncoder { public int[] Encode(string text) { throw new System.NotImplementedException(); } }
internal class Pdf417TextCompactor { public int[] Compact(string text) { throw new System.NotImplementedException(); } }
internal class Pdf417ByteEncoder { public int[] Encode(byte[] data) { throw new System.NotImplementedException(); } }
internal static class Pdf417ErrorCorrection { public static int RecommendedLevel(int n) { throw new System.NotImplementedException(); } public static int CodewordCount(int level) { throw new System.NotImplementedException(); } public static int[] Coefficients(int level) { throw new System.NotImplementedException(); } }
internal static class Pdf417Codewords { public static int Lookup(int row, int value) { throw new System.NotImplementedException(); } }
