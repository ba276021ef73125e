/*
 * Static helpers for a Windows Forms program, grouped in four areas. The first checks date text
 * and turns it into a yyyyMMdd key plus a DateTime. The second applies one font down through
 * nested container controls. The third compares values for sorting, with case-insensitive text as
 * the tiebreak. The fourth splits tab-separated lines with quoted fields and cleans up the field
 * values. Other helpers read the combo box, keyboard, mouse and process state. DateTime.MinValue
 * from NoDate is the shared "no date" marker: the validators return it on failure, and the date
 * comparers and FormatDate test for it.
 */
namespace SyvoTo
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;

    public static partial class Common
    {
        /// <summary>
        /// Accepts exactly ten characters laid out as year, separator, month, separator, day, such
        /// as "2024-02-29", and on success sets fString to "20240229" and fDate to midnight of that
        /// day. The separator characters at positions 4 and 7 are never inspected, so "2024/02/29"
        /// passes too. On any failure it returns false, with fString empty and fDate equal to
        /// NoDate().
        /// </summary>
        public static bool ValYMD(string value, out string fString, out DateTime fDate)
        {
            // Both outputs are set before any check, so callers can use them even after a false
            // return.
            fString = string.Empty;
            fDate = NoDate();
            // Only the length is checked here, so a null value throws rather than returning false.
            if (value.Length != 10)
            {
                return false;
            }
            int year = 0;
            if (!int.TryParse(value.Substring(0, 4), out year))
            {
                return false;
            }
            int month = 0;
            if (!int.TryParse(value.Substring(5, 2), out month))
            {
                return false;
            }
            int num3 = 0;
            if (!int.TryParse(value.Substring(8, 2), out num3))
            {
                return false;
            }
            // Years are limited to 0x640 through 0xbb7 (1600 to 2999 in decimal), inclusive at
            // both ends.
            if ((year < 0x640) || (year > 0xbb7))
            {
                return false;
            }
            if ((month < 1) || (month > 12))
            {
                return false;
            }
            // The day must lie within the month's length for that year, leap years included.
            if ((num3 < 1) || (num3 > DateTime.DaysInMonth(year, month)))
            {
                return false;
            }
            // This check and the February one below are already covered by the DaysInMonth test
            // above, so they never reject a date that test let through.
            if (((((month == 4) || (month == 6)) || (month == 9)) || (month == 11)) && (num3 > 30))
            {
                return false;
            }
            if ((month == 2) && (num3 > 0x1d))
            {
                return false;
            }
            // The padded formats make the key sort correctly as plain text, for example 2024, 3, 7
            // giving "20240307".
            fString = year.ToString("0000") + month.ToString("00") + num3.ToString("00");
            fDate = new DateTime(year, month, num3, 0, 0, 0);
            return true;
        }

        /// <summary>
        /// Works like ValYMD but reads an eleven-character form whose month is a three-letter
        /// English abbreviation, such as "2024-Feb-05" or "2024-feb-05", giving "20240205". The
        /// separators at positions 4 and 8 are not inspected.
        /// </summary>
        public static bool ValYMonD(string value, out string fString, out DateTime fDate)
        {
            fString = string.Empty;
            fDate = NoDate();
            if (value.Length != 11)
            {
                return false;
            }
            int year = 0;
            int month = 0;
            if (!int.TryParse(value.Substring(0, 4), out year))
            {
                return false;
            }
            // The abbreviation is upper-cased before the comparisons, so the month letters may be
            // in any case.
            string str = value.Substring(5, 3).ToUpper();
            if (str.Equals("JAN"))
            {
                month = 1;
            }
            if (str.Equals("FEB"))
            {
                month = 2;
            }
            if (str.Equals("MAR"))
            {
                month = 3;
            }
            if (str.Equals("APR"))
            {
                month = 4;
            }
            if (str.Equals("MAY"))
            {
                month = 5;
            }
            if (str.Equals("JUN"))
            {
                month = 6;
            }
            if (str.Equals("JUL"))
            {
                month = 7;
            }
            if (str.Equals("AUG"))
            {
                month = 8;
            }
            if (str.Equals("SEP"))
            {
                month = 9;
            }
            if (str.Equals("OCT"))
            {
                month = 10;
            }
            if (str.Equals("NOV"))
            {
                month = 11;
            }
            if (str.Equals("DEC"))
            {
                month = 12;
            }
            // A month that stays 0 means none of the twelve abbreviations matched, and the text is
            // rejected.
            if (month == 0)
            {
                return false;
            }
            int num3 = 0;
            if (!int.TryParse(value.Substring(9, 2), out num3))
            {
                return false;
            }
            if ((year < 0x640) || (year > 0xbb7))
            {
                return false;
            }
            if ((month < 1) || (month > 12))
            {
                return false;
            }
            if ((num3 < 1) || (num3 > DateTime.DaysInMonth(year, month)))
            {
                return false;
            }
            if (((((month == 4) || (month == 6)) || (month == 9)) || (month == 11)) && (num3 > 30))
            {
                return false;
            }
            if ((month == 2) && (num3 > 0x1d))
            {
                return false;
            }
            // The output has the same numeric yyyyMMdd key and midnight DateTime as ValYMD, so
            // callers can use either parser.
            fString = year.ToString("0000") + month.ToString("00") + num3.ToString("00");
            fDate = new DateTime(year, month, num3, 0, 0, 0);
            return true;
        }

        /// <summary>
        /// Part of a set of SetFormFont overloads that call one another down the control tree.
        /// Child containers are passed to the matching overload, and the font is set only on
        /// TextBox and ComboBox. Labels, buttons and any other control types keep their own font.
        /// </summary>
        public static void SetFormFont(Font font, GroupBox item)
        {
            for (int i = 0; i < item.Controls.Count; i++)
            {
                // The order of these type tests decides which overload handles a child.
                // BorderPanel is tested before Panel, so it reaches its own overload even if it
                // also derives from Panel.
                if (item.Controls[i] is GroupBox)
                {
                    SetFormFont(font, (GroupBox) item.Controls[i]);
                }
                else if (item.Controls[i] is BorderPanel)
                {
                    SetFormFont(font, (BorderPanel) item.Controls[i]);
                }
                else if (item.Controls[i] is SplitContainer)
                {
                    SetFormFont(font, (SplitContainer) item.Controls[i]);
                }
                else if (item.Controls[i] is TabControl)
                {
                    SetFormFont(font, (TabControl) item.Controls[i]);
                }
                else if (item.Controls[i] is Panel)
                {
                    SetFormFont(font, (Panel) item.Controls[i]);
                }
                else if (item.Controls[i] is TextBox)
                {
                    ((TextBox) item.Controls[i]).Font = font;
                }
                else if (item.Controls[i] is ComboBox)
                {
                    ((ComboBox) item.Controls[i]).Font = font;
                }
            }
        }

        /// <summary>
        /// Walks a BorderPanel's direct children with the same dispatch rules as the GroupBox
        /// overload.
        /// </summary>
        public static void SetFormFont(Font font, BorderPanel item)
        {
            for (int i = 0; i < item.Controls.Count; i++)
            {
                if (item.Controls[i] is GroupBox)
                {
                    SetFormFont(font, (GroupBox) item.Controls[i]);
                }
                else if (item.Controls[i] is BorderPanel)
                {
                    SetFormFont(font, (BorderPanel) item.Controls[i]);
                }
                else if (item.Controls[i] is SplitContainer)
                {
                    SetFormFont(font, (SplitContainer) item.Controls[i]);
                }
                else if (item.Controls[i] is TabControl)
                {
                    SetFormFont(font, (TabControl) item.Controls[i]);
                }
                else if (item.Controls[i] is Panel)
                {
                    SetFormFont(font, (Panel) item.Controls[i]);
                }
                else if (item.Controls[i] is TextBox)
                {
                    ((TextBox) item.Controls[i]).Font = font;
                }
                else if (item.Controls[i] is ComboBox)
                {
                    ((ComboBox) item.Controls[i]).Font = font;
                }
            }
        }

        /// <summary>
        /// A SplitContainer's direct children are its two splitter panels, which derive from Panel.
        /// They therefore take the Panel branch, and the controls inside each half are reached from
        /// there.
        /// </summary>
        public static void SetFormFont(Font font, SplitContainer item)
        {
            for (int i = 0; i < item.Controls.Count; i++)
            {
                if (item.Controls[i] is GroupBox)
                {
                    SetFormFont(font, (GroupBox) item.Controls[i]);
                }
                else if (item.Controls[i] is BorderPanel)
                {
                    SetFormFont(font, (BorderPanel) item.Controls[i]);
                }
                else if (item.Controls[i] is SplitContainer)
                {
                    SetFormFont(font, (SplitContainer) item.Controls[i]);
                }
                else if (item.Controls[i] is TabControl)
                {
                    SetFormFont(font, (TabControl) item.Controls[i]);
                }
                else if (item.Controls[i] is Panel)
                {
                    SetFormFont(font, (Panel) item.Controls[i]);
                }
                else if (item.Controls[i] is TextBox)
                {
                    ((TextBox) item.Controls[i]).Font = font;
                }
                else if (item.Controls[i] is ComboBox)
                {
                    ((ComboBox) item.Controls[i]).Font = font;
                }
            }
        }

        /// <summary>
        /// A TabControl's children are its TabPage objects, which derive from Panel. Each page's
        /// controls are reached through the Panel overload.
        /// </summary>
        public static void SetFormFont(Font font, TabControl item)
        {
            for (int i = 0; i < item.Controls.Count; i++)
            {
                if (item.Controls[i] is GroupBox)
                {
                    SetFormFont(font, (GroupBox) item.Controls[i]);
                }
                else if (item.Controls[i] is BorderPanel)
                {
                    SetFormFont(font, (BorderPanel) item.Controls[i]);
                }
                else if (item.Controls[i] is SplitContainer)
                {
                    SetFormFont(font, (SplitContainer) item.Controls[i]);
                }
                else if (item.Controls[i] is TabControl)
                {
                    SetFormFont(font, (TabControl) item.Controls[i]);
                }
                else if (item.Controls[i] is Panel)
                {
                    SetFormFont(font, (Panel) item.Controls[i]);
                }
                else if (item.Controls[i] is TextBox)
                {
                    ((TextBox) item.Controls[i]).Font = font;
                }
                else if (item.Controls[i] is ComboBox)
                {
                    ((ComboBox) item.Controls[i]).Font = font;
                }
            }
        }

        /// <summary>
        /// Panel is tested after the more specific container types, so this overload receives plain
        /// panels and the panel-derived parts of split and tab controls.
        /// </summary>
        public static void SetFormFont(Font font, Panel item)
        {
            for (int i = 0; i < item.Controls.Count; i++)
            {
                if (item.Controls[i] is GroupBox)
                {
                    SetFormFont(font, (GroupBox) item.Controls[i]);
                }
                else if (item.Controls[i] is BorderPanel)
                {
                    SetFormFont(font, (BorderPanel) item.Controls[i]);
                }
                else if (item.Controls[i] is SplitContainer)
                {
                    SetFormFont(font, (SplitContainer) item.Controls[i]);
                }
                else if (item.Controls[i] is TabControl)
                {
                    SetFormFont(font, (TabControl) item.Controls[i]);
                }
                else if (item.Controls[i] is Panel)
                {
                    SetFormFont(font, (Panel) item.Controls[i]);
                }
                else if (item.Controls[i] is TextBox)
                {
                    ((TextBox) item.Controls[i]).Font = font;
                }
                else if (item.Controls[i] is ComboBox)
                {
                    ((ComboBox) item.Controls[i]).Font = font;
                }
            }
        }

        /// <summary>
        /// The entry point for a whole form. It dispatches the form's top-level controls the same
        /// way as the container overloads.
        /// </summary>
        public static void SetFormFont(Font font, Form form)
        {
            for (int i = 0; i < form.Controls.Count; i++)
            {
                if (form.Controls[i] is GroupBox)
                {
                    SetFormFont(font, (GroupBox) form.Controls[i]);
                }
                else if (form.Controls[i] is BorderPanel)
                {
                    SetFormFont(font, (BorderPanel) form.Controls[i]);
                }
                else if (form.Controls[i] is SplitContainer)
                {
                    SetFormFont(font, (SplitContainer) form.Controls[i]);
                }
                else if (form.Controls[i] is TabControl)
                {
                    SetFormFont(font, (TabControl) form.Controls[i]);
                }
                else if (form.Controls[i] is Panel)
                {
                    SetFormFont(font, (Panel) form.Controls[i]);
                }
                else if (form.Controls[i] is TextBox)
                {
                    ((TextBox) form.Controls[i]).Font = font;
                }
                else if (form.Controls[i] is ComboBox)
                {
                    ((ComboBox) form.Controls[i]).Font = font;
                }
            }
        }

        /// <summary>
        /// Returns whole days only, with any part day dropped toward zero. For example, 1 day 23
        /// hours gives 1 and minus 36 hours gives -1. The result is negative when date2 is earlier
        /// than date1.
        /// </summary>
        public static int ElapsedDays(DateTime date1, DateTime date2)
        {
            return date2.Subtract(date1).Days;
        }

        /// <summary>
        /// Builds a three-part version text with a fixed zero in the middle; m1 = 3 and m2 = 7 give
        /// "3.0.7".
        /// </summary>
        public static string GetVerString(short m1, short m2)
        {
            return (m1.ToString() + ".0." + m2.ToString());
        }

        /// <summary>
        /// A sort comparer that orders strings by the number StartDigits gives for each one. When
        /// both values are non-negative, the larger number sorts later. If either value is
        /// negative, or the two numbers are equal, it falls back to case-insensitive text order.
        /// </summary>
        public static int DiffNum(string s1, string s2)
        {
            long num = StartDigits(s1);
            long num2 = StartDigits(s2);
            if ((num < 0L) || (num2 < 0L))
            {
                return string.Compare(s1, s2, true);
            }
            if (num > num2)
            {
                return 1;
            }
            if (num2 > num)
            {
                return -1;
            }
            return string.Compare(s1, s2, true);
        }

        /// <summary>
        /// Builds a Keys value from a key name and modifier flags, for example ctrl with "S" giving
        /// Keys.S | Keys.Control. It returns false with Keys.None for a rejected key name or one
        /// KeysConverter cannot parse.
        /// </summary>
        public static bool CreateShortCut(bool ctrl, bool shift, bool alt, string key, out Keys value)
        {
            try
            {
                // These key names are refused whatever modifiers are given; the empty check comes
                // first, so no conversion is attempted for it.
                if ((key == string.Empty) || ((string.Compare(key, "Left", true) == 0) || ((string.Compare(key, "Right", true) == 0) || (string.Compare(key, "PageUp", true) == 0))))
                {
                    value = Keys.None;
                    return false;
                }
                KeysConverter converter = new KeysConverter();
                // ConvertFromString throws for an unknown name, and the catch below turns that
                // into a false result.
                value = (Keys) converter.ConvertFromString(key);
                if (ctrl)
                {
                    value |= Keys.Control;
                }
                if (shift)
                {
                    value |= Keys.Shift;
                }
                if (alt)
                {
                    value |= Keys.Alt;
                }
                // Back, Delete, Export and Insert are allowed only together with at least one
                // modifier; on their own they are refused.
                if ((!ctrl && !shift && !alt) && ((string.Compare(key, "back", true) == 0) || (string.Compare(key, "delete", true) == 0) || (string.Compare(key, "export", true) == 0) || (string.Compare(key, "insert", true) == 0)))
                {
                    value = Keys.None;
                    return false;
                }
                return true;
            }
            catch
            {
                value = Keys.None;
            }
            return false;
        }

        /// <summary>
        /// Each Diff* comparer orders first by its typed values, giving 1 or -1. When the values
        /// tie, it uses the case-insensitive order of the display strings s1 and s2. That tiebreak
        /// result is passed through as is, so callers should test only its sign.
        /// </summary>
        public static int DiffDecimal(decimal v1, decimal v2, string s1, string s2)
        {
            if (v1 > v2)
            {
                return 1;
            }
            if (v2 > v1)
            {
                return -1;
            }
            return string.Compare(s1, s2, true);
        }

        /// <summary>
        /// When both dates are NoDate this compares the strings directly. Otherwise CompareDate
        /// decides, and its result of 0 for the same calendar day also falls back to the strings.
        /// </summary>
        public static int DiffDate(DateTime v1, DateTime v2, string s1, string s2)
        {
            if (v1 == NoDate())
            {
                if (v2 == NoDate())
                {
                    return string.Compare(s1, s2, true);
                }
            }
            int num = CompareDate(v1, v2);
            if (num != 0)
            {
                return num;
            }
            return string.Compare(s1, s2, true);
        }

        /// <summary>
        /// Ranks NoDate before every real date, then compares year, month and day one after
        /// another. The time of day is ignored, so 1 March 10:00 and 1 March 08:00 return 0.
        /// </summary>
        public static int CompareDate(DateTime v1, DateTime v2)
        {
            if (v1 == NoDate())
            {
                if (v2 != NoDate())
                {
                    return -1;
                }
            }
            if (v1 != NoDate())
            {
                if (v2 == NoDate())
                {
                    return 1;
                }
            }
            int year = v1.Year;
            int month = v1.Month;
            int day = v1.Day;
            int num4 = v2.Year;
            int num5 = v2.Month;
            int num6 = v2.Day;
            if (year < num4)
            {
                return -1;
            }
            if (year > num4)
            {
                return 1;
            }
            if (month < num5)
            {
                return -1;
            }
            if (month > num5)
            {
                return 1;
            }
            if (day < num6)
            {
                return -1;
            }
            if (day > num6)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Compares the primary strings case-insensitively, and only on a tie moves on to the
        /// secondary pair.
        /// </summary>
        public static int DiffString(string v1, string v2, string s1, string s2)
        {
            int num = string.Compare(v1, v2, true);
            if (num == 0)
            {
                return string.Compare(s1, s2, true);
            }
            return num;
        }

        public static int DiffInt(int v1, int v2, string s1, string s2)
        {
            if (v1 > v2)
            {
                return 1;
            }
            if (v2 > v1)
            {
                return -1;
            }
            return string.Compare(s1, s2, true);
        }

        public static int DiffInt(short v1, short v2, string s1, string s2)
        {
            if (v1 > v2)
            {
                return 1;
            }
            if (v2 > v1)
            {
                return -1;
            }
            return string.Compare(s1, s2, true);
        }

        public static int DiffInt(long v1, long v2, string s1, string s2)
        {
            if (v1 > v2)
            {
                return 1;
            }
            if (v2 > v1)
            {
                return -1;
            }
            return string.Compare(s1, s2, true);
        }

        public static int DiffInt(byte v1, byte v2, string s1, string s2)
        {
            if (v1 > v2)
            {
                return 1;
            }
            if (v2 > v1)
            {
                return -1;
            }
            return string.Compare(s1, s2, true);
        }

        /// <summary>
        /// Replaces tar's contents with src's items in order. Because tar is cleared first, passing
        /// the same list as both arguments leaves it empty.
        /// </summary>
        public static void CopyStringList(ref List<string> src, ref List<string> tar)
        {
            tar.Clear();
            foreach (string item in src)
            {
                tar.Add(item);
            }
        }

        /// <summary>
        /// Returns the index of the first item whose ToString() exactly matches value, case
        /// included, or -1 if none matches. It only looks up the index and does not change the
        /// box's selection. An empty value returns -1 at once without searching.
        /// </summary>
        public static int SetComboIndex(ComboBox box, string value)
        {
            if (value.Length == 0)
            {
                return -1;
            }
            int num = 0;
            while (num < box.Items.Count)
            {
                if (box.Items[num].ToString().Equals(value))
                {
                    return num;
                }
                num++;
            }
            return -1;
        }

        /// <summary>
        /// Returns an empty string when nothing is selected (SelectedIndex of -1) or the index is
        /// out of range.
        /// </summary>
        public static string GetComboValue(ComboBox box)
        {
            int selectedIndex = box.SelectedIndex;
            if ((selectedIndex >= 0) && (selectedIndex < box.Items.Count))
            {
                return box.Items[selectedIndex].ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Adds value only if no item with the same text is already present. Because SetComboIndex
        /// returns -1 for an empty string, an empty value is always added.
        /// </summary>
        public static void AddComboValue(ref ComboBox box, string value)
        {
            if (SetComboIndex(box, value) < 0)
            {
                box.Items.Add(value);
            }
        }

        /// <summary>
        /// Splits one line of tab-separated fields into a list of trimmed strings. A field is
        /// treated as quoted only when its very first character is a quote. For example,
        /// a&lt;tab&gt;"b""c"&lt;tab&gt; d gives "a", b"c and "d". The list is padded with empty
        /// strings up to maxFields but never cut down to it.
        /// </summary>
        public static List<string> SplitEz(string value, int maxFields)
        {
            List<string> list = new List<string>();
            int length = value.Length;
            int index = 0;
            StringBuilder builder = new StringBuilder();
            while (index < length)
            {
                char ch;
                if (value[index] == '"')
                {
                    // Skips the opening quote; the loop below runs until the closing quote or the
                    // end of the text.
                    index++;
                    while (index < length)
                    {
                        ch = value[index];
                        if (ch == '"')
                        {
                            // A doubled quote inside a quoted field becomes one literal quote, and
                            // both characters are consumed.
                            if (((index + 1) < length) && (value[index + 1] == '"'))
                            {
                                builder.Append(ch);
                                index += 2;
                                continue;
                            }
                            if ((index + 1) == length)
                            {
                                index++;
                                break;
                            }
                            // A quote followed by a tab closes the field and consumes the tab. A
                            // quote followed by any other character falls through and is kept as
                            // text.
                            if (value[index + 1] == '\t')
                            {
                                index += 2;
                                break;
                            }
                        }
                        // Tabs can only be reached here inside a quoted field, where they are kept
                        // as spaces rather than ending the field.
                        if (ch == '\t')
                        {
                            builder.Append(' ');
                        }
                        else
                        {
                            builder.Append(ch);
                        }
                        index++;
                    }
                    list.Add(builder.ToString().Trim());
                }
                else
                {
                    // An unquoted field runs to the next tab, and that tab is consumed. A trailing
                    // tab at the very end therefore adds no extra empty field; for example,
                    // "a<tab>" yields just "a" before padding.
                    while (index < length)
                    {
                        ch = value[index];
                        if (ch != '\t')
                        {
                            builder.Append(ch);
                            index++;
                            continue;
                        }
                        index++;
                        break;
                    }
                    list.Add(builder.ToString().Trim());
                }
                // Clearing the shared builder before the next field keeps text from one field out
                // of the next.
                builder.Length = 0;
            }
            // Empty input yields maxFields empty strings.
            while (list.Count < maxFields)
            {
                list.Add(string.Empty);
            }
            return list;
        }

        /// <summary>
        /// Trims the value and, when it is at least two characters long and both starts and ends
        /// with a quote, drops that one pair and trims again. Doubled quotes inside are left as
        /// they are, so "\"a\"\"b\"" becomes a""b.
        /// </summary>
        public static string FixEzStr(string value)
        {
            value = value.Trim();
            if (value.Length >= 2)
            {
                int length = value.Length;
                if (value[0] == '"')
                {
                    if (value[length - 1] == '"')
                    {
                        value = value.Substring(1, length - 2);
                        value = value.Trim();
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Same quote stripping as FixEzStr, followed by TrimString with maxLen.
        /// </summary>
        public static string FixEzStrMax(string value, int maxLen)
        {
            value = value.Trim();
            if (value.Length >= 2)
            {
                int length = value.Length;
                if (value[0] == '"')
                {
                    if (value[length - 1] == '"')
                    {
                        value = value.Substring(1, length - 2);
                        value = value.Trim();
                    }
                }
            }
            return TrimString(value, maxLen);
        }

        /// <summary>
        /// Same quote stripping, but a value left empty becomes "0" so it can still be read as a
        /// number.
        /// </summary>
        public static string FixEzStrDec(string value)
        {
            value = value.Trim();
            if (value.Length >= 2)
            {
                int length = value.Length;
                if (value[0] == '"')
                {
                    if (value[length - 1] == '"')
                    {
                        value = value.Substring(1, length - 2);
                        value = value.Trim();
                    }
                }
            }
            if (value.Length == 0)
            {
                return "0";
            }
            return value;
        }

        /// <summary>
        /// Same as FixEzStrDec, then cuts the text at its first period. This truncates rather than
        /// rounds: "12.7" gives "12" and ".5" gives "0". The digits themselves are not validated.
        /// </summary>
        public static string FixEzStrInt(string value)
        {
            value = value.Trim();
            if (value.Length >= 2)
            {
                int length = value.Length;
                if (value[0] == '"')
                {
                    if (value[length - 1] == '"')
                    {
                        value = value.Substring(1, length - 2);
                        value = value.Trim();
                    }
                }
            }
            if (value.Length == 0)
            {
                return "0";
            }
            int index = 0;
            while (index < value.Length)
            {
                if (value[index] == '.')
                {
                    if (index == 0)
                    {
                        return "0";
                    }
                    return value.Substring(0, index);
                }
                index++;
            }
            return value;
        }

        /// <summary>
        /// Returns the Name of a ToolStripButton, ToolStripMenuItem or SpeedButton that raised an
        /// event, and its Tag read as an integer in tag. A missing or non-numeric Tag gives -1, and
        /// any other sender gives an empty name with tag -1.
        /// </summary>
        public static string GetWidget(object sender, out int tag)
        {
            tag = -1;
            if (sender is ToolStripButton)
            {
                ToolStripButton button = (ToolStripButton) sender;
                if (button.Tag != null)
                {
                    if (!int.TryParse(button.Tag.ToString(), out tag))
                    {
                        tag = -1;
                    }
                }
                return button.Name;
            }
            if (sender is ToolStripMenuItem)
            {
                ToolStripMenuItem item = (ToolStripMenuItem) sender;
                if (item.Tag != null)
                {
                    if (!int.TryParse(item.Tag.ToString(), out tag))
                    {
                        tag = -1;
                    }
                }
                return item.Name;
            }
            if (sender is SpeedButton)
            {
                SpeedButton button2 = (SpeedButton) sender;
                if (button2.Tag != null)
                {
                    if (!int.TryParse(button2.Tag.ToString(), out tag))
                    {
                        tag = -1;
                    }
                }
                return button2.Name;
            }
            return string.Empty;
        }

        /// <summary>
        /// Shows the open dialog and returns the chosen path, or an empty string if the user
        /// cancels. On OK, initDir is set to the file's folder so the next call opens there; on
        /// cancel it keeps its old value.
        /// </summary>
        public static string OpenAFile(OpenFileDialog dlgOpen, ref string initDir, string caption, string filter, bool anyFile)
        {
            string str = string.Empty;
            // An empty initDir leaves whatever InitialDirectory the dialog already had.
            if (initDir.Length > 0)
            {
                dlgOpen.InitialDirectory = initDir;
            }
            dlgOpen.Title = caption;
            dlgOpen.FileName = string.Empty;
            // With anyFile, an "all files" pair is appended to the filter, or used alone when
            // filter is empty. Without it, filter is used as given and must itself be a valid
            // description|pattern list.
            if (anyFile)
            {
                if (filter.Length > 0)
                {
                    dlgOpen.Filter = filter + "|All files (*.*)|*.*";
                }
                else
                {
                    dlgOpen.Filter = "All files|*.*";
                }
            }
            else
            {
                dlgOpen.Filter = filter;
            }
            if (dlgOpen.ShowDialog() == DialogResult.OK)
            {
                str = dlgOpen.FileName;
                initDir = Path.GetDirectoryName(str);
            }
            return str;
        }

        /// <summary>
        /// Returns the index of the first entry equal to value ignoring case, or -1.
        /// </summary>
        public static int ListIndexOf(List<string> list, string value)
        {
            int num = 0;
            while (num < list.Count)
            {
                if (string.Compare(value, list[num], true) == 0)
                {
                    return num;
                }
                num++;
            }
            return -1;
        }

        /// <summary>
        /// Repeats value count times; count must be zero or more, and zero gives an empty string.
        /// </summary>
        public static string StringOfChar(char value, int count)
        {
            StringBuilder builder = new StringBuilder();
            while (count != 0)
            {
                builder.Append(value);
                count--;
            }
            return builder.ToString();
        }

        /// <summary>
        /// Prepares text for a pattern or quoted string. Each single quote is doubled, and each
        /// character found in chars, or equal to escape itself, gets escape placed before it.
        /// Single quotes are always handled by the first branch, even when listed in chars. For
        /// example, 50%_'a' with chars "%_" and escape '\' gives 50\%\_''a''.
        /// </summary>
        public static string EscapeCharacters(string inString, string chars, char escape)
        {
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < inString.Length; i++)
            {
                if (inString[i] == '\'')
                {
                    builder.Append(inString[i]);
                    builder.Append(inString[i]);
                }
                else if ((chars.IndexOf(inString[i]) >= 0) || (inString[i] == escape))
                {
                    builder.Append(escape);
                    builder.Append(inString[i]);
                }
                else
                {
                    builder.Append(inString[i]);
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// These overloads show zero as a blank cell and any other value as text.
        /// </summary>
        public static string ShowNullOnZero(int value)
        {
            if (value == 0)
            {
                return string.Empty;
            }
            return value.ToString();
        }

        /// <summary>
        /// The long overload uses the "00.00" format, so 5 shows as "05.00" and 123 as "123.00".
        /// </summary>
        public static string ShowNullOnZero(long value)
        {
            if (value == 0L)
            {
                return string.Empty;
            }
            return value.ToString("00.00");
        }

        public static string ShowNullOnZero(short value)
        {
            if (value == 0)
            {
                return string.Empty;
            }
            return value.ToString();
        }

        public static string ShowNullOnZero(decimal value)
        {
            if (value == 0M)
            {
                return string.Empty;
            }
            return value.ToString();
        }

        /// <summary>
        /// Removes only space characters; tabs and other whitespace are kept.
        /// </summary>
        public static string SqueezeBlanks(string value)
        {
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] != ' ')
                {
                    builder.Append(value[i]);
                }
            }
            return builder.ToString();
        }

        public static string SqueezeAny(string value, char removeChar)
        {
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] != removeChar)
                {
                    builder.Append(value[i]);
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Each tilde in the text becomes a platform line break.
        /// </summary>
        public static string FixTildes(string value)
        {
            return value.Replace("~", Environment.NewLine);
        }

        /// <summary>
        /// Drops one pair of surrounding quotes only when both ends have one; no trimming is done,
        /// so " \"a\"" keeps its quotes.
        /// </summary>
        public static string RemoveQuotes(string value)
        {
            if (value.Length >= 2)
            {
                if (value[0] == '"')
                {
                    if (value[value.Length - 1] == '"')
                    {
                        return value.Substring(1, value.Length - 2);
                    }
                }
                return value;
            }
            return value;
        }

        /// <summary>
        /// Like RemoveQuotes, but after dropping the outer pair it also turns each doubled quote
        /// into one; "\"a\"\"b\"" gives a"b.
        /// </summary>
        public static string RemoveExtraQuotes(string value)
        {
            if (value.Length >= 2)
            {
                if (value[0] == '"')
                {
                    if (value[value.Length - 1] == '"')
                    {
                        return value.Substring(1, value.Length - 2).Replace("\"\"", "\"");
                    }
                }
                return value;
            }
            return value;
        }

        /// <summary>
        /// Adds one to a digit string while keeping its width with leading zeros. For example,
        /// "0099" gives "0100" and "0000" gives "0001". A value that overflows its width grows, so
        /// "999" gives "1000". Empty input is returned unchanged, and non-digit text makes
        /// long.Parse throw.
        /// </summary>
        public static string IncSequence(string value)
        {
            int length = value.Length;
            if (length == 0)
            {
                return value;
            }
            int startIndex = 0;
            // Leading zeros are skipped, but the last character is always kept, so an all-zero
            // value still leaves "0" to parse.
            while ((startIndex < (length - 1)) && (value[startIndex] == '0'))
            {
                startIndex++;
            }
            long num3 = long.Parse(value.Substring(startIndex));
            num3 += 1L;
            return num3.ToString().PadLeft(length, '0');
        }

        /// <summary>
        /// Shows NoDate as an empty string instead of formatting DateTime.MinValue.
        /// </summary>
        public static string FormatDate(DateTime value, string pattern)
        {
            if (value == NoDate())
            {
                return string.Empty;
            }
            return value.ToString(pattern);
        }

        /// <summary>
        /// DateTime.MinValue serves as the "no date" marker returned by the validators and tested
        /// by the comparers and FormatDate.
        /// </summary>
        public static DateTime NoDate()
        {
            return DateTime.MinValue;
        }

        /// <summary>
        /// These read the current mouse and keyboard state when called, not the state saved in any
        /// event's arguments.
        /// </summary>
        public static bool RightDown()
        {
            return ((Control.MouseButtons & MouseButtons.Right) == MouseButtons.Right);
        }

        public static bool ShiftDown()
        {
            return ((Control.ModifierKeys & Keys.Shift) != Keys.None);
        }

        public static bool CtrlDown()
        {
            return ((Control.ModifierKeys & Keys.Control) != Keys.None);
        }

        /// <summary>
        /// Matches the printer name ignoring case against each entry's Name.
        /// </summary>
        public static bool PrinterInstalled(string name, List<Structures.PrinterProp> printers)
        {
            for (int i = 0; i < printers.Count; i++)
            {
                Structures.PrinterProp prop = printers[i];
                if (string.Compare(name, prop.Name, true) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Looks through every running process for one whose name matches and whose main module
        /// path contains both the expected file name and folder name. On a match it returns true
        /// and sets location to that module's folder.
        /// </summary>
        public static bool IsSRSRunning(out string location)
        {
            location = string.Empty;
            Process[] processes = Process.GetProcesses();
            foreach (Process process in processes)
            {
                // Reading MainModule can throw for processes this program may not inspect. The
                // empty catch skips such a process and moves on to the rest.
                try
                {
                    if ((string.Compare(process.ProcessName, "SRSPrintService", true) == 0) && (process.MainModule.FileName.ToUpper().IndexOf(@"\SRS PRINT SERVICE.EXE") >= 0))
                    {
                        if (process.MainModule.FileName.ToUpper().IndexOf(@"\SRS PRINT SERVICE\") >= 0)
                        {
                            location = Path.GetDirectoryName(process.MainModule.FileName);
                            return true;
                        }
                    }
                }
                catch
                {
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the same match as IsSRSRunning and calls WinAPI.SetForegroundWindow with the main
        /// window handle of each matching process. Processes that throw during the check are
        /// skipped.
        /// </summary>
        public static void BringSRSToTop()
        {
            Process[] processes = Process.GetProcesses();
            foreach (Process process in processes)
            {
                try
                {
                    if ((string.Compare(process.ProcessName, "SRSPrintService", true) == 0) && (process.MainModule.FileName.ToUpper().IndexOf(@"\SRS PRINT SERVICE.EXE") >= 0))
                    {
                        if (process.MainModule.FileName.ToUpper().IndexOf(@"\SRS PRINT SERVICE\") >= 0)
                        {
                            WinAPI.SetForegroundWindow(process.MainWindowHandle);
                        }
                    }
                }
                catch
                {
                }
            }
        }
    }
}
