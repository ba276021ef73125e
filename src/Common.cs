/*
 * Gathers stateless static helpers that turn booleans, dates, money, fonts and page numbers into
 * display text, and that parse user or file text back into numbers, flags, dates and lengths. Most
 * methods stand alone and share only the Constants values, the NoDate sentinel and the FixEzStr
 * cleanup step. Parsers come in two styles. The Str2 methods throw an exception naming the
 * caller's reference text on bad input, while the Val and Parse methods return false and leave a
 * default in their out value. A few methods pack and unpack DOS date-time words and detect UTF-16
 * byte order marks.
 */
using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;

using System.IO;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;

using A = SyvoTo.My;

namespace SyvoTo
{
	// The purpose of this Common class is to have a fill set of functions that may be shared
	// by all the other classes of various different projects within this solution.

	public static partial class Common
	{
		#region Type Conversions

		/// <summary>
		/// Looks up the strYes or strNo resource by key and casts it to string, so the wording
		/// follows the resource set in use rather than being fixed here.
		/// </summary>
		public static string BoolToYesNo(bool value)
		{
			if (value)
			{
				return (string)A.Resources.GetObject("strYes");
			} // end if //
			return (string)A.Resources.GetObject("strNo");
		} // end BoolToYesNo //

		// 20 January 2010 - Added Yes and YN
		public static string BoolToYes(bool value)
		{
			// Unlike BoolToYesNo, false gives an empty string, so only true values show.
			if (value)
			{
				return (string)A.Resources.GetObject("strYes");
			} // end if //
			return string.Empty;
		} // end BoolToYes //

		public static string BoolToYN(bool value)
		{
			// Same as BoolToYesNo but with the single-letter strY and strN resources.
			if (value)
			{
				return (string)A.Resources.GetObject("strY");
			} // end if //
			return (string)A.Resources.GetObject("strN");
		} // end BoolToYN //

		/// <summary>
		/// The NoDate sentinel shows as an empty string; any other value uses the current culture's
		/// short date pattern.
		/// </summary>
		public static string D2D(DateTime value)
		{
			if (value == NoDate())
			{
				return string.Empty;
			} // end if //
			return value.ToString("d");
		} // end D2D //

		/// <summary>
		/// Zero returns Constants.Zero instead of a currency string; other values, including
		/// negatives, use the current culture's currency format.
		/// </summary>
		public static string C2C(decimal value)
		{
			if (value == 0.00M)
			{
				return Constants.Zero;
			} // end if //
			return value.ToString("c");
		} // end C2C //

		/// <summary>
		/// Splits at the first occurrence of delim only. For example, "a=b=c" with '=' returns "a"
		/// and sets secondValue to "b=c". With no delimiter the whole value comes back and
		/// secondValue is empty.
		/// </summary>
		public static string SplitOnce(string value, char delim, out string secondValue)
		{
			int index = 0;
			secondValue = string.Empty;
			while (index < value.Length)
			{
				if (value[index] == delim)
				{
					// A delimiter at the very start returns an empty first part and hands back the
					// whole input, delimiter included, as secondValue.
					if (index == 0)
					{
						secondValue = value;
						return string.Empty;
					} // end if //
					// A trailing delimiter returns everything before it and leaves secondValue
					// empty, so Substring is never called past the end.
					if (index + 1 == value.Length)
					{
						return value.Substring(0, index);
					} // end if //
					secondValue = value.Substring(index + 1);
					return value.Substring(0, index);
				} // end if //
				index++;
			} // end while //
			return value;
		} // end SplitOnce //

		/// <summary>
		/// Builds a Font from a report font spec, choosing the style from the Bold and Italic
		/// flags. The size is always 16 points, since this Font constructor measures in points, and
		/// the spec's Width, Height and Color are not used.
		/// </summary>
		public static Font FontSpec(ReportLib.FontSpecs value)
		{
			if ((value.Bold) && (value.Italic))
			{
				return new System.Drawing.Font(value.Name, 16, 
					System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic);
			} // end if //
			if ((value.Bold) && (!value.Italic))
			{
				return new Font(value.Name, 16, FontStyle.Bold);
			} // end if //
			if ((!value.Bold) && (value.Italic))
			{
				return new Font(value.Name, 16, FontStyle.Italic);
			} // end if //
			return new Font(value.Name, 16, FontStyle.Regular);
		} // end FontSpec //

		/// <summary>
		/// Reverse of the method above: copies the name and style, stores the font's point size in
		/// both Width and Height, and sets the colour to black whatever the source.
		/// </summary>
		public static ReportLib.FontSpecs FontSpec(Font value)
		{
			ReportLib.FontSpecs display;
			display = new ReportLib.FontSpecs();
			display.Color = Color.FromKnownColor(KnownColor.Black);
			display.Bold = value.Bold;
			display.Italic = value.Italic;
			display.Name = value.Name;
			display.Width = value.SizeInPoints;
			display.Height = display.Width;
			return display;
		} // end FontSpec //

		/// <summary>
		/// Maps 0 through 9 onto the 0 to 255 range; each returned value equals value times 25.5
		/// with the fraction dropped, so 3 gives 76. Any other input, including negatives and 10,
		/// gives 255.
		/// </summary>
		public static int Ten255(int value)
		{
			if (value == 0)
			{
				return 0;
			} // end if //
			if (value == 1)
			{
				return 25;
			} // end if //
			if (value == 2)
			{
				return 51;
			} // end if //
			if (value == 3)
			{
				return 76;
			} // end if //
			if (value == 4)
			{
				return 102;
			} // end if //
			if (value == 5)
			{
				return 127;
			} // end if //
			if (value == 6)
			{
				return 153;
			} // end if //
			if (value == 7)
			{
				return 178;
			} // end if //
			if (value == 8)
			{
				return 204;
			} // end if //
			if (value == 9)
			{
				return 229;
			} // end if //
			return 255;
		} // end Ten255 //

		/// <summary>
		/// Produces semicolon-separated text such as "Name;10pt;Bold;Italics", adding the Bold and
		/// Italics parts only when set; the number is font.Size as given.
		/// </summary>
		public static string GetFontAsText(Font font)
		{
			if ((font.Bold) && (font.Italic))
			{
				return string.Format("{0};{1}pt;Bold;Italics", font.Name, font.Size);
			}
			if ((font.Bold) && (!font.Italic))
			{
				return string.Format("{0};{1}pt;Bold", font.Name, font.Size);
			}
			if ((!font.Bold) && (font.Italic))
			{
				return string.Format("{0};{1}pt;Italics", font.Name, font.Size);
			}
			return string.Format("{0};{1}pt", font.Name, font.Size);
		} // end GetFontAsText //

		/// <summary>
		/// Replaces every Constants.HashCrLf occurrence with Constants.HtmlLineBreak and leaves all
		/// other text unchanged.
		/// </summary>
		public static string TextToEmailText(string text)
		{
			return text.Replace(Constants.HashCrLf, Constants.HtmlLineBreak);
		} // end TextToEmailText //
		#endregion

		#region String and Reporting Functions

		/// <summary>
		/// Formats value as a report date, optionally followed by a time. Each enum value is tested
		/// in its own if, so only the matching branch sets strDate, and a date format no branch
		/// handles leaves it empty. In these custom patterns the slash becomes the current
		/// culture's date separator, and month names come from that culture.
		/// </summary>
		public static string GetReportDate(Constants.DateFormat date, Constants.TimeFormat time, DateTime value)
		{
			string strDate = string.Empty;
			string strTime = string.Empty;

			// Unknown falls back to the culture's long date format rather than leaving the date
			// blank.
			if (date == Constants.DateFormat.Unknown)
			{
				strDate = value.ToLongDateString();
			}
			if (date == Constants.DateFormat.DefaultShort)
			{
				strDate = value.ToShortDateString();
			}
			if (date == Constants.DateFormat.MDY_Long)
			{
				strDate = value.ToString("MMMM d, yyyy");
			}
			if (date == Constants.DateFormat.MDY_Abbr)
			{
				strDate = value.ToString("MMM d, yyyy");
			}
			// The all-capitals ABBR variants upper-case the abbreviated month, so "Jan" becomes
			// "JAN"; the Abbr variants keep the culture's own casing.
			if (date == Constants.DateFormat.MDY_ABBR)
			{
				strDate = value.ToString("MMM d, yyyy").ToUpper();
			}
			// Z variants pad month and day to two digits (MM, dd), 2010 variants write four-digit
			// years and 10 variants write two-digit years.
			if (date == Constants.DateFormat.MDY_Z2010)
			{
				strDate = value.ToString("MM/dd/yyyy");
			}
			if (date == Constants.DateFormat.MDY_2010)
			{
				strDate = value.ToString("M/d/yyyy");
			}
			if (date == Constants.DateFormat.MDY_Z10)
			{
				strDate = value.ToString("MM/dd/yy");
			}
			if (date == Constants.DateFormat.MDY_10)
			{
				strDate = value.ToString("M/d/yy");
			}

			if (date == Constants.DateFormat.DMY_Long)
			{
				strDate = value.ToString("d MMMM, yyyy");
			}
			if (date == Constants.DateFormat.DMY_Abbr)
			{
				strDate = value.ToString("d MMM, yyyy");
			}
			if (date == Constants.DateFormat.DMY_ABBR)
			{
				strDate = value.ToString("d MMM, yyyy").ToUpper();
			}
			if (date == Constants.DateFormat.DMY_Z2010)
			{
				strDate = value.ToString("dd/MM/yyyy");
			}
			if (date == Constants.DateFormat.DMY_2010)
			{
				strDate = value.ToString("d/M/yyyy");
			}
			if (date == Constants.DateFormat.DMY_Z10)
			{
				strDate = value.ToString("dd/MM/yy");
			}
			if (date == Constants.DateFormat.DMY_10)
			{
				strDate = value.ToString("d/M/yy");
			}

			if (date == Constants.DateFormat.YMD_Long)
			{
				strDate = value.ToString("yyyy MMMM d");
			}
			if (date == Constants.DateFormat.YMD_Abbr)
			{
				strDate = value.ToString("yyyy MMM d");
			}
			if (date == Constants.DateFormat.YMD_ABBR)
			{
				strDate = value.ToString("yyyy MMM d").ToUpper();
			}
			if (date == Constants.DateFormat.YMD_Z2010)
			{
				strDate = value.ToString("yyyy/MM/dd");
			}
			if (date == Constants.DateFormat.YMD_2010)
			{
				strDate = value.ToString("yyyy/M/d");
			}
			if (date == Constants.DateFormat.YMD_Z10)
			{
				strDate = value.ToString("yy/MM/dd");
			}
			if (date == Constants.DateFormat.YMD_10)
			{
				strDate = value.ToString("yy/M/d");
			}

			if (date == Constants.DateFormat.YDM_Long)
			{
				strDate = value.ToString("yyyy d MMMM");
			}
			if (date == Constants.DateFormat.YDM_Abbr)
			{
				strDate = value.ToString("yyyy d MMM");
			}
			if (date == Constants.DateFormat.YDM_ABBR)
			{
				strDate = value.ToString("yyyy d MMM").ToUpper();
			}
			if (date == Constants.DateFormat.YDM_Z2010)
			{
				strDate = value.ToString("yyyy/dd/MM");
			}
			if (date == Constants.DateFormat.YDM_2010)
			{
				strDate = value.ToString("yyyy/d/M");
			}
			if (date == Constants.DateFormat.YDM_Z10)
			{
				strDate = value.ToString("yy/dd/MM");
			}
			if (date == Constants.DateFormat.YDM_10)
			{
				strDate = value.ToString("yy/d/M");
			}

			// TimeFormat values not handled below leave strTime empty, so only the date is
			// returned.
			if (time == Constants.TimeFormat.DefaultLong)
			{
				strTime = value.ToLongTimeString();
			}
			if (time == Constants.TimeFormat.DefaultShort)
			{
				strTime = value.ToShortTimeString();
			}

			if (time == Constants.TimeFormat.HHMM)
			{
				strTime = value.ToString("HH:mm");
			}
			if (time == Constants.TimeFormat.HHMM_AM)
			{
				// The _AM variants use 12-hour hours with the culture's AM/PM designator; the
				// others use 24-hour HH.
				strTime = value.ToString("hh:mm tt");
			}
			if (time == Constants.TimeFormat.HHMMSS)
			{
				strTime = value.ToString("HH:mm:ss");
			}
			if (time == Constants.TimeFormat.HHMMSS_AM)
			{
				strTime = value.ToString("hh:mm:ss tt");
			}

			// build final string for return
			if (strTime.Length > 0)
			{
				// Date and time are joined with Constants.SpaceDash; if strDate was left empty,
				// the result starts with that separator.
				return strDate + Constants.SpaceDash + strTime;
			} // end if //
			return strDate;
		} // end GetReportDate //

		// 30 November 2011 - added support for:
		// Constants.PageNumFormat.XdashY, Constants.PageNumFormat.XofY, and Constants.PageNumFormat.XSlashY
		public static string GetReportPages(Constants.PageNumFormat format, int current, int total)
		{
			// Builds page-number text from the current and total counts. For example, XofY with
			// current 3 and total 10 gives "3" + Constants.WordOf + "10". Formats that show only
			// the current page ignore total, and an unhandled format returns an empty string.
			if (format == Constants.PageNumFormat.DashXDash)
			{
				return Constants.SpaceDash + current.ToString(Constants.StringFormat) + Constants.SpaceDash;
			}
			if (format == Constants.PageNumFormat.Page)
			{
				return Constants.WordPage + current.ToString(Constants.StringFormat);
			}
			if (format == Constants.PageNumFormat.PageXofY)
			{
				return Constants.WordPage + current.ToString(Constants.StringFormat) + Constants.WordOf + total.ToString(Constants.StringFormat);
			}
			if (format == Constants.PageNumFormat.X)
			{
				return current.ToString(Constants.StringFormat);
			}
			if (format == Constants.PageNumFormat.XdashY)
			{
				return current.ToString(Constants.StringFormat) + Constants.SpaceDashSpace + total.ToString(Constants.StringFormat);
			}
			if (format == Constants.PageNumFormat.XofY)
			{
				return current.ToString(Constants.StringFormat) + Constants.WordOf + total.ToString(Constants.StringFormat);
			}
			if (format == Constants.PageNumFormat.XSlashY)
			{
				return current.ToString(Constants.StringFormat) + Constants.SpaceSlashSpace + total.ToString(Constants.StringFormat);
			}
			return string.Empty;
		} // end GetReportPages //

		/// <summary>
		/// Maps the report alignment onto a vertically centred ContentAlignment; anything other
		/// than Center or Right becomes MiddleLeft.
		/// </summary>
		public static ContentAlignment SetCtrlAlign(Constants.TextAlign align)
		{
			if (align == Constants.TextAlign.Center)
			{
				return ContentAlignment.MiddleCenter;
			} // end if //
			if (align == Constants.TextAlign.Right)
			{
				return ContentAlignment.MiddleRight;
			} // end if //
			return ContentAlignment.MiddleLeft;
		} // end SetCtrlAlign //

		/// <summary>
		/// Unpacks DOS 16-bit date and time words. In the time word, bits 0-4 hold seconds divided
		/// by two, bits 5-10 minutes and bits 11-15 hours; in the date word, bits 0-4 hold the day,
		/// 5-8 the month and 9-15 years since 1980. For example, time word 0x53CF gives hours 10,
		/// minutes 30 and a seconds field of 15, which is 10:30:30.
		/// </summary>
		public static DateTime Dos2DateTime(UInt16 date, UInt16 time)
		{
			int sec = (time & 0x1f) * 2;
			int min = (time & 0x7e0) >> 5;
			int hrs = (time & 0xf800) >> 11;

			int day = (date & 0x1f);
			int mon = (date & 0x1e0) >> 5;
			int yrs = (date & 0xfe00) >> 9;
			
			// A zero day or month, or a field beyond DateTime's range such as 62 seconds or hour
			// 25, makes the DateTime constructor throw ArgumentOutOfRangeException.
			return new DateTime(1980 + yrs, mon, day, hrs, min, sec);
		} // end Dos2DateTime //

		/// <summary>
		/// Same decoding for one 32-bit value whose high 16 bits are the date word and low 16 bits
		/// the time word, the layout DateTime2Dos produces.
		/// </summary>
		public static DateTime Dos2DateTime(UInt32 dateTime)
		{
			UInt16 date = (UInt16)(dateTime >> 16);
			UInt16 time = (UInt16)(dateTime & 0xffff);

			int sec = (time & 0x1f) * 2;
			int min = (time & 0x7e0) >> 5;
			int hrs = (time & 0xf800) >> 11;

			int day = (date & 0x1f);
			int mon = (date & 0x1e0) >> 5;
			int yrs = (date & 0xfe00) >> 9;
			
			return new DateTime(1980 + yrs, mon, day, hrs, min, sec);
		} // end Dos2DateTime //

		/// <summary>
		/// Packs a DateTime into that 32-bit layout. Subtraction binds tighter than &amp;, so the
		/// seven-bit mask applies to Year minus 1980, and only years 1980 to 2107 survive a round
		/// trip. Seconds are halved, so an odd second comes back one less after Dos2DateTime.
		/// </summary>
		public static UInt32 DateTime2Dos(DateTime date)
		{
			return (UInt32)(((date.Year - 1980 & 0x7f) << 25) |
				((date.Month            & 0x0f) << 21) |
				((date.Day              & 0x1f) << 16) |
				((date.Hour             & 0x1f) << 11) |
				((date.Minute           & 0x3f) << 5)  |
				 (date.Second           >> 1));
		} // end DateTime2Dos //

		/// <summary>
		/// Reports whether the file starts with a UTF-16 byte order mark, FF FE for little-endian
		/// or FE FF for big-endian. A UTF-8 mark, a file shorter than two bytes (ReadByte returns
		/// -1) or any error opening or reading the file gives false.
		/// </summary>
		public static bool IsFileUnicode(string fileName)
		{
			FileStream reader = null;
			try
			{
				reader = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read, 16384);
				int byte0 = reader.ReadByte();
				int byte1 = reader.ReadByte();
				// The stream is closed before the checks, so the file is released whichever branch
				// returns.
				reader.Close();
				reader.Dispose();
				reader = null;
				if ((byte0 == 0xff) && (byte1 == 0xfe))
				{
					return true;
				}
				if ((byte0 == 0xfe) && (byte1 == 0xff))
				{
					return true;
				}
				return false;
			}
			catch
			{
				// If the exception came after opening, the stream is still open, so it is closed
				// here before reporting false.
				if (reader != null)
				{
					reader.Close();
					reader.Dispose();
					reader = null;
				} // end if //
				return false;
			} // end try-catch //
		} // end IsFileUnicode //

		public static string AngledValue(string value, out int rightAngle)
		{
			rightAngle = -1;
			int left = value.IndexOf('<');
			int right = value.IndexOf('>');
			// Missing brackets, or a first '>' before the first '<', return empty text with
			// rightAngle left at -1, even if a well-formed pair appears later.
			if ((left < 0) || (right < 0) || (right <= left))
			{
				return string.Empty;
			} // end if //
			left++;
			rightAngle = right;
			return value.Substring(left, right - left).Trim();
		} // end AngledValue //
		#endregion

		#region Numbers and Counts

		/// <summary>
		/// Parses a decimal after FixEzStr; empty text or text equal to Constants.Zero returns 0
		/// without parsing.
		/// </summary>
		public static decimal GetDecimal(string value)
		{
			System.Globalization.NumberFormatInfo currencyInfo = System.Globalization.NumberFormatInfo.CurrentInfo;
			string decimalSeparator = currencyInfo.CurrencyDecimalSeparator;

			value = FixEzStr(value);

			if ((value.Length == 0) || (value.Equals(Constants.Zero)))
			{
				return 0.00M;
			} // end if //
			// Each Constants.Period is replaced with the culture's currency decimal separator
			// before decimal.Parse, which reads with the current culture. In a culture using a
			// comma, "12.50" becomes "12,50" and parses as 12.5. Text that still isn't a number
			// makes Parse throw FormatException.
			value = value.Replace(Constants.Period, decimalSeparator);
			return decimal.Parse(value);
		} // end GetDecimal //

		/// <summary>
		/// Same steps as GetDecimal, but yields a double through double.Parse.
		/// </summary>
		public static double GetNumber(string value)
		{
			System.Globalization.NumberFormatInfo currencyInfo = System.Globalization.NumberFormatInfo.CurrentInfo;
			string decimalSeparator = currencyInfo.CurrencyDecimalSeparator;

			value = FixEzStr(value);

			if ((value.Length == 0) || (value.Equals(Constants.Zero)))
			{
				return 0.00;
			} // end if //
			value = value.Replace(Constants.Period, decimalSeparator);
			return double.Parse(value);
		} // end GetNumber //

		/// <summary>
		/// Reads a "major.minor" string into two shorts: "7.3" gives 7 and 3, and "12" gives 12 and
		/// 0. Other shapes fall back to zeros: "1.2.3" and "5." give 0 and 0, a major part that
		/// isn't a short gives 0, and a bad minor part resets both.
		/// </summary>
		public static void VS2Version(string value, out short major, out short minor)
		{
			major = 0;
			minor = 0;
			if (value.Length > 0)
			{
				if (value.IndexOf('.') >= 0)
				{
					string[] wordData = value.Split('.');
					if (wordData.Length == 2)
					{
						if (wordData[0].Length > 0)
						{
							if (wordData[1].Length > 0)
							{
								if (!short.TryParse(wordData[0], out major))
								{
									major = 0;
									return;
								} // end if //
								if (!short.TryParse(wordData[1], out minor))
								{
									major = 0;
									minor = 0;
									return;
								} // end if //
							} // end if //
						} // end if //
					} // end if //
				}
				else
				{
					if (!short.TryParse(value, out major))
					{
						major = 0;
					} // end if //
				} // end if-else //

			} // end if //
		} // end VS2Version //

		/// <summary>
		/// Null or empty gives an empty string. Otherwise outer whitespace is removed before
		/// cutting to maxLen characters, so "  abcdef " with maxLen 3 gives "abc".
		/// </summary>
		public static string TrimString(string value, int maxLen)
		{
			if (string.IsNullOrEmpty(value))
			{
				return string.Empty;
			} // end if //

			value = value.Trim();
			int totalLen = value.Length;
			if (totalLen > maxLen)
			{
				return value.Substring(0, maxLen);
			} // end if //
			return value;
		} // end TrimString //

		/// <summary>
		/// Returns the "\\server" part of a UNC path, so "\\server\share\dir" gives "\\server".
		/// Paths not starting with two backslashes, and UNC paths with no separator after the
		/// server name, come back unchanged.
		/// </summary>
		public static string GetUNCRoot(string path)
		{
			if (!path.StartsWith(@"\\"))
			{
				return path;
			}

			int index = 2;
			// The scan starts after the leading two backslashes and stops at the next
			// DirectorySeparatorChar, which is a backslash on Windows.
			while (index < path.Length && path[index] != System.IO.Path.DirectorySeparatorChar)
			{
				index++;
			}

			if (index == path.Length)
			{
				return path;
			}

			return path.Substring(0, index);
		} // end GetUNCRoot //

		/// <summary>
		/// The Str2 parsers share one contract. Blank or whitespace-only text yields zero, and text
		/// that fails to parse throws an Exception whose message is reference, then
		/// Constants.Spaces3, then the raw value, so the caller can name the bad field. This one
		/// also rejects negative prices.
		/// </summary>
		public static decimal Str2Price(string value, string reference)
		{
			if (value.Trim().Length == 0)
			{
				return 0.00M;
			} // end if //
			decimal result;
			if (!decimal.TryParse(value, out result) || (result < 0.00M))
			{
				throw new System.Exception(reference + Constants.Spaces3 + value);
			} // end if //
			return result;
		} // end Str2Price //

		public static double Str2Double(string value, string reference)
		{
			if (value.Trim().Length == 0)
			{
				return 0.00;
			} // end if //
			// Unlike the other Str2 number parsers, negative values are accepted here.
			double result;
			if (!double.TryParse(value, out result))
			{
				throw new System.Exception(reference + Constants.Spaces3 + value);
			} // end if //
			return result;
		} // end Str2Double //

		public static short Str2Short(string value, string reference)
		{
			if (value.Trim().Length == 0)
			{
				return 0;
			} // end if //
			short result;
			// Values outside the Int16 range fail TryParse and therefore throw, as do negatives.
			if (!Int16.TryParse(value, out result) || (result < 0))
			{
				throw new System.Exception(reference + Constants.Spaces3 + value);
			} // end if //
			return result;
		} // end Str2Short //

		public static long Str2Long(string value, string reference)
		{
			if (value.Trim().Length == 0)
			{
				return 0;
			} // end if //
			long result;
			// Negative longs throw just like unparsable text.
			if (!Int64.TryParse(value, out result) || (result < 0))
			{
				throw new System.Exception(reference + Constants.Spaces3 + value);
			} // end if //
			return result;
		} // end Str2Long //

		public static bool Str2Bool(string value, string reference)
		{
			string trn = value.Trim();
			int len = trn.Length;
			if (len == 0)
			{
				return false;
			} // end if //

			// Matching ignores case because the text is upper-cased and trimmed before the switch.
			// The error message carries the original untrimmed value and uses
			// Constants.SpaceColonSpace rather than Spaces3.
			string val = value.ToUpper();
			string trv = val.Trim();

			switch (trv)
			{
				case Constants.True:
				case Constants.One:
				case Constants.Yes:
				case Constants.Y:
					return true;
				case Constants.False:
				case Constants.Zero:
				case Constants.No:
				case Constants.N:
					return false;
				default:
					string message;
					message = reference + Constants.SpaceColonSpace + value;
					throw new System.Exception(message);
			} // end switch //
		} // end Str2Bool //

		/// <summary>
		/// Expects exactly eight characters in yyyyMMdd order, and any other length returns the
		/// NoDate sentinel. Non-digit text makes int.Parse throw FormatException, and an impossible
		/// month or day makes the DateTime constructor throw.
		/// </summary>
		public static DateTime Str2Date(string date)
		{
			if (date.Length != 8)
			{
				return NoDate();
			} // end if //
			string yyyy = date.Substring(0, 4);
			string mm = date.Substring(4, 2);
			string dd = date.Substring(6);
			int year = int.Parse(yyyy);
			int month = int.Parse(mm);
			int day = int.Parse(dd);
			return new DateTime(year, month, day);
		} // end Str2Date //

		/// <summary>
		/// Wraps Str2Date and returns its result as culture short-date text, giving empty text
		/// instead of the sentinel when the length is not eight.
		/// </summary>
		public static string Str2DateQ(string date)
		{
			if (date.Length != 8)
			{
				return string.Empty;
			} // end if //
			DateTime dt = Str2Date(date);
			return dt.ToString("d");
		} // end Str2DateQ //

		/// <summary>
		/// True only for non-empty text made entirely of ASCII 0 to 9; digits from other scripts
		/// count as non-digits.
		/// </summary>
		public static bool AllDigits(string value)
		{
			if (value.Length == 0)
			{
				return false;
			} // end if //
			for (int index = 0; index < value.Length; index++)
			{
				if ((value[index] < '0') || (value[index] > '9'))
				{
					return false;
				} // end if //
			}

			return true;
		} // end AllDigits //

		/// <summary>
		/// Parses the leading run of ASCII digits, so "123abc" gives 123. It returns -1 when the
		/// text is empty, starts with a non-digit, or the run is 20 digits or longer. A 19-digit
		/// run above long.MaxValue makes long.Parse throw OverflowException.
		/// </summary>
		public static long StartDigits(string value)
		{
			if (value.Length == 0)
			{
				return -1;
			} // end if //
			for (int i = 0; i < value.Length; i++)
			{
				if (value[i] < '0' || value[i] > '9')
				{
					if (i > 0 && i < 20)
					{
						return long.Parse(value.Substring(0, i));
					} // end if //
					return -1;
				} // end if //
			} // end for //

			if (value.Length < 20)
			{
				return long.Parse(value);
			} // end if //
			return -1;
		} // end StartDigits //

		/// <summary>
		/// Counts ASCII digits anywhere in the text, so "a1b22" gives 3.
		/// </summary>
		public static int TotalDigits(string inStr)
		{
			int count = 0;
			int i = 0;
			while (i < inStr.Length)
			{
				if (inStr[i] >= '0')
				{
					if (inStr[i] <= '9')
					{
						count++;
					} // end if //
				} // end if //
				i++;
			} // end while //
			return count;
		} // end TotalDigits //

		public static bool ValidEMail(string inStr)
		{
			const string strRegex = @"^(?<user>[^@]+)@(?<host>.+)$";
			Regex re = new Regex(strRegex);
			return re.IsMatch(inStr);
		} // end ValidEMail //
		#endregion

		#region Validations

		/// <summary>
		/// Tests exact, case-insensitive equality of value with any comma-separated item, not
		/// substring containment: "ye" against "YES,NO" is false. Items are not trimmed, so "NO"
		/// does not match the item " NO" in "YES, NO".
		/// </summary>
		public static bool ContainsAny(string value, string contains)
		{
			string terms = contains.ToUpper();
			string[] conditions = terms.Split(',');
			value = value.ToUpper();
			foreach (string condition in conditions)
			{
				if (value.Equals(condition))
				{
					return true;
				} // end if //
			} // end foreach //
			return false;
		} // end ContainsAny //

		/// <summary>
		/// True when value is not blank, parses as an int and lies within minValue to maxValue
		/// inclusive. On a range failure intValue still holds the parsed number; on a parse failure
		/// it is 0.
		/// </summary>
		public static bool ValInteger(string value, out int intValue, int minValue, int maxValue)
		{
			intValue = 0;
			if (value.Trim().Length == 0)
			{
				return false;
			} // end if //
			if (!int.TryParse(value, out intValue))
			{
				return false;
			} // end if //
			if ((intValue < minValue) || (intValue > maxValue))
			{
				return false;
			} // end if //
			return true;
		} // end ValInteger //

		/// <summary>
		/// Short counterpart of ValInteger with the same inclusive range and out-value behaviour;
		/// numbers beyond the Int16 range fail parsing.
		/// </summary>
		public static bool ValShort(string value, out short shortValue, short minValue, short maxValue)
		{
			shortValue = 0;
			if (value.Trim().Length == 0)
			{
				return false;
			} // end if //
			if (!short.TryParse(value, out shortValue))
			{
				return false;
			} // end if //
			if ((shortValue < minValue) || (shortValue > maxValue))
			{
				return false;
			} // end if //
			return true;
		}

		/// <summary>
		/// Alphanumeric names must be non-empty, use only ASCII letters, digits, underscore, hyphen
		/// or space, and begin with a letter. So "Total_2" passes and "2Total" fails.
		/// </summary>
		public static bool ValFieldName(string value, Constants.FieldNameTypes type)
		{
			char t;
			if (type == Constants.FieldNameTypes.Alphanumeric)
			{
				foreach (char c in value)
				{
					if ((c >= 'A') && (c <= 'Z'))
					{
						continue;
					} // end if //
					if ((c >= 'a') && (c <= 'z'))
					{
						continue;
					} // end if //
					if ((c >= '0') && (c <= '9'))
					{
						continue;
					} // end if //
					if ((c == '_') || (c == '-') || (c == ' '))
					{
						continue;
					} // end if //
					return false;
				} // end foreach //

				// The length check comes after the loop because an empty string passes the loop
				// untouched, and value[0] would otherwise throw.
				if (value.Length == 0)
				{
					return false;
				} // end if //

				t = value[0];
				if ((t >= 'a') && (t <= 'z'))
				{
					return true;
				} // end if //

				if ((t >= 'A') && (t <= 'Z'))
				{
					return true;
				} // end if //
			}
			else
			{
				// File names pass when they contain none of the platform's invalid file-name
				// characters; an empty name passes too.
				if (type == Constants.FieldNameTypes.FileNames)
				{
					char[] charData = System.IO.Path.GetInvalidFileNameChars();
					foreach (char c in charData)
					{
						if (value.IndexOf(c) >= 0)
						{
							return false;
						} // end if //
					}
					return true;
				}
				else if (type == Constants.FieldNameTypes.ListItems)
				{
					// List items pass unless they contain a control character; an empty item
					// passes.
					foreach (char c in value)
					{
						if (char.IsControl(c))
						{
							return false;
						} // end if //
						if (c == Constants.Tab)
						{
							return false;
						} // end if //
					}

					return true;
				}
			} // end if-else //

			// Reached by any other type, and by Alphanumeric names whose first character is not a
			// letter.
			return false;
		} // end ValFieldName //
		#endregion

		#region Mad Hatters

		/// <summary>
		/// Parses a length with an optional unit suffix into millimetres: 2.5 inches gives 63.5 and
		/// 72 points gives 25.4. The text is trimmed and upper-cased first, so suffixes match
		/// regardless of case. With no recognised suffix, the number is taken as millimetres.
		/// </summary>
		public static bool ParseUnit(string inValue, out double outValue)
		{
			outValue = 0.00;
			Constants.MeasureUnit unit = Constants.MeasureUnit.MM;
			int origLen = inValue.Length;
			inValue = inValue.Trim().ToUpper();
			origLen = inValue.Length;
			// Suffixes are tested in this order and only the first match is stripped, cutting two
			// or three characters to match the suffix checked.
			if (inValue.EndsWith(Constants.CM))
			{
				unit = Constants.MeasureUnit.CM;
				inValue = inValue.Substring(0, origLen - 2);
			}
			else if (inValue.EndsWith(Constants.CMS))
			{
				unit = Constants.MeasureUnit.CM;
				inValue = inValue.Substring(0, origLen - 3);
			}
			else if (inValue.EndsWith(Constants.MM))
			{
				unit = Constants.MeasureUnit.MM;
				inValue = inValue.Substring(0, origLen - 2);
			}
			else if (inValue.EndsWith(Constants.MMS))
			{
				unit = Constants.MeasureUnit.MM;
				inValue = inValue.Substring(0, origLen - 3);
			}
			else if (inValue.EndsWith(Constants.In))
			{
				unit = Constants.MeasureUnit.Inch;
				inValue = inValue.Substring(0, origLen - 2);
			}
			else if (inValue.EndsWith(Constants.Ins))
			{
				unit = Constants.MeasureUnit.Inch;
				inValue = inValue.Substring(0, origLen - 3);
			}
			else if (inValue.EndsWith(Constants.PT))
			{
				unit = Constants.MeasureUnit.Point;
				inValue = inValue.Substring(0, origLen - 2);
			}
			else if (inValue.EndsWith(Constants.PTS))
			{
				unit = Constants.MeasureUnit.Point;
				inValue = inValue.Substring(0, origLen - 3);
			} // end if-else-if web //

			// Spaces between number and suffix are removed here. It returns false, leaving
			// outValue at 0, when nothing remains, the number doesn't parse, or it is negative.
			inValue = inValue.Trim();
			if (inValue.Length == 0)
			{
				return false;
			} // end if //

			double val;
			if (!double.TryParse(inValue, out val))
			{
				return false;
			} // end if //
			if (val < 0.00)
			{
				return false;
			} // end if //

			if (unit == Constants.MeasureUnit.MM)
			{
				outValue = val;
			}
			else if (unit == Constants.MeasureUnit.CM)
			{
				outValue = val * 10.00;
			}
			else if (unit == Constants.MeasureUnit.Inch)
			{
				outValue = val * 25.4;
			}
			else // points
			{
				// A point is 1/72 inch, so points convert through inches at 25.4 mm each.
				outValue = val * 25.4 / 72.00;
			} // end if-else-if web //
			return true;
		} // end ParseUnit //
		#endregion

		#region Unused

		/// <summary>
		/// Keeps only ASCII digits and periods, so "$1,234.50" gives "1234.50". Every period is
		/// kept, so the result need not be a valid number.
		/// </summary>
		public static string OnlyNumbers(string value)
		{
			StringBuilder sb = new StringBuilder();
			int index = 0;
			while (index < value.Length)
			{
				if ((value[index] >= '0') && (value[index] <= '9'))
				{
					sb.Append(value[index]);
				} // end if //
				if (value[index] == '.')
				{
					sb.Append(value[index]);
				} // end if //
				index++;
			} // end while //
			return sb.ToString();
		} // end OnlyNumbers //
		#endregion

		/// <summary>
		/// Loads an image through a memory copy of the file, so the file is not kept locked.
		/// </summary>
		public static Image ImageFromFile(string fileName, bool useEmbeddedColorManagement)
		{
			// Image.FromStream needs its stream to stay open for the life of the image, so the
			// MemoryStream is left to the image rather than disposed here.
			return Image.FromStream(new MemoryStream(File.ReadAllBytes(fileName)), useEmbeddedColorManagement);
		}

		/// <summary>The image quality as stored in a report profile, and back.</summary>
		public static System.Drawing.Drawing2D.InterpolationMode ImageQuality(int quality)
		{
			// Casts the stored integer straight to the enum, so stored numbers are
			// InterpolationMode's own underlying values.
			return (System.Drawing.Drawing2D.InterpolationMode)quality;
		}

		/// <summary>
		/// Inverse of the cast above, so ImageQuality(ImageQuality(mode)) returns the same mode.
		/// </summary>
		public static int ImageQuality(System.Drawing.Drawing2D.InterpolationMode mode)
		{
			return (int)mode;
		}
	} // end Common //
} // end SyvoTo //
