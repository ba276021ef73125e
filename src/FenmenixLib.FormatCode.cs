using System;
using System.Text;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlServerCe;
using System.Security.Cryptography;
using Xceed.Zip;
using Xceed.FileSystem;
using System.Security.Cryptography.X509Certificates;
using Embedded;

namespace SyvoTo
{
    public partial class FenmenixLib
    {
        /// <summary>
        /// Set only when no layout matched, to number plus the error text. A successful format
        /// never clears it, so it can still hold a note from an earlier call.
        /// </summary>
#if REPEATED_MEMBERS // repeats the field that FenmenixLib.cs holds; that copy is built
        String lastResult;
#endif
        /// <summary>
        /// Picks the output layout from length and from which reference pattern template carries after its
        /// first two characters. Within each length case the checks run in a fixed order and the first
        /// match returns, so reordering them changes which layout wins when template matches more than
        /// one. Every path with no match falls through, records lastResult, and returns number
        /// unchanged.
        /// </summary>
        private string FormatCode(string number, string template, int length)
        {
            // length selects the branch, but nothing here checks it against number.Length or
            // template.Length. Each Substring assumes both strings are long enough for that length, and a
            // shorter string throws ArgumentOutOfRangeException rather than reaching the fallback.
            // For example, case 12 reads template.Substring(7, 5), which needs template to hold at least
            // 12 characters.
            switch (length)
            {
                case 4:
                    // The first two checks in cases 4 to 6 need the second character of number to
                    // match the marker string. The outputs from these checks start with a space
                    // rather than the StringTable(5873) prefix.
                    if (number.Substring(1, 1).Equals(StringTable.GetString(5857)))
                    {
                        if (template.Substring(2, 2).Equals(StringTable.GetString(5889)))
                        {
                            return(' ' + number.Substring(0, 2) + StringTable.GetString(4196) + number.Substring(2, 2) + StringTable.GetString(4196));
                        }
                    }
                    // This repeats the same number test as the check above and only tries the
                    // hyphen test on the same template slice. It is reached only when the exact
                    // pattern compare above failed.
                    if (number.Substring(1, 1).Equals(StringTable.GetString(5857)))
                    {
                        if (!IsWithoutHyphen(template.Substring(2, 2)))
                        {
                            return(' ' + number.Substring(0, 2) + StringTable.GetString(5860) + number.Substring(2, 1) + number.Substring(3, 1) + StringTable.GetString(5880));
                        }
                    }
                    // The EndsWith test on the full template comes after the two marker checks. A template
                    // that ends with the pattern but whose number has the marker is therefore
                    // formatted by the branches above first.
                    if (template.EndsWith(StringTable.GetString(5889)))
                    {
                        return(StringTable.GetString(5873) + number.Substring(0, 2) + StringTable.GetString(5873) + number.Substring(2) + StringTable.GetString(4196));
                    }
                    // Case 4 always returns. When nothing above matched, this layout is the
                    // fallback, so a 4-character entry never reaches the error path at the end.
                    return(StringTable.GetString(5873) + number.Substring(0, 2) + StringTable.GetString(5880) + number.Substring(2) + StringTable.GetString(5880));
                case 5:
                    if (number.Substring(1, 1).Equals(StringTable.GetString(5857)))
                    {
                        if (template.Substring(2, 3).Equals(StringTable.GetString(5894)))
                        {
                            return(' ' + number.Substring(0, 2) + StringTable.GetString(5880) + number.Substring(2, 3) + StringTable.GetString(4196));
                        }
                    }
                    if (number.Substring(1, 1).Equals(StringTable.GetString(5857)))
                    {
                        if (!IsWithoutHyphen(template.Substring(2, 3)))
                        {
                            return(' ' + number.Substring(0, 2) + StringTable.GetString(4196) + number.Substring(2, 2) +number.Substring(4, 1)  + StringTable.GetString(5880));
                        }
                    }
                    if (template.EndsWith(StringTable.GetString(5894)))
                    {
                        return(StringTable.GetString(5873) + number.Substring(0, 2) + StringTable.GetString(6051) + number.Substring(2) + StringTable.GetString(4196));
                    }
                    if (template.Substring(2, 2).Equals(StringTable.GetString(5889)))
                    {
                        return(StringTable.GetString(5873) + number.Substring(0, 2) + StringTable.GetString(5873) + number.Substring(2) + StringTable.GetString(5880));
                    }
                    if (template.Substring(2, 1).Equals(StringTable.GetString(5854)))
                    {
                        return(StringTable.GetString(5873) + number.Substring(0, 2) + StringTable.GetString(5880) + number.Substring(2) + StringTable.GetString(5873));
                    }

                    // When none of the case 5 patterns match, control leaves the switch and takes
                    // the shared error return after it.
                    break;
                case 6:
                    if (number.Substring(1, 1).Equals(StringTable.GetString(5857)))
                    {
                        if (template.Substring(2, 4).Equals(StringTable.GetString(5901)))
                        {
                            return(' ' + number.Substring(0, 2) + StringTable.GetString(6051) + ' ' + number.Substring(2, 4)  + StringTable.GetString(4196));
                        }
                    }
                    if (number.Substring(1, 1).Equals(StringTable.GetString(5857)))
                    {
                        if (!IsWithoutHyphen(template.Substring(2, 4)))
                        {
                            return(' ' + number.Substring(0, 2) + StringTable.GetString(5880) + number.Substring(2, 3) + number.Substring(5, 1)  + StringTable.GetString(5880));
                        }
                    }
                    if (template.EndsWith(StringTable.GetString(5901)))
                    {
                        return(StringTable.GetString(5873) + number.Substring(0, 2) + ' ' + number.Substring(2) + StringTable.GetString(4196));
                    }
                    if (template.Substring(2, 3).Equals(StringTable.GetString(5894)))
                    {
                        return(StringTable.GetString(5873) + number.Substring(0, 2) + StringTable.GetString(6051) + number.Substring(2) + StringTable.GetString(5880));
                    }
                    if (template.Substring(2, 2).Equals(StringTable.GetString(5889)))
                    {
                        return(StringTable.GetString(5873) + number.Substring(0, 2) + StringTable.GetString(5873) + number.Substring(2) + StringTable.GetString(5873));
                    }
                    if (template.Substring(2, 1).Equals(StringTable.GetString(5854)))
                    {
                        return(StringTable.GetString(5873) + number.Substring(0, 2) + StringTable.GetString(5880) + number.Substring(2) + StringTable.GetString(6051));
                    }


                    break;
                case 7:
                    if (template.EndsWith(StringTable.GetString(5910)))
                    {
                        // In cases 7 and 8 the longest pattern, 5910, is tested first and 5854
                        // last. Broader matches further down would otherwise catch codes meant for
                        // the longer patterns.
                        return(StringTable.GetString(5873) + number.Substring(0, 2) +  number.Substring(2) + StringTable.GetString(4196));
                    }
                    if (template.Substring(2, 4).Equals(StringTable.GetString(5901)))
                    {
                        return(StringTable.GetString(5873) + number.Substring(0, 2) + ' ' + number.Substring(2) + StringTable.GetString(5880));
                    }
                    if (template.Substring(2, 3).Equals(StringTable.GetString(5894)))
                    {
                        return(StringTable.GetString(5873) + number.Substring(0, 2) + StringTable.GetString(6051) + number.Substring(2) + StringTable.GetString(5873));
                    }
                    if (template.Substring(2, 2).Equals(StringTable.GetString(5889)))
                    {
                        return(StringTable.GetString(5873) + number.Substring(0, 2) + StringTable.GetString(5873) + number.Substring(2) + StringTable.GetString(6051));
                    }
                    if (template.Substring(2, 1).Equals(StringTable.GetString(5854)))
                    {
                        return(StringTable.GetString(5873) + number.Substring(0, 2) + StringTable.GetString(5880) + number.Substring(2) + ' ');
                    }

                    break;
                case 8:
                    if (template.Substring(2, 5).Equals(StringTable.GetString(5910)))
                    {
                        return(StringTable.GetString(5873) + number.Substring(0, 2) +  number.Substring(2) + StringTable.GetString(5880));
                    }
                    if (template.Substring(2, 4).Equals(StringTable.GetString(5901)))
                    {
                        return(StringTable.GetString(5873) + number.Substring(0, 2) + ' ' + number.Substring(2)  + StringTable.GetString(5873));
                    }
                    if (template.Substring(2, 3).Equals(StringTable.GetString(5894)))
                    {
                        return(StringTable.GetString(5873) + number.Substring(0, 2) + StringTable.GetString(6051) + number.Substring(2)  + StringTable.GetString(6051));
                    }
                    if (template.Substring(2, 2).Equals(StringTable.GetString(5889)))
                    {
                        return(StringTable.GetString(5873) + number.Substring(0, 2) + StringTable.GetString(5873) + number.Substring(2)  + ' ');
                    }
                    if (template.Substring(2, 1).Equals(StringTable.GetString(5854)))
                    {
                        // This is the only layout in case 8 with no trailing text after the tail
                        // of number.
                        return(StringTable.GetString(5873) + number.Substring(0, 2) + StringTable.GetString(5880) + number.Substring(2));
                    }

                    break;
                case 9:
                    // From case 9 on, each pattern match also needs the rest of template after the
                    // pattern to pass the hyphen test. The slice always runs to position length. For
                    // example, with length 9 and the pattern at positions 2 to 6, the slice starts at
                    // 7 and is 2 characters long.
                    if (template.Substring(2, 5).Equals(StringTable.GetString(5910)))
                    {
                        if (!IsWithoutHyphen(template.Substring(7, 2)))
                        {
                            return(StringTable.GetString(5873) + number.Substring(0, 2) +  number.Substring(2)  + StringTable.GetString(5873));
                        }
                    }
                    if (template.Substring(2, 4).Equals(StringTable.GetString(5901)))
                    {
                        if (!IsWithoutHyphen(template.Substring(6, 3)))
                        {
                            return(StringTable.GetString(5873) + number.Substring(0, 2) + ' ' + number.Substring(2)  + StringTable.GetString(6051));
                        }
                    }
                    if (template.Substring(2, 3).Equals(StringTable.GetString(5894)))
                    {
                        if (!IsWithoutHyphen(template.Substring(5, 4)))
                        {
                            return(StringTable.GetString(5873) + number.Substring(0, 2) + StringTable.GetString(6051) + number.Substring(2)  + ' ');
                        }
                    }
                    // This test compares a 2-character slice with StringTable(5894), which the
                    // other cases compare against 3-character slices. Its hyphen test covers
                    // positions 4 to 8.
                    if (template.Substring(2, 2).Equals(StringTable.GetString(5894)))
                    {
                        if (!IsWithoutHyphen(template.Substring(4, 5)))
                        {
                            return(StringTable.GetString(5873) + number.Substring(0, 2) + StringTable.GetString(5873) + number.Substring(2));
                        }
                    }
                    break;
                case 10:
                    if (template.Substring(2, 5).Equals(StringTable.GetString(5910)))
                    {
                        if (!IsWithoutHyphen(template.Substring(7, 3)))
                        {
                            return(StringTable.GetString(5873) + number.Substring(0, 2) +  number.Substring(2)  + StringTable.GetString(6051));
                        }
                    }
                    if (template.Substring(2, 4).Equals(StringTable.GetString(5901)))
                    {
                        if (!IsWithoutHyphen(template.Substring(6, 4)))
                        {
                            return(StringTable.GetString(5873) + number.Substring(0, 2) + ' ' + number.Substring(2) + ' ');
                        }
                    }
                    if (template.Substring(2, 3).Equals(StringTable.GetString(5894)))
                    {
                        if (!IsWithoutHyphen(template.Substring(5, 5)))
                        {
                            return(StringTable.GetString(5873) + number.Substring(0, 2) + StringTable.GetString(6051) + number.Substring(2) );
                        }
                    }
                    break;
                case 11:
                    if (template.Substring(2, 5).Equals(StringTable.GetString(5910)))
                    {
                        if (!IsWithoutHyphen(template.Substring(7, 4)))
                        {
                            return(StringTable.GetString(5873) + number.Substring(0, 2) + number.Substring(2)  + ' ');
                        }
                    }
                    if (template.Substring(2, 4).Equals(StringTable.GetString(5901)))
                    {
                        if (!IsWithoutHyphen(template.Substring(6, 5)))
                        {
                            return(StringTable.GetString(5873) + number.Substring(0, 2) + ' ' + number.Substring(2) );
                        }
                    }
                    break;
                case 12:
                    if (template.Substring(2, 5).Equals(StringTable.GetString(5910)))
                    {
                        if (!IsWithoutHyphen(template.Substring(7, 5)))
                        {
                            // For 12-character entries the only layout is the prefix followed by
                            // the whole of number, so the entry is otherwise copied as it is.
                            return(StringTable.GetString(5873) + number);
                        }
                    }
                    break;
                // Any length outside 4 to 12 records the error note and returns the entry unchanged,
                // the same as the fall-through after the switch.
                default:
                    lastResult = number + StringTable.GetString(6258);
                    return number;

            }

            // This is reached by the break in every case from 5 to 12 when no pattern matched.
            lastResult = number + StringTable.GetString(6258);
            return number;
        }

    }
}
