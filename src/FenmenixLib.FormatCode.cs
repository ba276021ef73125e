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
        /// Set only when no layout matched, to DNSname plus the error text. A successful format
        /// never clears it, so it can still hold a note from an earlier call.
        /// </summary>
#if REPEATED_MEMBERS // repeats the field that FenmenixLib.cs holds; that copy is built
        String lastResult;
#endif
        /// <summary>
        /// Picks the output layout from qty and from which reference pattern CDSM carries after its
        /// first two characters. Within each qty case the checks run in a fixed order and the first
        /// match returns, so reordering them changes which layout wins when CDSM matches more than
        /// one. Every path with no match falls through, records lastResult, and returns DNSname
        /// unchanged.
        /// </summary>
        private string FormatCode(string DNSname, string CDSM, int qty)
        {
            // qty selects the branch, but nothing here checks it against DNSname.Length or
            // CDSM.Length. Each Substring assumes both strings are long enough for that qty, and a
            // shorter string throws ArgumentOutOfRangeException rather than reaching the fallback.
            // For example, case 12 reads CDSM.Substring(7, 5), which needs CDSM to hold at least
            // 12 characters.
            switch (qty)
            {
                case 4:
                    // The first two checks in cases 4 to 6 need the second character of DNSname to
                    // match the marker string. The outputs from these checks start with a space
                    // rather than the StringTable(5873) prefix.
                    if (DNSname.Substring(1, 1).Equals(StringTable.GetString(5857)))
                    {
                        if (CDSM.Substring(2, 2).Equals(StringTable.GetString(5889)))
                        {
                            return(' ' + DNSname.Substring(0, 2) + StringTable.GetString(4196) + DNSname.Substring(2, 2) + StringTable.GetString(4196));
                        }
                    }
                    // This repeats the same DNSname test as the check above and only tries the
                    // hyphen test on the same CDSM slice. It is reached only when the exact
                    // pattern compare above failed.
                    if (DNSname.Substring(1, 1).Equals(StringTable.GetString(5857)))
                    {
                        if (!IsWithoutHyphen(CDSM.Substring(2, 2)))
                        {
                            return(' ' + DNSname.Substring(0, 2) + StringTable.GetString(5860) + DNSname.Substring(2, 1) + DNSname.Substring(3, 1) + StringTable.GetString(5880));
                        }
                    }
                    // The EndsWith test on the full CDSM comes after the two marker checks. A CDSM
                    // that ends with the pattern but whose DNSname has the marker is therefore
                    // formatted by the branches above first.
                    if (CDSM.EndsWith(StringTable.GetString(5889)))
                    {
                        return(StringTable.GetString(5873) + DNSname.Substring(0, 2) + StringTable.GetString(5873) + DNSname.Substring(2) + StringTable.GetString(4196));
                    }
                    // Case 4 always returns. When nothing above matched, this layout is the
                    // fallback, so a 4-character entry never reaches the error path at the end.
                    return(StringTable.GetString(5873) + DNSname.Substring(0, 2) + StringTable.GetString(5880) + DNSname.Substring(2) + StringTable.GetString(5880));
                case 5:
                    if (DNSname.Substring(1, 1).Equals(StringTable.GetString(5857)))
                    {
                        if (CDSM.Substring(2, 3).Equals(StringTable.GetString(5894)))
                        {
                            return(' ' + DNSname.Substring(0, 2) + StringTable.GetString(5880) + DNSname.Substring(2, 3) + StringTable.GetString(4196));
                        }
                    }
                    if (DNSname.Substring(1, 1).Equals(StringTable.GetString(5857)))
                    {
                        if (!IsWithoutHyphen(CDSM.Substring(2, 3)))
                        {
                            return(' ' + DNSname.Substring(0, 2) + StringTable.GetString(4196) + DNSname.Substring(2, 2) +DNSname.Substring(4, 1)  + StringTable.GetString(5880));
                        }
                    }
                    if (CDSM.EndsWith(StringTable.GetString(5894)))
                    {
                        return(StringTable.GetString(5873) + DNSname.Substring(0, 2) + StringTable.GetString(6051) + DNSname.Substring(2) + StringTable.GetString(4196));
                    }
                    if (CDSM.Substring(2, 2).Equals(StringTable.GetString(5889)))
                    {
                        return(StringTable.GetString(5873) + DNSname.Substring(0, 2) + StringTable.GetString(5873) + DNSname.Substring(2) + StringTable.GetString(5880));
                    }
                    if (CDSM.Substring(2, 1).Equals(StringTable.GetString(5854)))
                    {
                        return(StringTable.GetString(5873) + DNSname.Substring(0, 2) + StringTable.GetString(5880) + DNSname.Substring(2) + StringTable.GetString(5873));
                    }

                    // When none of the case 5 patterns match, control leaves the switch and takes
                    // the shared error return after it.
                    break;
                case 6:
                    if (DNSname.Substring(1, 1).Equals(StringTable.GetString(5857)))
                    {
                        if (CDSM.Substring(2, 4).Equals(StringTable.GetString(5901)))
                        {
                            return(' ' + DNSname.Substring(0, 2) + StringTable.GetString(6051) + ' ' + DNSname.Substring(2, 4)  + StringTable.GetString(4196));
                        }
                    }
                    if (DNSname.Substring(1, 1).Equals(StringTable.GetString(5857)))
                    {
                        if (!IsWithoutHyphen(CDSM.Substring(2, 4)))
                        {
                            return(' ' + DNSname.Substring(0, 2) + StringTable.GetString(5880) + DNSname.Substring(2, 3) + DNSname.Substring(5, 1)  + StringTable.GetString(5880));
                        }
                    }
                    if (CDSM.EndsWith(StringTable.GetString(5901)))
                    {
                        return(StringTable.GetString(5873) + DNSname.Substring(0, 2) + ' ' + DNSname.Substring(2) + StringTable.GetString(4196));
                    }
                    if (CDSM.Substring(2, 3).Equals(StringTable.GetString(5894)))
                    {
                        return(StringTable.GetString(5873) + DNSname.Substring(0, 2) + StringTable.GetString(6051) + DNSname.Substring(2) + StringTable.GetString(5880));
                    }
                    if (CDSM.Substring(2, 2).Equals(StringTable.GetString(5889)))
                    {
                        return(StringTable.GetString(5873) + DNSname.Substring(0, 2) + StringTable.GetString(5873) + DNSname.Substring(2) + StringTable.GetString(5873));
                    }
                    if (CDSM.Substring(2, 1).Equals(StringTable.GetString(5854)))
                    {
                        return(StringTable.GetString(5873) + DNSname.Substring(0, 2) + StringTable.GetString(5880) + DNSname.Substring(2) + StringTable.GetString(6051));
                    }


                    break;
                case 7:
                    if (CDSM.EndsWith(StringTable.GetString(5910)))
                    {
                        // In cases 7 and 8 the longest pattern, 5910, is tested first and 5854
                        // last. Broader matches further down would otherwise catch codes meant for
                        // the longer patterns.
                        return(StringTable.GetString(5873) + DNSname.Substring(0, 2) +  DNSname.Substring(2) + StringTable.GetString(4196));
                    }
                    if (CDSM.Substring(2, 4).Equals(StringTable.GetString(5901)))
                    {
                        return(StringTable.GetString(5873) + DNSname.Substring(0, 2) + ' ' + DNSname.Substring(2) + StringTable.GetString(5880));
                    }
                    if (CDSM.Substring(2, 3).Equals(StringTable.GetString(5894)))
                    {
                        return(StringTable.GetString(5873) + DNSname.Substring(0, 2) + StringTable.GetString(6051) + DNSname.Substring(2) + StringTable.GetString(5873));
                    }
                    if (CDSM.Substring(2, 2).Equals(StringTable.GetString(5889)))
                    {
                        return(StringTable.GetString(5873) + DNSname.Substring(0, 2) + StringTable.GetString(5873) + DNSname.Substring(2) + StringTable.GetString(6051));
                    }
                    if (CDSM.Substring(2, 1).Equals(StringTable.GetString(5854)))
                    {
                        return(StringTable.GetString(5873) + DNSname.Substring(0, 2) + StringTable.GetString(5880) + DNSname.Substring(2) + ' ');
                    }

                    break;
                case 8:
                    if (CDSM.Substring(2, 5).Equals(StringTable.GetString(5910)))
                    {
                        return(StringTable.GetString(5873) + DNSname.Substring(0, 2) +  DNSname.Substring(2) + StringTable.GetString(5880));
                    }
                    if (CDSM.Substring(2, 4).Equals(StringTable.GetString(5901)))
                    {
                        return(StringTable.GetString(5873) + DNSname.Substring(0, 2) + ' ' + DNSname.Substring(2)  + StringTable.GetString(5873));
                    }
                    if (CDSM.Substring(2, 3).Equals(StringTable.GetString(5894)))
                    {
                        return(StringTable.GetString(5873) + DNSname.Substring(0, 2) + StringTable.GetString(6051) + DNSname.Substring(2)  + StringTable.GetString(6051));
                    }
                    if (CDSM.Substring(2, 2).Equals(StringTable.GetString(5889)))
                    {
                        return(StringTable.GetString(5873) + DNSname.Substring(0, 2) + StringTable.GetString(5873) + DNSname.Substring(2)  + ' ');
                    }
                    if (CDSM.Substring(2, 1).Equals(StringTable.GetString(5854)))
                    {
                        // This is the only layout in case 8 with no trailing text after the tail
                        // of DNSname.
                        return(StringTable.GetString(5873) + DNSname.Substring(0, 2) + StringTable.GetString(5880) + DNSname.Substring(2));
                    }

                    break;
                case 9:
                    // From case 9 on, each pattern match also needs the rest of CDSM after the
                    // pattern to pass the hyphen test. The slice always runs to position qty. For
                    // example, with qty 9 and the pattern at positions 2 to 6, the slice starts at
                    // 7 and is 2 characters long.
                    if (CDSM.Substring(2, 5).Equals(StringTable.GetString(5910)))
                    {
                        if (!IsWithoutHyphen(CDSM.Substring(7, 2)))
                        {
                            return(StringTable.GetString(5873) + DNSname.Substring(0, 2) +  DNSname.Substring(2)  + StringTable.GetString(5873));
                        }
                    }
                    if (CDSM.Substring(2, 4).Equals(StringTable.GetString(5901)))
                    {
                        if (!IsWithoutHyphen(CDSM.Substring(6, 3)))
                        {
                            return(StringTable.GetString(5873) + DNSname.Substring(0, 2) + ' ' + DNSname.Substring(2)  + StringTable.GetString(6051));
                        }
                    }
                    if (CDSM.Substring(2, 3).Equals(StringTable.GetString(5894)))
                    {
                        if (!IsWithoutHyphen(CDSM.Substring(5, 4)))
                        {
                            return(StringTable.GetString(5873) + DNSname.Substring(0, 2) + StringTable.GetString(6051) + DNSname.Substring(2)  + ' ');
                        }
                    }
                    // This test compares a 2-character slice with StringTable(5894), which the
                    // other cases compare against 3-character slices. Its hyphen test covers
                    // positions 4 to 8.
                    if (CDSM.Substring(2, 2).Equals(StringTable.GetString(5894)))
                    {
                        if (!IsWithoutHyphen(CDSM.Substring(4, 5)))
                        {
                            return(StringTable.GetString(5873) + DNSname.Substring(0, 2) + StringTable.GetString(5873) + DNSname.Substring(2));
                        }
                    }
                    break;
                case 10:
                    if (CDSM.Substring(2, 5).Equals(StringTable.GetString(5910)))
                    {
                        if (!IsWithoutHyphen(CDSM.Substring(7, 3)))
                        {
                            return(StringTable.GetString(5873) + DNSname.Substring(0, 2) +  DNSname.Substring(2)  + StringTable.GetString(6051));
                        }
                    }
                    if (CDSM.Substring(2, 4).Equals(StringTable.GetString(5901)))
                    {
                        if (!IsWithoutHyphen(CDSM.Substring(6, 4)))
                        {
                            return(StringTable.GetString(5873) + DNSname.Substring(0, 2) + ' ' + DNSname.Substring(2) + ' ');
                        }
                    }
                    if (CDSM.Substring(2, 3).Equals(StringTable.GetString(5894)))
                    {
                        if (!IsWithoutHyphen(CDSM.Substring(5, 5)))
                        {
                            return(StringTable.GetString(5873) + DNSname.Substring(0, 2) + StringTable.GetString(6051) + DNSname.Substring(2) );
                        }
                    }
                    break;
                case 11:
                    if (CDSM.Substring(2, 5).Equals(StringTable.GetString(5910)))
                    {
                        if (!IsWithoutHyphen(CDSM.Substring(7, 4)))
                        {
                            return(StringTable.GetString(5873) + DNSname.Substring(0, 2) + DNSname.Substring(2)  + ' ');
                        }
                    }
                    if (CDSM.Substring(2, 4).Equals(StringTable.GetString(5901)))
                    {
                        if (!IsWithoutHyphen(CDSM.Substring(6, 5)))
                        {
                            return(StringTable.GetString(5873) + DNSname.Substring(0, 2) + ' ' + DNSname.Substring(2) );
                        }
                    }
                    break;
                case 12:
                    if (CDSM.Substring(2, 5).Equals(StringTable.GetString(5910)))
                    {
                        if (!IsWithoutHyphen(CDSM.Substring(7, 5)))
                        {
                            // For 12-character entries the only layout is the prefix followed by
                            // the whole of DNSname, so the entry is otherwise copied as it is.
                            return(StringTable.GetString(5873) + DNSname);
                        }
                    }
                    break;
                // Any qty outside 4 to 12 records the error note and returns the entry unchanged,
                // the same as the fall-through after the switch.
                default:
                    lastResult = DNSname + StringTable.GetString(6258);
                    return DNSname;

            }

            // This is reached by the break in every case from 5 to 12 when no pattern matched.
            lastResult = DNSname + StringTable.GetString(6258);
            return DNSname;
        }

    }
}
