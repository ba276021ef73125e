using System;

namespace SyvoTo
{
	public partial class FenmenixLib
	{
#if REPEATED_MEMBERS // repeats the field that FenmenixLib.cs holds; that copy is built
		private string lastResult;
#endif
		/// <summary>
		/// Holds the input plus a fixed suffix from the string table, and is only set when
		/// FormatSegments finds no rule for the given length and pattern. A formatted return leaves
		/// the previous value in place.
		/// </summary>
		public string MapFromDB(string data)
		{
			// Decodes one character at a time, so the output always has the same length as the
			// input. An empty string returns an empty string, and a null argument throws when
			// Length is read.
			System.Text.StringBuilder ret = new System.Text.StringBuilder();
			char c;
			char t;
			int i = 0;
			while (i < data.Length)
			{
				c = data[i];
				// Any character with no branch below passes through unchanged. This means the
				// output cannot be reversed on its own: for example, stored 'V' (86) becomes '_',
				// but a stored '_' (95) also stays '_'.
				t = c;
				// The codes compared here are all distinct, so at most one branch fires and the
				// order of the chain does not change the result. For example, "#$1" decodes to
				// "01A".
				if (c == 33)
				{
					t = ' ';
				}
				else if (c == 35)
				{
					t = '0';
				}
				else if (c == 36)
				{
					t = '1';
				}
				else if (c == 37)
				{
					t = '2';
				}
				else if (c == 38)
				{
					t = '3';
				}
				else if (c == 40)
				{
					t = '4';
				}
				else if (c == 41)
				{
					t = '5';
				}
				else if (c == 42)
				{
					t = '6';
				}
				else if (c == 64)
				{
					t = '7';
				}
				else if (c == 94)
				{
					t = '8';
				}
				else if (c == 48)
				{
					t = '9';
				}
				else if (c == 49)
				{
					t = 'A';
				}
				else if (c == 50)
				{
					t = 'a';
				}
				else if (c == 51)
				{
					t = 'B';
				}
				else if (c == 52)
				{
					t = 'b';
				}
				else if (c == 53)
				{
					t = 'C';
				}
				else if (c == 54)
				{
					t = 'c';
				}
				else if (c == 55)
				{
					t = 'D';
				}
				else if (c == 56)
				{
					t = 'd';
				}
				else if (c == 57)
				{
					t = 'E';
				}
				else if (c == 97)
				{
					t = 'e';
				}
				else if (c == 65)
				{
					t = 'F';
				}
				else if (c == 66)
				{
					t = 'f';
				}
				else if (c == 98)
				{
					t = 'G';
				}
				else if (c == 67)
				{
					t = 'g';
				}
				else if (c == 99)
				{
					t = 'H';
				}
				else if (c == 68)
				{
					t = 'h';
				}
				else if (c == 100)
				{
					t = 'I';
				}
				else if (c == 69)
				{
					t = 'i';
				}
				else if (c == 101)
				{
					t = 'J';
				}
				else if (c == 102)
				{
					t = 'j';
				}
				else if (c == 70)
				{
					t = 'K';
				}
				else if (c == 103)
				{
					t = 'k';
				}
				else if (c == 71)
				{
					t = 'L';
				}
				else if (c == 104)
				{
					t = 'l';
				}
				else if (c == 72)
				{
					t = 'M';
				}
				else if (c == 105)
				{
					t = 'm';
				}
				else if (c == 73)
				{
					t = 'N';
				}
				else if (c == 106)
				{
					t = 'n';
				}
				else if (c == 74)
				{
					t = 'O';
				}
				else if (c == 107)
				{
					t = 'o';
				}
				else if (c == 75)
				{
					t = 'P';
				}
				else if (c == 108)
				{
					t = 'p';
				}
				else if (c == 76)
				{
					t = 'Q';
				}
				else if (c == 109)
				{
					t = 'q';
				}
				else if (c == 77)
				{
					t = 'R';
				}
				else if (c == 110)
				{
					t = 'r';
				}
				else if (c == 78)
				{
					t = 'S';
				}
				else if (c == 111)
				{
					t = 's';
				}
				else if (c == 79)
				{
					t = 'T';
				}
				else if (c == 112)
				{
					t = 't';
				}
				else if (c == 80)
				{
					t = 'U';
				}
				else if (c == 113)
				{
					t = 'u';
				}
				else if (c == 81)
				{
					t = 'V';
				}
				else if (c == 114)
				{
					t = 'v';
				}
				else if (c == 82)
				{
					t = 'W';
				}
				else if (c == 115)
				{
					t = 'w';
				}
				else if (c == 83)
				{
					t = 'X';
				}
				else if (c == 116)
				{
					t = 'x';
				}
				else if (c == 84)
				{
					t = 'Y';
				}
				else if (c == 117)
				{
					t = 'y';
				}
				else if (c == 85)
				{
					t = 'Z';
				}
				else if (c == 118)
				{
					t = 'z';
				}
				else if (c == 86)
				{
					t = '_';
				}
				ret.Append(t);
				i++;
			}
			return ret.ToString();
		}

		/// <summary>
		/// The case is chosen by the length argument, not by value.Length. Each case reads fixed
		/// positions of value and pattern with Substring, so a value or pattern shorter than the
		/// case expects throws ArgumentOutOfRangeException instead of falling back.
		/// </summary>
		private string FormatSegments(string value, string pattern, int length)
		{
			int index = length;
			// Within each case the tests run in order and the first match returns. Longer or more
			// specific pattern tests are placed before shorter prefix tests that would also match
			// the same pattern.
			switch (index)
			{
			case 4:
				// This branch depends on the third character of value as well as on the pattern.
				// Every later test in the case applies whether or not this one held.
				if (value.Substring(2, 1).Equals(Embedded.StringTable.GetString(5857)))
				{
					if (pattern.Substring(3, 1).Equals(Embedded.StringTable.GetString(5854)))
					{
						return value.Substring(0, 3) + Embedded.StringTable.GetString(5860) + value.Substring(3, 1) + Embedded.StringTable.GetString(4196);
					}
				}
				if (pattern.Substring(3).Equals(Embedded.StringTable.GetString(5854)))
				{
					return Embedded.StringTable.GetString(6051) + value.Substring(0, 3) + Embedded.StringTable.GetString(5880) + value.Substring(3) + Embedded.StringTable.GetString(4196);
				}
				break;
			case 5:
				// The two tests that follow share the same check on value. The exact pattern match
				// is tried first, and any other pattern slice that IsWithoutHyphen rejects is
				// caught by the second test.
				if (value.Substring(2, 1).Equals(Embedded.StringTable.GetString(5857)))
				{
					if (pattern.Substring(3, 2).Equals(Embedded.StringTable.GetString(5889)))
					{
						return value.Substring(0, 3) + Embedded.StringTable.GetString(4196) + value.Substring(3, 2) + Embedded.StringTable.GetString(4196);
					}
				}
				if (value.Substring(2, 1).Equals(Embedded.StringTable.GetString(5857)))
				{
					if (!IsWithoutHyphen(pattern.Substring(3, 2)))
					{
						return value.Substring(0, 3) + Embedded.StringTable.GetString(5860) + value.Substring(3, 1) + value.Substring(4, 1) + Embedded.StringTable.GetString(5880);
					}
				}
				// This test needs both the fifth pattern character to match and the fifth value
				// character not to match its table entry. Reordering it before the two tests above
				// would change which output wins for those values.
				if (pattern.Substring(4, 1).Equals(Embedded.StringTable.GetString(3179)) && !value.Substring(4, 1).Equals(Embedded.StringTable.GetString(6056)))
				{
					return Embedded.StringTable.GetString(6051) + value.Substring(0, 3) + Embedded.StringTable.GetString(5880) + value.Substring(3) + Embedded.StringTable.GetString(5880);
				}
				if (pattern.Substring(3).Equals(Embedded.StringTable.GetString(5889)))
				{
					return Embedded.StringTable.GetString(6051) + value.Substring(0, 3) + Embedded.StringTable.GetString(5873) + value.Substring(3) + Embedded.StringTable.GetString(4196);
				}
				break;
			case 6:
				if (value.Substring(2, 1).Equals(Embedded.StringTable.GetString(5857)))
				{
					if (pattern.Substring(3, 3).Equals(Embedded.StringTable.GetString(5894)))
					{
						return value.Substring(0, 3) + Embedded.StringTable.GetString(5880) + value.Substring(3, 3) + Embedded.StringTable.GetString(4196);
					}
				}
				if (value.Substring(2, 1).Equals(Embedded.StringTable.GetString(5857)))
				{
					if (!IsWithoutHyphen(pattern.Substring(3, 3)))
					{
						return value.Substring(0, 3) + Embedded.StringTable.GetString(4196) + value.Substring(3, 2) + value.Substring(5, 1) + Embedded.StringTable.GetString(5880);
					}
				}
				if (pattern.Substring(3).Equals(Embedded.StringTable.GetString(5894)))
				{
					return Embedded.StringTable.GetString(6051) + value.Substring(0, 3) + Embedded.StringTable.GetString(6051) + value.Substring(3) + Embedded.StringTable.GetString(4196);
				}
				if (pattern.Substring(3, 2).Equals(Embedded.StringTable.GetString(5889)))
				{
					return Embedded.StringTable.GetString(6051) + value.Substring(0, 3) + Embedded.StringTable.GetString(5873) + value.Substring(3) + Embedded.StringTable.GetString(5880);
				}
				if (pattern.Substring(3, 1).Equals(Embedded.StringTable.GetString(5854)))
				{
					return Embedded.StringTable.GetString(6051) + value.Substring(0, 3) + Embedded.StringTable.GetString(5880) + value.Substring(3) + Embedded.StringTable.GetString(5873);
				}
				break;
			case 7:
				// EndsWith looks at the whole pattern rather than a fixed slice, so for length 7
				// it is checked before the slice comparisons that start at index 3.
				if (pattern.EndsWith(Embedded.StringTable.GetString(5901)))
				{
					return Embedded.StringTable.GetString(6051) + value.Substring(0, 3) + ' ' + value.Substring(3) + Embedded.StringTable.GetString(4196);
				}
				if (pattern.Substring(3, 3).Equals(Embedded.StringTable.GetString(5894)))
				{
					return Embedded.StringTable.GetString(6051) + value.Substring(0, 3) + Embedded.StringTable.GetString(6051) + value.Substring(3) + Embedded.StringTable.GetString(5880);
				}
				if (pattern.Substring(3, 2).Equals(Embedded.StringTable.GetString(5889)))
				{
					return Embedded.StringTable.GetString(6051) + value.Substring(0, 3) + Embedded.StringTable.GetString(5873) + value.Substring(3) + Embedded.StringTable.GetString(5873);
				}
				if (pattern.Substring(3, 1).Equals(Embedded.StringTable.GetString(5854)))
				{
					return Embedded.StringTable.GetString(6051) + value.Substring(0, 3) + Embedded.StringTable.GetString(5880) + value.Substring(3) + Embedded.StringTable.GetString(6051);
				}
				break;
			case 8:
				if (pattern.EndsWith(Embedded.StringTable.GetString(5910)))
				{
					return Embedded.StringTable.GetString(6051) + value.Substring(0, 3) + value.Substring(3) + Embedded.StringTable.GetString(4196);
				}
				if (pattern.Substring(3, 4).Equals(Embedded.StringTable.GetString(5901)))
				{
					return Embedded.StringTable.GetString(6051) + value.Substring(0, 3) + ' ' + value.Substring(3) + Embedded.StringTable.GetString(5880);
				}
				if (pattern.Substring(3, 3).Equals(Embedded.StringTable.GetString(5894)))
				{
					return Embedded.StringTable.GetString(6051) + value.Substring(0, 3) + Embedded.StringTable.GetString(6051) + value.Substring(3) + Embedded.StringTable.GetString(5873);
				}
				if (pattern.Substring(3, 2).Equals(Embedded.StringTable.GetString(5889)))
				{
					return Embedded.StringTable.GetString(6051) + value.Substring(0, 3) + Embedded.StringTable.GetString(5873) + value.Substring(3) + Embedded.StringTable.GetString(6051);
				}
				if (pattern.Substring(3, 1).Equals(Embedded.StringTable.GetString(5854)))
				{
					return Embedded.StringTable.GetString(6051) + value.Substring(0, 3) + Embedded.StringTable.GetString(5880) + value.Substring(3) + ' ';
				}
				break;
			case 9:
				if (pattern.Substring(3, 5).Equals(Embedded.StringTable.GetString(5910)))
				{
					return Embedded.StringTable.GetString(6051) + value.Substring(0, 3) + value.Substring(3) + Embedded.StringTable.GetString(5880);
				}
				if (pattern.Substring(3, 4).Equals(Embedded.StringTable.GetString(5901)))
				{
					return Embedded.StringTable.GetString(6051) + value.Substring(0, 3) + ' ' + value.Substring(3) + Embedded.StringTable.GetString(5873);
				}
				if (pattern.Substring(3, 3).Equals(Embedded.StringTable.GetString(5894)))
				{
					return Embedded.StringTable.GetString(6051) + value.Substring(0, 3) + Embedded.StringTable.GetString(6051) + value.Substring(3) + Embedded.StringTable.GetString(6051);
				}
				if (pattern.Substring(3, 2).Equals(Embedded.StringTable.GetString(5889)))
				{
					return Embedded.StringTable.GetString(6051) + value.Substring(0, 3) + Embedded.StringTable.GetString(5873) + value.Substring(3) + ' ';
				}
				if (pattern.Substring(3, 1).Equals(Embedded.StringTable.GetString(5854)))
				{
					return Embedded.StringTable.GetString(6051) + value.Substring(0, 3) + Embedded.StringTable.GetString(5880) + value.Substring(3);
				}
				break;
			case 10:
				// From length 10 upward, each rule also requires the rest of the pattern after the
				// matched slice to fail IsWithoutHyphen. A matching prefix alone is not enough.
				if (pattern.Substring(3, 5).Equals(Embedded.StringTable.GetString(5910)) && !IsWithoutHyphen(pattern.Substring(8)))
				{
					return Embedded.StringTable.GetString(6051) + value.Substring(0, 3) + value.Substring(3) + Embedded.StringTable.GetString(5873);
				}
				if (pattern.Substring(3, 4).Equals(Embedded.StringTable.GetString(5901)))
				{
					if (!IsWithoutHyphen(pattern.Substring(7)))
					{
						return Embedded.StringTable.GetString(6051) + value.Substring(0, 3) + ' ' + value.Substring(3) + Embedded.StringTable.GetString(6051);
					}
				}
				if (pattern.Substring(3, 3).Equals(Embedded.StringTable.GetString(5894)))
				{
					if (!IsWithoutHyphen(pattern.Substring(6)))
					{
						return Embedded.StringTable.GetString(6051) + value.Substring(0, 3) + Embedded.StringTable.GetString(6051) + value.Substring(3) + ' ';
					}
				}
				if (pattern.Substring(3, 2).Equals(Embedded.StringTable.GetString(5889)) && !IsWithoutHyphen(pattern.Substring(5)))
				{
					return Embedded.StringTable.GetString(6051) + value.Substring(0, 3) + Embedded.StringTable.GetString(5873) + value.Substring(3);
				}
				break;
			case 11:
				if (pattern.Substring(3, 5).Equals(Embedded.StringTable.GetString(5910)))
				{
					if (!IsWithoutHyphen(pattern.Substring(8, 3)))
					{
						return Embedded.StringTable.GetString(6051) + value.Substring(0, 3) + value.Substring(3) + Embedded.StringTable.GetString(6051);
					}
				}
				if (pattern.Substring(3, 4).Equals(Embedded.StringTable.GetString(5901)))
				{
					if (!IsWithoutHyphen(pattern.Substring(7, 4)))
					{
						return Embedded.StringTable.GetString(6051) + value.Substring(0, 3) + ' ' + value.Substring(3) + ' ';
					}
				}
				if (pattern.Substring(3, 3).Equals(Embedded.StringTable.GetString(5894)))
				{
					if (!IsWithoutHyphen(pattern.Substring(6, 5)))
					{
						return Embedded.StringTable.GetString(6051) + value.Substring(0, 3) + Embedded.StringTable.GetString(6051) + value.Substring(3);
					}
				}
				break;
			case 12:
				if (pattern.Substring(3, 5).Equals(Embedded.StringTable.GetString(5910)))
				{
					if (!IsWithoutHyphen(pattern.Substring(8, 4)))
					{
						return Embedded.StringTable.GetString(6051) + value.Substring(0, 3) + value.Substring(3) + ' ';
					}
				}
				if (pattern.Substring(3, 4).Equals(Embedded.StringTable.GetString(5901)))
				{
					if (!IsWithoutHyphen(pattern.Substring(7, 5)))
					{
						return Embedded.StringTable.GetString(6051) + value.Substring(0, 3) + ' ' + value.Substring(3);
					}
				}
				break;
			case 13:
				if (pattern.Substring(3, 5).Equals(Embedded.StringTable.GetString(5910)))
				{
					if (!IsWithoutHyphen(pattern.Substring(8, 5)))
					{
						// Length 13 has a single rule, and it only adds a table prefix, with no
						// separator inside value.
						return Embedded.StringTable.GetString(6051) + value;
					}
				}
				break;
			}
			// This is reached when the length is outside 4 to 13 or when no test in the case
			// matched. The caller gets value back unchanged, and only lastResult records the miss.
			lastResult = value + Embedded.StringTable.GetString(6059);
			return value;
		}
	}
}
