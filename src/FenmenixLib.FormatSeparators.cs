/*
 * Reformats StampString by splicing StringTable text into it, choosing the separator and a closing
 * suffix from the caller's len and from which StringTable entry matches OrigString just after its
 * first two characters. A matched result is built from five parts in order: entry 5873, the first
 * two characters of StampString, a separator chosen by the match, the rest of StampString, and a
 * suffix. The suffix follows from len minus the match length minus 2: 0 gives entry 4196, 1 gives
 * 5880, 2 gives 5873, 3 gives 6051, 4 gives a space and 5 gives nothing. When no case fits,
 * StampString plus entry 6689 is stored in lastResult and StampString is returned unchanged.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlServerCe;
using Embedded;

namespace SyvoTo
{
    public partial class FenmenixLib
    {
        /// <summary>
        /// Within each len, slices of OrigString are tried from longest to shortest, so when
        /// several entries fit, the longest wins. OrigString needs at least 2 plus the first tested
        /// slice length characters, and StampString at least 2, or Substring throws
        /// ArgumentOutOfRangeException before the fallback is reached. Equals compares ordinally
        /// and is case-sensitive.
        /// </summary>
        private string FormatWithSeparators(string StampString,string OrigString,int len)
        {
            // Only len values 3 through 12 have cases. Any other value, including zero or a
            // negative number, goes straight to the fallback after the switch.
            switch (len)
            {
                case 3:
                    {
                        // A one-character match on entry 5854 always puts entry 5880 between the
                        // two parts of StampString.
                        if (OrigString.Substring(2, 1).Equals(StringTable.GetString(5854)))
                        {
                            // Offset 3-1-2 = 0, so the suffix is entry 4196.
                            return string.Concat(StringTable.GetString(5873), StampString.Substring(0, 2), StringTable.GetString(5880), StampString.Substring(2), StringTable.GetString(4196));
                        }
                    }
                    break;


                case 4:
                    {
                        // A two-character match on entry 5889 is tested before the one-character
                        // test and uses entry 5873 as separator. Offset 4-2-2 = 0 gives suffix
                        // 4196.
                        if (OrigString.Substring(2, 2).Equals(StringTable.GetString(5889)))
                        {
                            return string.Concat(StringTable.GetString(5873), StampString.Substring(0, 2), StringTable.GetString(5873), StampString.Substring(2), StringTable.GetString(4196));
                        }
                        else if (OrigString.Substring(2, 1).Equals(StringTable.GetString(5854)))
                        {
                            // Offset 4-1-2 = 1 gives suffix 5880, the same entry used as the
                            // separator here.
                            return string.Concat(StringTable.GetString(5873), StampString.Substring(0, 2), StringTable.GetString(5880), StampString.Substring(2), StringTable.GetString(5880));
                        }
                    }
                    break;

                case 5:
                    {
                        // A three-character match on entry 5894 uses entry 6051 as separator.
                        // Offset 5-3-2 = 0 gives suffix 4196.
                        if (OrigString.Substring(2, 3).Equals(StringTable.GetString(5894)))
                        {
                            return string.Concat(StringTable.GetString(5873), StampString.Substring(0, 2), StringTable.GetString(6051), StampString.Substring(2), StringTable.GetString(4196));
                        }
                        else if (OrigString.Substring(2, 2).Equals(StringTable.GetString(5889)))
                        {
                            // Two-character match at len 5: offset 1, so the suffix is entry 5880.
                            return string.Concat(StringTable.GetString(5873), StampString.Substring(0, 2), StringTable.GetString(5873), StampString.Substring(2), StringTable.GetString(5880));
                        }
                        else if (OrigString.Substring(2, 1).Equals(StringTable.GetString(5854)))
                        {
                            // One-character match at len 5: offset 2, so the suffix is entry 5873.
                            return string.Concat(StringTable.GetString(5873), StampString.Substring(0, 2), StringTable.GetString(5880), StampString.Substring(2), StringTable.GetString(5873));
                        }
                    }
                    break;

                case 6:
                    {
                        // A four-character match on entry 5901 uses a literal space as separator.
                        // Offset 6-4-2 = 0 gives suffix 4196.
                        if (OrigString.Substring(2, 4).Equals(StringTable.GetString(5901)))
                        {
                            return string.Concat(StringTable.GetString(5873), StampString.Substring(0, 2), " ", StampString.Substring(2), StringTable.GetString(4196));
                        }
                        else if (OrigString.Substring(2, 3).Equals(StringTable.GetString(5894)))
                        {
                            // Offset 6-3-2 = 1 gives suffix 5880.
                            return string.Concat(StringTable.GetString(5873), StampString.Substring(0, 2), StringTable.GetString(6051), StampString.Substring(2), StringTable.GetString(5880));
                        }
                        else if (OrigString.Substring(2, 2).Equals(StringTable.GetString(5889)))
                        {
                            // Offset 6-2-2 = 2 gives suffix 5873, so the separator and suffix are
                            // the same entry.
                            return string.Concat(StringTable.GetString(5873), StampString.Substring(0, 2), StringTable.GetString(5873), StampString.Substring(2), StringTable.GetString(5873));
                        }
                        else if (OrigString.Substring(2, 1).Equals(StringTable.GetString(5854)))
                        {
                            // Offset 6-1-2 = 3 gives suffix 6051.
                            return string.Concat(StringTable.GetString(5873), StampString.Substring(0, 2), StringTable.GetString(5880), StampString.Substring(2), StringTable.GetString(6051));
                        }
                    }
                    break;

                case 7:
                    {
                        // A five-character match on entry 5910 inserts no separator, so the two
                        // Substring calls simply rejoin StampString.
                        if (OrigString.Substring(2, 5).Equals(StringTable.GetString(5910)))
                        {
                            // Offset 7-5-2 = 0 gives suffix 4196.
                            return StringTable.GetString(5873) + StampString.Substring(0, 2) + StampString.Substring(2) + StringTable.GetString(4196);
                        }
                        else if (OrigString.Substring(2, 4).Equals(StringTable.GetString(5901)))
                        {
                            return string.Concat(StringTable.GetString(5873), StampString.Substring(0, 2), " ", StampString.Substring(2), StringTable.GetString(5880));
                        }
                        else if (OrigString.Substring(2, 3).Equals(StringTable.GetString(5894)))
                        {
                            return string.Concat(StringTable.GetString(5873), StampString.Substring(0, 2), StringTable.GetString(6051), StampString.Substring(2), StringTable.GetString(5873));
                        }
                        else if (OrigString.Substring(2, 2).Equals(StringTable.GetString(5889)))
                        {
                            return string.Concat(StringTable.GetString(5873), StampString.Substring(0, 2), StringTable.GetString(5873), StampString.Substring(2), StringTable.GetString(6051));
                        }
                        else if (OrigString.Substring(2, 1).Equals(StringTable.GetString(5854)))
                        {
                            // Offset 7-1-2 = 4 gives a single trailing space.
                            return string.Concat(StringTable.GetString(5873), StampString.Substring(0, 2), StringTable.GetString(5880), StampString.Substring(2), " ");
                        }
                    }
                    break;

                case 8:
                    {
                        if (OrigString.Substring(2, 5).Equals(StringTable.GetString(5910)))
                        {
                            // Offset 8-5-2 = 1 gives suffix 5880.
                            return StringTable.GetString(5873) + StampString.Substring(0, 2) + StampString.Substring(2) + StringTable.GetString(5880);
                        }
                        else if (OrigString.Substring(2, 4).Equals(StringTable.GetString(5901)))
                        {
                            // Offset 8-4-2 = 2 gives suffix 5873.
                            return string.Concat(StringTable.GetString(5873), StampString.Substring(0, 2), " ", StampString.Substring(2), StringTable.GetString(5873));
                        }
                        else if (OrigString.Substring(2, 3).Equals(StringTable.GetString(5894)))
                        {
                            return string.Concat(StringTable.GetString(5873), StampString.Substring(0, 2), StringTable.GetString(6051), StampString.Substring(2), StringTable.GetString(6051));
                        }
                        else if (OrigString.Substring(2, 2).Equals(StringTable.GetString(5889)))
                        {
                            return string.Concat(StringTable.GetString(5873), StampString.Substring(0, 2), StringTable.GetString(5873), StampString.Substring(2), " ");
                        }
                        else if (OrigString.Substring(2, 1).Equals(StringTable.GetString(5854)))
                        {
                            // Offset 8-1-2 = 5 is the largest offset used and means no suffix at
                            // all.
                            return StringTable.GetString(5873) + StampString.Substring(0, 2) + StringTable.GetString(5880) + StampString.Substring(2);
                        }
                    }
                    break;

                case 9:
                    {
                        // len 9 has no one-character test because that offset would be 6, beyond
                        // the suffix sequence.
                        if (OrigString.Substring(2, 5).Equals(StringTable.GetString(5910)))
                        {
                            return StringTable.GetString(5873) + StampString.Substring(0, 2) + StampString.Substring(2) + StringTable.GetString(5873);
                        }
                        else if (OrigString.Substring(2, 4).Equals(StringTable.GetString(5901)))
                        {
                            return string.Concat(StringTable.GetString(5873), StampString.Substring(0, 2), " ", StampString.Substring(2), StringTable.GetString(6051));
                        }
                        else if (OrigString.Substring(2, 3).Equals(StringTable.GetString(5894)))
                        {
                            return string.Concat(StringTable.GetString(5873), StampString.Substring(0, 2), StringTable.GetString(6051), StampString.Substring(2), " ");
                        }
                        else if (OrigString.Substring(2, 2).Equals(StringTable.GetString(5889)))
                        {
                            // Offset 9-2-2 = 5, so nothing is appended after StampString.
                            return StringTable.GetString(5873) + StampString.Substring(0, 2) + StringTable.GetString(5873) + StampString.Substring(2);
                        }

                    }
                    // Reached at len 9 when only the one-character entry, or nothing, matches, and
                    // execution continues to the fallback.
                    break;

                case 10:
                    {
                        // Substring(2, 5) runs first here too, so OrigString needs at least 7
                        // characters even when only a shorter entry would match.
                        if (OrigString.Substring(2, 5).Equals(StringTable.GetString(5910)))
                        {
                            return StringTable.GetString(5873) + StampString.Substring(0, 2) + StampString.Substring(2) + StringTable.GetString(6051);
                        }
                        else if (OrigString.Substring(2, 4).Equals(StringTable.GetString(5901)))
                        {
                            // Offset 10-4-2 = 4 gives a trailing space, so this result has a space
                            // on both sides of the rest of StampString.
                            return string.Concat(StringTable.GetString(5873), StampString.Substring(0, 2), " ", StampString.Substring(2), " ");
                        }
                        else if (OrigString.Substring(2, 3).Equals(StringTable.GetString(5894)))
                        {
                            // Offset 10-3-2 = 5, so there is no suffix.
                            return StringTable.GetString(5873) + StampString.Substring(0, 2) + StringTable.GetString(6051) + StampString.Substring(2);
                        }
                    }

                    break;

                case 11:
                    {
                        // len 11 tests only the five- and four-character entries. Offset 11-5-2 =
                        // 4 gives a trailing space.
                        if (OrigString.Substring(2, 5).Equals(StringTable.GetString(5910)))
                        {
                            return string.Concat(StringTable.GetString(5873), StampString.Substring(0, 2), StampString.Substring(2), " ");
                        }
                        else if (OrigString.Substring(2, 4).Equals(StringTable.GetString(5901)))
                        {
                            // Offset 11-4-2 = 5, so nothing follows StampString.
                            return string.Concat(StringTable.GetString(5873), StampString.Substring(0, 2), " ", StampString.Substring(2));
                        }
                    }
                    break;

                case 12:
                    {
                        // len 12 accepts only the five-character match, at offset 5, so the result
                        // is entry 5873 followed by StampString.
                        if (OrigString.Substring(2, 5).Equals(StringTable.GetString(5910)))
                        {
                            return StringTable.GetString(5873) + StampString.Substring(0, 2) + StampString.Substring(2);
                        }
                    }
                    break;

            }
            // Reached for an unlisted len or when no tested slice matches. lastResult is written
            // only on this path, so a matched return leaves any earlier value in place.
            lastResult = StampString + StringTable.GetString(6689);
            // The caller gets StampString as passed in, without the 5873 prefix, a separator or a
            // suffix.
            return StampString;
        }
    } //public class FenmenixLib
} // namespace SyvoTo
