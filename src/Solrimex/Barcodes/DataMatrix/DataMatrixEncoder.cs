/*
 * Converts a string or byte array into Data Matrix data codewords in the base class buffer, either
 * in one fixed mode or by switching modes as it goes. Encode dispatches to a single-mode method or
 * to EncodeAuto. EncodeAuto's loop asks SelectEncoding which mode to use at the current position,
 * using the cost estimate in LookAheadEncoding, writes any unlatch and latch, and then encodes one
 * unit in that mode. The fields text, position and currentEncoding are shared by every step and
 * reset at the start of each entry point that takes a string. Every entry point stores
 * codewordCount before its closing unlatch and then calls Pad.
 */
using System;
namespace Solrimex.Barcodes
{
public partial class DataMatrix
{
	internal class DataMatrixEncoder : DataMatrixEncoderBase, IDisposable
	{
		/// <summary>
		/// Mode the next step writes in. EncodeTriplets and EncodeEdifactGroup can drop it back to
		/// ASCII when they reach the end of the text.
		/// </summary>
		private SymbolEncoding currentEncoding = SymbolEncoding.ASCII;
		private string text = string.Empty;
		/// <summary>
		/// Index in text of the next character not yet encoded; each step advances it past the
		/// characters it used.
		/// </summary>
		private int position = 0;
		/// <summary>
		/// Characters written since the last Base256 latch in auto mode; FinishBase256 turns this
		/// count into the run's length prefix.
		/// </summary>
		private int base256Count = 0;
		/// <summary>
		/// Buffer index of the placeholder length codeword that SelectEncoding appends right after
		/// LatchBase256.
		/// </summary>
		private int base256LengthIndex = 0;
		/// <summary>
		/// Data codewords written before the closing unlatch and padding, as returned by
		/// CodewordCount.
		/// </summary>
		private int codewordCount = 0;
		private CharCodewordMapper c40Mapper = null;
		private CharCodewordMapper textMapper = null;
		private CharCodewordMapper x12Mapper = null;

		/// <summary>
		/// Turns one character into its C40, Text or X12 values; a shifted or upper-range character
		/// yields more than one value, and EncodeTriplets packs the values three at a time.
		/// </summary>
		private delegate int[] CharCodewordMapper(char ch);

		public DataMatrixEncoder()
		{
			// The three mappers are built once here so EncodeTriplets can be handed the one for
			// the current mode.
			this.c40Mapper = new CharCodewordMapper(this.MapC40Char);
			this.textMapper = new CharCodewordMapper(this.MapTextChar);
			this.x12Mapper = new CharCodewordMapper(this.MapX12Char);
		}
		public void Dispose()
		{
			// Clears codewords and the mapper delegates, so the instance cannot be used after
			// Dispose.
			this.codewords = null;
			this.text = string.Empty;
			this.c40Mapper = null;
			this.textMapper = null;
			this.x12Mapper = null;
		}
		public int CodewordCount()
		{
			return this.codewordCount;
		}
		/// <summary>
		/// Used only by LookAheadEncoding: space, digits and uppercase letters are the characters
		/// MapC40Char turns into a single value, which the estimate prices at two thirds of a
		/// codeword.
		/// </summary>
		private bool IsC40Char(char ch)
		{
			switch (ch)
			{
				case ' ':
				case '0':
				case '1':
				case '2':
				case '3':
				case '4':
				case '5':
				case '6':
				case '7':
				case '8':
				case '9':
				case 'A':
				case 'B':
				case 'C':
				case 'D':
				case 'E':
				case 'F':
				case 'G':
				case 'H':
				case 'I':
				case 'J':
				case 'K':
				case 'L':
				case 'M':
				case 'N':
				case 'O':
				case 'P':
				case 'Q':
				case 'R':
				case 'S':
				case 'T':
				case 'U':
				case 'V':
				case 'W':
				case 'X':
				case 'Y':
				case 'Z':
					return true;
			}
			return false;
		}
		/// <summary>
		/// Lowercase counterpart of IsC40Char for the cost estimate; MapTextChar gives each of
		/// these characters a single value.
		/// </summary>
		private bool IsTextChar(char ch)
		{
			switch (ch)
			{
				case ' ':
				case '0':
				case '1':
				case '2':
				case '3':
				case '4':
				case '5':
				case '6':
				case '7':
				case '8':
				case '9':
				case 'a':
				case 'b':
				case 'c':
				case 'd':
				case 'e':
				case 'f':
				case 'g':
				case 'h':
				case 'i':
				case 'j':
				case 'k':
				case 'l':
				case 'm':
				case 'n':
				case 'o':
				case 'p':
				case 'q':
				case 'r':
				case 's':
				case 't':
				case 'u':
				case 'v':
				case 'w':
				case 'x':
				case 'y':
				case 'z':
					return true;
			}
			return false;
		}
		/// <summary>
		/// Same set as IsC40Char. MapX12Char also accepts carriage return, '*' and '&gt;', but the
		/// estimate prices those as non-X12 characters.
		/// </summary>
		private bool IsX12Char(char ch)
		{
			switch (ch)
			{
				case ' ':
				case '0':
				case '1':
				case '2':
				case '3':
				case '4':
				case '5':
				case '6':
				case '7':
				case '8':
				case '9':
				case 'A':
				case 'B':
				case 'C':
				case 'D':
				case 'E':
				case 'F':
				case 'G':
				case 'H':
				case 'I':
				case 'J':
				case 'K':
				case 'L':
				case 'M':
				case 'N':
				case 'O':
				case 'P':
				case 'Q':
				case 'R':
				case 'S':
				case 'T':
				case 'U':
				case 'V':
				case 'W':
				case 'X':
				case 'Y':
				case 'Z':
					return true;
			}
			return false;
		}
		private bool IsEdifactChar(char ch)
		{
			// Space through '^', codes 32 to 94, which is the same range EncodeEdifactGroup
			// accepts.
			return ch >= ' ' && ch <= '^';
		}
		/// <summary>
		/// Estimates how many codewords each mode would need from the current position on, and
		/// returns the mode to use now. Costs can be fractional: two thirds of a codeword for one
		/// C40, Text or X12 value, three quarters for an EDIFACT character, and a half for a digit
		/// in ASCII.
		/// </summary>
		private SymbolEncoding LookAheadEncoding()
		{
			int index = this.position;
			int count = 0;
			double asciiCost = 0.0;
			double c40Cost = 1.0;
			double textCost = 1.0;
			double x12Cost = 1.0;
			double edifactCost = 1.0;
			double base256Cost = 1.25;
			// Start costs are what reaching each mode takes. From ASCII that is one latch
			// codeword; from any other mode an unlatch is added, so ASCII starts at 1 and the rest
			// at 2. Base256 carries a further quarter.
			if (this.currentEncoding != SymbolEncoding.ASCII)
			{
				asciiCost = 1.0;
				c40Cost = 2.0;
				textCost = 2.0;
				x12Cost = 2.0;
				edifactCost = 2.0;
				base256Cost = 2.25;
			}
			// The mode already latched needs no switch, so its cost starts at 0.
			switch (this.currentEncoding)
			{
				case SymbolEncoding.Base256:
					base256Cost = 0.0;
					break;
				case SymbolEncoding.EDIFACT:
					edifactCost = 0.0;
					break;
				case SymbolEncoding.Text:
					textCost = 0.0;
					break;
				case SymbolEncoding.X12:
					x12Cost = 0.0;
					break;
				case SymbolEncoding.C40:
					c40Cost = 0.0;
					break;
			}
			while (true)
			{
				// count reaches 4 while the fourth character is priced, so no early decision is
				// made on fewer than four characters. At the end of the text the loop leaves for
				// the rounded comparison below.
				count++;
				if (index == this.text.Length)
				{
					break;
				}
				char ch = this.text[index];
				// ASCII packs two digits into one codeword, so a digit adds a half. Any other
				// character first rounds up an unpaired half and then adds one, or two for codes
				// above 127. From ASCII, "1A" gives 0.5, then Ceiling(0.5) + 1 = 2.
				if (char.IsDigit(ch))
				{
					asciiCost += 0.5;
				}
				else if (ch <= 127)
				{
					asciiCost = Math.Ceiling(asciiCost) + 1.0;
				}
				else
				{
					asciiCost = Math.Ceiling(asciiCost) + 2.0;
				}
				if (this.IsC40Char(ch))
				{
					// A character outside the single-value set costs two values (4/3 codeword),
					// and a code above 127 costs four values through the upper shift.
					c40Cost += 0.6666666666666666;
				}
				else if (ch <= 127)
				{
					c40Cost += 1.3333333333333333;
				}
				else
				{
					c40Cost += 2.6666666666666665;
				}
				if (this.IsTextChar(ch))
				{
					textCost += 0.6666666666666666;
				}
				else if (ch <= 127)
				{
					textCost += 1.3333333333333333;
				}
				else
				{
					textCost += 2.6666666666666665;
				}
				if (this.IsX12Char(ch))
				{
					x12Cost += 0.6666666666666666;
				}
				else if (ch <= 127)
				{
					x12Cost += 3.3333333333333335;
				}
				else
				{
					x12Cost += 4.333333333333333;
				}
				if (this.IsEdifactChar(ch))
				{
					edifactCost += 0.75;
				}
				else if (ch <= 127)
				{
					edifactCost += 3.25;
				}
				else
				{
					edifactCost += 4.25;
				}
				// Base256 spends one codeword on every character, whatever its value.
				base256Cost += 1.0;
				if (count >= 4)
				{
					// After four characters a mode wins early only by a margin of one codeword.
					// ASCII wins ties at that margin, Base256 also wins once ASCII is at least one
					// codeword dearer, and C40 only has to match X12. If none wins, another
					// character is priced. From ASCII, "1234" gives ASCII 2, C40/Text/X12 about
					// 3.67, EDIFACT 4 and Base256 5.25, so ASCII is returned.
					if (asciiCost + 1.0 <= c40Cost && asciiCost + 1.0 <= textCost && asciiCost + 1.0 <= x12Cost && asciiCost + 1.0 <= edifactCost && asciiCost + 1.0 <= base256Cost)
					{
						return SymbolEncoding.ASCII;
					}
					if (base256Cost + 1.0 <= asciiCost || (base256Cost + 1.0 < textCost && base256Cost + 1.0 < x12Cost && base256Cost + 1.0 < edifactCost && base256Cost + 1.0 < c40Cost))
					{
						return SymbolEncoding.Base256;
					}
					if (edifactCost + 1.0 < c40Cost && edifactCost + 1.0 < textCost && edifactCost + 1.0 < x12Cost && edifactCost + 1.0 < asciiCost && edifactCost + 1.0 < base256Cost)
					{
						return SymbolEncoding.EDIFACT;
					}
					if (textCost + 1.0 < c40Cost && textCost + 1.0 < edifactCost && textCost + 1.0 < x12Cost && textCost + 1.0 < asciiCost && textCost + 1.0 < base256Cost)
					{
						return SymbolEncoding.Text;
					}
					if (x12Cost + 1.0 < c40Cost && x12Cost + 1.0 < edifactCost && x12Cost + 1.0 < textCost && x12Cost + 1.0 < asciiCost && x12Cost + 1.0 < base256Cost)
					{
						return SymbolEncoding.X12;
					}
					if (c40Cost + 1.0 < asciiCost && c40Cost + 1.0 < edifactCost && c40Cost + 1.0 < textCost && c40Cost + 1.0 < base256Cost && c40Cost <= x12Cost)
					{
						return SymbolEncoding.C40;
					}
				}
				index++;
			}
			// At the end of the text the costs are rounded up to whole codewords and compared
			// without a margin: ASCII wins ties, the next four modes need a strict minimum, and
			// C40 is the fallback. With no characters left, the current mode keeps cost 0 and is
			// returned.
			asciiCost = Math.Ceiling(asciiCost);
			c40Cost = Math.Ceiling(c40Cost);
			textCost = Math.Ceiling(textCost);
			x12Cost = Math.Ceiling(x12Cost);
			base256Cost = Math.Ceiling(base256Cost);
			edifactCost = Math.Ceiling(edifactCost);
			if (asciiCost <= c40Cost && asciiCost <= textCost && asciiCost <= x12Cost && asciiCost <= edifactCost && asciiCost <= base256Cost)
			{
				return SymbolEncoding.ASCII;
			}
			if (base256Cost < asciiCost && base256Cost < textCost && base256Cost < x12Cost && base256Cost < edifactCost && base256Cost < c40Cost)
			{
				return SymbolEncoding.Base256;
			}
			if (edifactCost < c40Cost && edifactCost < textCost && edifactCost < x12Cost && edifactCost < asciiCost && edifactCost < base256Cost)
			{
				return SymbolEncoding.EDIFACT;
			}
			if (textCost < c40Cost && textCost < edifactCost && textCost < x12Cost && textCost < asciiCost && textCost < base256Cost)
			{
				return SymbolEncoding.Text;
			}
			if (x12Cost < c40Cost && x12Cost < edifactCost && x12Cost < textCost && x12Cost < asciiCost && x12Cost < base256Cost)
			{
				return SymbolEncoding.X12;
			}
			return SymbolEncoding.C40;
		}
		private void SelectEncoding()
		{
			// Runs before every EncodeAuto step and writes nothing when the estimate keeps the
			// current mode, so a mode stays latched across steps.
			SymbolEncoding mode = this.LookAheadEncoding();
			if (mode != this.currentEncoding)
			{
				// Base256 has no unlatch and ends through its length prefix instead. ASCII needs
				// nothing before the next latch. EDIFACT unlatches with EdifactUnlatch.
				if (this.currentEncoding == SymbolEncoding.Base256)
				{
					this.FinishBase256();
				}
				else if (this.currentEncoding != SymbolEncoding.ASCII)
				{
					base.Append(this.currentEncoding == SymbolEncoding.EDIFACT ? CodewordValues.EdifactUnlatch << 2 : CodewordValues.Unlatch);
				}
				switch (mode)
				{
					case SymbolEncoding.X12:
						base.Append(CodewordValues.LatchX12);
						break;
					case SymbolEncoding.Text:
						base.Append(CodewordValues.LatchText);
						break;
					case SymbolEncoding.Base256:
						base.Append(CodewordValues.LatchBase256);
						// The 0 is a placeholder for the run's length, which FinishBase256 fills
						// in once the run ends; size - 1 is the placeholder's index.
						base.Append(0);
						this.base256Count = 0;
						this.base256LengthIndex = this.size - 1;
						break;
					case SymbolEncoding.EDIFACT:
						base.Append(CodewordValues.LatchEdifact);
						break;
					case SymbolEncoding.C40:
						base.Append(CodewordValues.LatchC40);
						break;
				}
				// The mode changes only after the leaving and entering codewords are written,
				// because the unlatch choice above reads the old mode.
				this.currentEncoding = mode;
			}
		}
		public int[] EncodeAuto(string value)
		{
			this.currentEncoding = SymbolEncoding.ASCII;
			this.text = value;
			this.position = 0;
			this.codewordCount = 0;
			// Each pass encodes one unit in the chosen mode: a character or digit pair in ASCII,
			// enough characters for whole groups of three values in C40, Text or X12, up to four
			// characters in EDIFACT, or one character in Base256. Those steps may also finish the
			// text in ASCII themselves.
			while (this.position < this.text.Length)
			{
				this.SelectEncoding();
				switch (this.currentEncoding)
				{
					case SymbolEncoding.ASCII:
						this.EncodeAsciiStep();
						break;
					case SymbolEncoding.C40:
						this.EncodeTriplets(this.c40Mapper);
						break;
					case SymbolEncoding.Text:
						this.EncodeTriplets(this.textMapper);
						break;
					case SymbolEncoding.X12:
						this.EncodeTriplets(this.x12Mapper);
						break;
					case SymbolEncoding.EDIFACT:
						this.EncodeEdifactGroup();
						// A reader returns to ASCII by itself within the symbol's last two
						// codewords, so a short tail is tried there before SelectEncoding unlatches.
						if (this.text.Length - this.position <= 2)
						{
							this.EncodeAsciiTail();
						}
						break;
					case SymbolEncoding.Base256:
						this.EncodeBase256Char();
						break;
				}
			}
			// A Base256 run still open at the end gets its placeholder length filled here, since
			// no later latch will do it.
			if (this.currentEncoding == SymbolEncoding.Base256)
			{
				this.FinishBase256();
			}
			// codewordCount is taken before the closing unlatch, so that value is not counted. As
			// in EncodeEdifact, EDIFACT unlatches only when the symbol has more than two codewords
			// left.
			this.codewordCount = this.size;
			if (this.currentEncoding != SymbolEncoding.ASCII && this.currentEncoding != SymbolEncoding.Base256 && (this.currentEncoding != SymbolEncoding.EDIFACT || base.ChooseSymbol(this.size).DataCodewords - this.size > 2))
			{
				base.Append(this.currentEncoding == SymbolEncoding.EDIFACT ? CodewordValues.EdifactUnlatch << 2 : CodewordValues.Unlatch);
			}
			this.Pad();
			return this.codewords;
		}
		/// <summary>
		/// A count below 250 fits one length value. A larger count uses two, count / 250 + 249 and
		/// count % 250, so 600 gives 251 and 100, filling the slot at base256LengthIndex and the
		/// one after it. The characters moved up one by the extra slot are randomised again for
		/// their new positions.
		/// </summary>
		private void FinishBase256()
		{
			if (this.base256Count < 250)
			{
				this.SetCodeword(base.Randomise255(this.base256Count, this.base256LengthIndex), this.base256LengthIndex);
				return;
			}
			// After OpenSlot the run's data codewords are treated as starting at
			// base256LengthIndex + 2, one index later than before.
			base.OpenSlot(this.base256LengthIndex);
			for (int k = this.base256LengthIndex + 2; k < this.size; k++)
			{
				// Each moved codeword was randomised for index k - 1. Subtracting Randomise255(0,
				// k - 1) modulo 256 recovers the plain value, which is then randomised for k.
				this.SetCodeword(base.Randomise255((this.codewords[k] - base.Randomise255(0, k - 1) + 256) % 256, k), k);
			}
			this.SetCodeword(base.Randomise255(this.base256Count / 250 + 249, this.base256LengthIndex), this.base256LengthIndex);
			this.SetCodeword(base.Randomise255(this.base256Count % 250, this.base256LengthIndex + 1), this.base256LengthIndex + 1);
		}
		private void EncodeBase256Char()
		{
			// size is the buffer index this codeword lands at, and the randomising uses it.
			int codeword = base.Randomise255(this.text[this.position], this.size);
			base.Append(codeword);
			this.position++;
			this.base256Count++;
		}
		private void EncodeDigitPair(int value)
		{
			if (value < 0 || value > 99)
			{
				throw new ArgumentException("Invalid value for Numeric Encodation.");
			}
			// Two digits become one codeword between 130 and 229; "42" gives 172.
			base.Append(value + 130);
		}
		private void EncodeAsciiChar(char ch)
		{
			// Characters 0 to 127 are written as value + 1. Characters 128 to 255 take
			// CodewordValues.UpperShift and then value - 127. Anything above 255 throws.
			if (ch >= '\0' && ch <= '\u007f')
			{
				// 'A' (65) is written as 66.
				base.Append(ch + '\u0001');
				return;
			}
			if (ch >= '\u0080' && ch <= 'ÿ')
			{
				base.Append(CodewordValues.UpperShift);
				base.Append(ch - '\u0080' + '\u0001');
				return;
			}
			throw new ArgumentException("Invalid Character for ASCII Encodation.");
		}
		private void EncodeAsciiStep()
		{
			// A digit pair is taken only when this character and the next are both digits. A lone
			// or final digit goes through EncodeAsciiChar, so "5" gives 54 while "57" gives 187.
			// The caller must leave position inside the text.
			if (!char.IsDigit(this.text[this.position]) || this.position >= this.text.Length - 1 || !char.IsDigit(this.text[this.position + 1]))
			{
				this.EncodeAsciiChar(this.text[this.position]);
			}
			else
			{
				int pair = Convert.ToInt32(this.text.Substring(this.position, 2));
				this.EncodeDigitPair(pair);
				// Together with the increment below, a digit pair moves position by two.
				this.position++;
			}
			this.position++;
		}
		private void EncodeTriplets(CharCodewordMapper mapper)
		{
			// Consumes characters until their values fill whole groups of three, then packs those
			// groups and moves position past them, so one call may use several characters when
			// shifts add values.
			int valueCount = 0;
			int consumed = 0;
			int[] values = new int[100];
			while (this.position + consumed < this.text.Length)
			{
				char ch = this.text[this.position + consumed];
				consumed++;
				int[] mapped = mapper(ch);
				if (valueCount + mapped.Length > values.Length)
				{
					int[] grown = new int[values.Length + 50];
					values.CopyTo(grown, 0);
					values = grown;
				}
				mapped.CopyTo(values, valueCount);
				valueCount += mapped.Length;
				if (valueCount % 3 == 0)
				{
					this.PackTriplets(values, valueCount);
					this.position += consumed;
					return;
				}
			}
			// If the text ends with two values pending outside X12, a 0 fills the third value.
			// "AB" in C40 gives 14, 15, 0, packed as 23001 and written as 89 and 217.
			if (valueCount % 3 == 2 && this.currentEncoding != SymbolEncoding.X12)
			{
				values[valueCount] = 0;
				valueCount++;
				this.PackTriplets(values, valueCount);
				this.position += consumed;
				return;
			}
			// Otherwise (one value left over, or X12 with two), the mode unlatches. The characters
			// of the unfinished group, which position still points at, are then written in ASCII
			// to the end of the text.
			base.Append(CodewordValues.Unlatch);
			this.currentEncoding = SymbolEncoding.ASCII;
			this.EncodeRemainingAscii();
		}
		private void PackTriplets(int[] values, int count)
		{
			for (int i = 0; i < count; i += 3)
			{
				int first = values[i];
				int second = values[i + 1];
				int third = values[i + 2];
				// Three values, each below 40, give 1 to 64000, which fits in two codewords
				// written high byte first.
				int packed = 1600 * first + 40 * second + third + 1;
				base.Append(packed / 256);
				base.Append(packed % 256);
			}
		}
		private int[] MapC40Char(char ch)
		{
			// Space, digits and uppercase letters get one value from 3 to 39. Other characters get
			// a shift value of 0, 1 or 2 followed by the character's value in that set. '0' gives
			// 4, 'A' gives 14, '!' gives 1, 0 and '`' gives 2, 0.
			int[] result = null;
			if (ch == ' ')
			{
				result = new int[] { 3 };
			}
			else if (ch >= '0' && ch <= '9')
			{
				result = new int[] { ch - 44 };
			}
			else if (ch >= 'A' && ch <= 'Z')
			{
				result = new int[] { ch - 51 };
			}
			else if (ch <= 31)
			{
				result = new int[] { 0, ch };
			}
			else if (ch >= '!' && ch <= '/')
			{
				result = new int[] { 1, ch - 33 };
			}
			else if (ch >= ':' && ch <= '@')
			{
				result = new int[] { 1, ch - 43 };
			}
			else if (ch >= '[' && ch <= '_')
			{
				result = new int[] { 1, ch - 69 };
			}
			else if (ch >= '`' && ch <= 127)
			{
				result = new int[] { 2, ch - 96 };
			}
			else if (ch > 127)
			{
				// Codes above 127 get 1, 30, then the values of the code minus 128, so code 193
				// gives 1, 30, 14.
				ch = (char)(ch - 128);
				int[] shifted = this.MapC40Char(ch);
				result = new int[2 + shifted.Length];
				result[0] = 1;
				result[1] = 30;
				for (int i = 0; i < shifted.Length; i++)
				{
					result[i + 2] = shifted[i];
				}
			}
			return result;
		}
		private int[] MapTextChar(char ch)
		{
			// Follows MapC40Char with the letter cases swapped: 'a' gives 14, while 'A' needs
			// shift 2 and gives 2, 1, and '{' gives 2, 27.
			int[] result = null;
			if (ch == ' ')
			{
				result = new int[] { 3 };
			}
			else if (ch >= '0' && ch <= '9')
			{
				result = new int[] { ch - 44 };
			}
			else if (ch >= 'a' && ch <= 'z')
			{
				result = new int[] { ch - 83 };
			}
			else if (ch <= 31)
			{
				result = new int[] { 0, ch };
			}
			else if (ch >= '!' && ch <= '/')
			{
				result = new int[] { 1, ch - 33 };
			}
			else if (ch >= ':' && ch <= '@')
			{
				result = new int[] { 1, ch - 43 };
			}
			else if (ch >= '[' && ch <= '_')
			{
				result = new int[] { 1, ch - 69 };
			}
			else if (ch == '`')
			{
				result = new int[] { 2, 0 };
			}
			else if (ch >= 'A' && ch <= 'Z')
			{
				result = new int[] { 2, ch - 65 + 1 };
			}
			else if (ch >= '{' && ch <= 127)
			{
				result = new int[] { 2, ch - 123 + 27 };
			}
			else if (ch > 127)
			{
				ch = (char)(ch - 128);
				int[] shifted = this.MapTextChar(ch);
				result = new int[2 + shifted.Length];
				result[0] = 1;
				result[1] = 30;
				for (int i = 0; i < shifted.Length; i++)
				{
					result[i + 2] = shifted[i];
				}
			}
			return result;
		}
		private int[] MapX12Char(char ch)
		{
			// Every X12 character is one value: carriage return 0, '*' 1, '>' 2, space 3, digits 4
			// to 13 and uppercase 14 to 39. Anything else throws.
			int[] array = new int[1];
			if (ch != '*')
			{
				if (ch != '>')
				{
					if (ch != '\r')
					{
						if (ch != ' ')
						{
							if (ch >= '0' && ch <= '9')
							{
								array[0] = ch - '0' + '\u0004';
							}
							else
							{
								if (ch >= 'A' && ch <= 'Z')
								{
									array[0] = ch - 'A' + '\u000e';
								}
								else
								{
									throw new ArgumentException("Not a ANSI X12 value");
								}
							}
						}
						else
						{
							array[0] = 3;
						}
					}
					else
					{
						array[0] = 0;
					}
				}
				else
				{
					array[0] = 2;
				}
			}
			else
			{
				array[0] = 1;
			}
			return array;
		}
		private void EncodeEdifactGroup()
		{
			// Takes up to four characters as six-bit values via ch & 63, so 'A' gives 1 and '0'
			// gives 48, then writes them as three codewords.
			int[] values = new int[4];
			int remaining = this.text.Length - this.position;
			// With at most two characters left, an ASCII tail is tried first.
			if (remaining <= 2 && this.EncodeAsciiTail())
			{
				return;
			}
			for (int index = 0; index < 4; index++)
			{
				// When the text ends, CodewordValues.EdifactUnlatch takes the next slot and the mode
				// returns to ASCII. Any slots after it stay 0.
				if (this.position == this.text.Length)
				{
					values[index] = CodewordValues.EdifactUnlatch;
					this.currentEncoding = SymbolEncoding.ASCII;
					break;
				}
				char ch = this.text[this.position];
				if (ch < ' ' || ch > '^')
				{
					throw new ArgumentException("Invalid character for EDIFACT Encodation.");
				}
				values[index] = ch & 63;
				this.position++;
			}
			// Four six-bit values make 24 bits, which become three codewords. After the unlatch
			// value, a zero third byte is not appended.
			int packed = values[0] << 18 | values[1] << 12 | values[2] << 6 | values[3];
			int codeword = (packed & 16711680) >> 16;
			base.Append(codeword);
			codeword = (packed & 65280) >> 8;
			base.Append(codeword);
			codeword = (packed & 255);
			if (codeword != 0 || this.currentEncoding == SymbolEncoding.EDIFACT)
			{
				base.Append(codeword);
			}
		}
		/// <summary>
		/// The ASCII tail is kept, with no EDIFACT unlatch, when it and any padding fill at most the
		/// two codewords left after the EDIFACT data. Otherwise, restoring size and position
		/// discards the trial.
		/// </summary>
		private bool EncodeAsciiTail()
		{
			int savedCount = this.size;
			int savedPosition = this.position;
			this.EncodeRemainingAscii();
			int count = this.size;
			DataMatrixSymbolInfo symbol = base.ChooseSymbol(count);
			// If 20 codewords stood before the tail, the tail adds two, and ChooseSymbol returns a
			// symbol of 22 data codewords, then 22 - 20 = 2 and the tail is kept.
			if (symbol.DataCodewords - savedCount <= 2)
			{
				this.currentEncoding = SymbolEncoding.ASCII;
				return true;
			}
			this.size = savedCount;
			this.position = savedPosition;
			return false;
		}
		private void EncodeRemainingAscii()
		{
			while (this.position < this.text.Length)
			{
				this.EncodeAsciiStep();
			}
		}
		private void EncodeAscii(string value)
		{
			// Fixed ASCII mode still packs digit pairs into single codewords.
			this.currentEncoding = SymbolEncoding.ASCII;
			this.text = value;
			this.position = 0;
			this.EncodeRemainingAscii();
			this.codewordCount = this.size;
			this.Pad();
		}
		private void EncodeEdifact(string value)
		{
			// The groups may end the text in ASCII themselves, through the in-group unlatch or the
			// ASCII tail, and then no closing unlatch follows.
			this.text = value;
			this.position = 0;
			this.currentEncoding = SymbolEncoding.EDIFACT;
			base.Append(CodewordValues.LatchEdifact);
			while (this.position < this.text.Length)
			{
				this.EncodeEdifactGroup();
			}
			this.codewordCount = this.size;
			if (this.currentEncoding == SymbolEncoding.EDIFACT)
			{
				int count = this.codewordCount;
				// The closing CodewordValues.EdifactUnlatch value is written only when the symbol's
				// DataCodewords exceed the count by more than two.
				if (base.ChooseSymbol(count).DataCodewords - count > 2)
				{
					int unlatch = CodewordValues.EdifactUnlatch << 2;
					base.Append(unlatch);
					this.currentEncoding = SymbolEncoding.ASCII;
				}
			}
			this.currentEncoding = SymbolEncoding.ASCII;
			this.Pad();
		}
		private void EncodeC40(string value)
		{
			// EncodeTriplets may already have unlatched and finished the text in ASCII, which is
			// why the closing Unlatch depends on currentEncoding.
			base.Append(CodewordValues.LatchC40);
			this.currentEncoding = SymbolEncoding.C40;
			this.text = value;
			this.position = 0;
			while (this.position < this.text.Length)
			{
				this.EncodeTriplets(this.c40Mapper);
			}
			this.codewordCount = this.size;
			if (this.currentEncoding != SymbolEncoding.ASCII)
			{
				base.Append(CodewordValues.Unlatch);
			}
			this.Pad();
		}
		private void EncodeText(string value)
		{
			// Same shape as EncodeC40, using Text values.
			base.Append(CodewordValues.LatchText);
			this.currentEncoding = SymbolEncoding.Text;
			this.text = value;
			this.position = 0;
			while (this.position < this.text.Length)
			{
				this.EncodeTriplets(this.textMapper);
			}
			this.codewordCount = this.size;
			if (this.currentEncoding != SymbolEncoding.ASCII)
			{
				base.Append(CodewordValues.Unlatch);
			}
			this.Pad();
		}
		private void EncodeX12(string value)
		{
			// Same shape as EncodeC40, using X12 values. A trailing group of one or two characters
			// is always finished in ASCII.
			base.Append(CodewordValues.LatchX12);
			this.currentEncoding = SymbolEncoding.X12;
			this.text = value;
			this.position = 0;
			while (this.position < this.text.Length)
			{
				this.EncodeTriplets(this.x12Mapper);
			}
			this.codewordCount = this.size;
			if (this.currentEncoding != SymbolEncoding.ASCII)
			{
				base.Append(CodewordValues.Unlatch);
			}
			this.Pad();
		}
		private void EncodeBase256(string value)
		{
			base.Append(CodewordValues.LatchBase256);
			this.currentEncoding = SymbolEncoding.Base256;
			this.text = value;
			this.position = 0;
			// The length is known up front, so the prefix is written before the data, each
			// codeword randomised for its own index, and no shift is needed afterwards; 300
			// characters give 250 and 50.
			int length = value.Length;
			if (length < 250)
			{
				int codeword = base.Randomise255(length, this.size);
				base.Append(codeword);
			}
			else
			{
				int codeword = base.Randomise255(length / 250 + 249, this.size);
				base.Append(codeword);
				codeword = base.Randomise255(length % 250, this.size);
				base.Append(codeword);
			}
			while (this.position < this.text.Length)
			{
				this.EncodeBase256Char();
			}
			this.codewordCount = this.size;
			this.Pad();
		}
		public int[] Encode(string value, SymbolEncoding encoding)
		{
			// Auto chooses modes per position through EncodeAuto; every other listed mode encodes
			// the whole value in that one mode.
			switch (encoding)
			{
				case SymbolEncoding.X12:
					this.EncodeX12(value);
					break;
				case SymbolEncoding.Text:
					this.EncodeText(value);
					break;
				case SymbolEncoding.Auto:
					this.EncodeAuto(value);
					break;
				case SymbolEncoding.Base256:
					this.EncodeBase256(value);
					break;
				case SymbolEncoding.EDIFACT:
					this.EncodeEdifact(value);
					break;
				case SymbolEncoding.C40:
					this.EncodeC40(value);
					break;
				case SymbolEncoding.ASCII:
					this.EncodeAscii(value);
					break;
			}
			return this.codewords;
		}
		public int[] EncodeBytes(byte[] data)
		{
			// Writes the bytes as one Base256 run with the same length prefix as EncodeBase256,
			// each codeword randomised for its index; currentEncoding, text and position are not
			// touched.
			int codeword = 0;
			int length = data.Length;
			base.Append(CodewordValues.LatchBase256);
			if (length < 250)
			{
				codeword = base.Randomise255(length, this.size);
				base.Append(codeword);
			}
			else
			{
				codeword = base.Randomise255(length / 250 + 249, this.size);
				base.Append(codeword);
				codeword = base.Randomise255(length % 250, this.size);
				base.Append(codeword);
			}
			for (int j = 0; j < length; j++)
			{
				codeword = base.Randomise255(data[j], this.size);
				base.Append(codeword);
			}
			this.codewordCount = this.size;
			this.Pad();
			return this.codewords;
		}
	}
}
}
