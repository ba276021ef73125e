/*
 * Rebuilds a catalog string by splitting it after its fifth character and inserting strings taken
 * from a table. Which strings are inserted depends on a count passed in and on how many characters
 * of a format string, starting at index 5, match a table entry, with longer matches tried first.
 * If nothing matches, the method records the catalog with a table string appended in the class
 * field lastResult and returns the catalog unchanged. The same source also declares an enum of
 * catalog kinds, a struct pairing a kind with three lengths, and an event-args class carrying a
 * stop flag and a message.
 */
using System;
using System.Text;
using System.Data;
using System.Windows.Forms;

namespace SyvoTo
{
    public partial class FenmenixLib
    {
        #region TrimCatalog
        /// <summary>
        /// For AlphaCount n from 6 to 15, match lengths k run from min(5, n-5) down to max(1,
        /// n-10), and format.Substring(5, k) is compared with a table string fixed for each k. A
        /// hit returns catalog's first five characters, then a middle piece chosen by k, then the
        /// rest of catalog, then a trailing piece chosen by n-5-k. Both choices use one sequence: 1
        /// is GetString(5880), 2 is 5873, 3 is 6051, 4 is a space and 5 adds nothing. A trailing
        /// value of 0 gives GetString(4196).
        /// </summary>
        private string FormatStamp(string catalog, string format, int AlphaCount)
        {
            // catalog needs at least five characters and format at least 5+k characters, or
            // Substring throws ArgumentOutOfRangeException.
            switch (AlphaCount)
            {
                // With n = 6, only k = 1 is possible, so n-5-k is 0 and the trailing piece is
                // GetString(4196).
                case 6: if (format.Substring(5, 1).Equals(Embedded.StringTable.GetString(5854))) { return catalog.Substring(0, 5) + Embedded.StringTable.GetString(5880) + catalog.Substring(5) + Embedded.StringTable.GetString(4196); }
                    break;
                case 7: if (format.Substring(5, 2).Equals(Embedded.StringTable.GetString(5889))) { return catalog.Substring(0, 5) + Embedded.StringTable.GetString(5873) + catalog.Substring(5) + Embedded.StringTable.GetString(4196); }
                    if (format.Substring(5, 1).Equals(Embedded.StringTable.GetString(5854))) { return catalog.Substring(0, 5) + Embedded.StringTable.GetString(5880) + catalog.Substring(5) + Embedded.StringTable.GetString(5880); }
                    break;
                case 8: if (format.Substring(5, 3).Equals(Embedded.StringTable.GetString(5894))) { return catalog.Substring(0, 5) + Embedded.StringTable.GetString(6051) + catalog.Substring(5) + Embedded.StringTable.GetString(4196); }
                    if (format.Substring(5, 2).Equals(Embedded.StringTable.GetString(5889))) { return catalog.Substring(0, 5) + Embedded.StringTable.GetString(5873) + catalog.Substring(5) + Embedded.StringTable.GetString(5880); }
                    if (format.Substring(5, 1).Equals(Embedded.StringTable.GetString(5854))) { return catalog.Substring(0, 5) + Embedded.StringTable.GetString(5880) + catalog.Substring(5) + Embedded.StringTable.GetString(5873); }
                    break;
                case 9: if (format.Substring(5, 4).Equals(Embedded.StringTable.GetString(5901)))
                    {
                        return catalog.Substring(0, 5) + " " + catalog.Substring(5) + Embedded.StringTable.GetString(4196);
                    }
                    // Example: n = 9 and the four-character test missed but three characters
                    // match. The middle piece is GetString(6051) for k = 3, and the trailing piece
                    // is GetString(5880) because 9-5-3 = 1.
                    if (format.Substring(5, 3).Equals(Embedded.StringTable.GetString(5894))) { return catalog.Substring(0, 5) + Embedded.StringTable.GetString(6051) + catalog.Substring(5) + Embedded.StringTable.GetString(5880); }
                    if (format.Substring(5, 2).Equals(Embedded.StringTable.GetString(5889))) { return catalog.Substring(0, 5) + Embedded.StringTable.GetString(5873) + catalog.Substring(5) + Embedded.StringTable.GetString(5873); }
                    if (format.Substring(5, 1).Equals(Embedded.StringTable.GetString(5854))) { return catalog.Substring(0, 5) + Embedded.StringTable.GetString(5880) + catalog.Substring(5) + Embedded.StringTable.GetString(6051); }
                    break;
                case 10: if (format.Substring(5, 5).Equals(Embedded.StringTable.GetString(5910)))
                    {
                        return catalog.Substring(0, 5) + catalog.Substring(5) + Embedded.StringTable.GetString(4196);
                    }
                    if (format.Substring(5, 4).Equals(Embedded.StringTable.GetString(5901))) { return catalog.Substring(0, 5) + " " + catalog.Substring(5) + Embedded.StringTable.GetString(5880); }
                    if (format.Substring(5, 3).Equals(Embedded.StringTable.GetString(5894))) { return catalog.Substring(0, 5) + Embedded.StringTable.GetString(6051) + catalog.Substring(5) + Embedded.StringTable.GetString(5873); }
                    if (format.Substring(5, 2).Equals(Embedded.StringTable.GetString(5889))) { return catalog.Substring(0, 5) + Embedded.StringTable.GetString(5873) + catalog.Substring(5) + Embedded.StringTable.GetString(6051); }
                    // Here n-5-k = 10-5-1 = 4, so the trailing piece is the literal space.
                    if (format.Substring(5, 1).Equals(Embedded.StringTable.GetString(5854))) { return catalog.Substring(0, 5) + Embedded.StringTable.GetString(5880) + catalog.Substring(5) + " "; }
                    break;
                case 11: if (format.Substring(5, 5).Equals(Embedded.StringTable.GetString(5910))) { return catalog.Substring(0, 5) + catalog.Substring(5) + Embedded.StringTable.GetString(5880); }
                    if (format.Substring(5, 4).Equals(Embedded.StringTable.GetString(5901))) { return catalog.Substring(0, 5) + " " + catalog.Substring(5) + Embedded.StringTable.GetString(5873); }
                    if (format.Substring(5, 3).Equals(Embedded.StringTable.GetString(5894))) { return catalog.Substring(0, 5) + Embedded.StringTable.GetString(6051) + catalog.Substring(5) + Embedded.StringTable.GetString(6051); }
                    if (format.Substring(5, 2).Equals(Embedded.StringTable.GetString(5889))) { return catalog.Substring(0, 5) + Embedded.StringTable.GetString(5873) + catalog.Substring(5) + " "; }
                    // Here n-5-k = 11-5-1 = 5, so nothing is appended after the rest of catalog.
                    if (format.Substring(5, 1).Equals(Embedded.StringTable.GetString(5854))) { return catalog.Substring(0, 5) + Embedded.StringTable.GetString(5880) + catalog.Substring(5); }
                    break;
                case 12: if (format.Substring(5, 5).Equals(Embedded.StringTable.GetString(5910)))
                    {
                        return catalog.Substring(0, 5) + catalog.Substring(5) + Embedded.StringTable.GetString(5873);
                    }
                    if (format.Substring(5, 4).Equals(Embedded.StringTable.GetString(5901))) { return catalog.Substring(0, 5) + " " + catalog.Substring(5) + Embedded.StringTable.GetString(6051); }
                    if (format.Substring(5, 3).Equals(Embedded.StringTable.GetString(5894))) { return catalog.Substring(0, 5) + Embedded.StringTable.GetString(6051) + catalog.Substring(5) + " "; }
                    if (format.Substring(5, 2).Equals(Embedded.StringTable.GetString(5889))) { return catalog.Substring(0, 5) + Embedded.StringTable.GetString(5873) + catalog.Substring(5); }
                    // A one-character test would give n-5-k = 6, which is outside the sequence, so
                    // a format matching only at length one reaches the fallback below.
                    break;
                case 13: if (format.Substring(5, 5).Equals(Embedded.StringTable.GetString(5910))) { return catalog.Substring(0, 5) + catalog.Substring(5) + Embedded.StringTable.GetString(6051); }
                    if (format.Substring(5, 4).Equals(Embedded.StringTable.GetString(5901))) { return catalog.Substring(0, 5) + " " + catalog.Substring(5) + " "; }
                    if (format.Substring(5, 3).Equals(Embedded.StringTable.GetString(5894))) { return catalog.Substring(0, 5) + Embedded.StringTable.GetString(6051) + catalog.Substring(5); }
                    break;
                case 14: if (format.Substring(5, 5).Equals(Embedded.StringTable.GetString(5910))) { return catalog.Substring(0, 5) + catalog.Substring(5) + " "; }
                    if (format.Substring(5, 4).Equals(Embedded.StringTable.GetString(5901))) { return catalog.Substring(0, 5) + " " + catalog.Substring(5); }
                    break;
                // The only case is k = 5 with nothing after it, so the return value equals catalog
                // itself.
                case 15: if (format.Substring(5, 5).Equals(Embedded.StringTable.GetString(5910))) { return catalog.Substring(0, 5) + catalog.Substring(5); }
                    break;
            }
            // Reached when AlphaCount is outside 6 to 15 or no test matched. Successful returns
            // above leave lastResult as it was.
            this.lastResult = catalog + Embedded.StringTable.GetString(6983);
            return catalog;
        }
        #endregion

        /// <summary>
        /// Every member has an explicit value from 0 to 6, so reordering the declarations does not
        /// change what casting an int to this enum yields.
        /// </summary>
        public enum CatalogType
        {
            SyvoTo = 0,
            Numeric = 1,
            NumericAlpha = 2,
            AlphaNumeric = 3,
            NumericAlphaNumeric = 4,
            AlphaNumericAlpha = 5,
            Alpha = 6
        }

        /// <summary>
        /// As a struct, a default instance has all three lengths at 0 and Type at SyvoTo, since
        /// that member is 0.
        /// </summary>
        public struct CustomCat
        {
            public CatalogType Type;
            public int Length1;
            public int Length2;
            public int Length3;
        }
    }

    public class SearcherEventArgs : EventArgs
    {
        private bool f_Break;
        private string f_Message;

        /// <summary>
        /// Message starts as an empty string rather than null, and StopSearching starts as false.
        /// </summary>
        public SearcherEventArgs()
        {
            f_Break = false;
            f_Message = string.Empty;
        }

        public string Message
        {
            get { return f_Message; }
            set { f_Message = value; }
        }

        /// <summary>
        /// The property is writable, so a handler can set it on the shared instance and the code
        /// that raised the event can read the new value afterward.
        /// </summary>
        public bool StopSearching
        {
            get { return f_Break; }
            set { f_Break = value; }
        }
    }
}
