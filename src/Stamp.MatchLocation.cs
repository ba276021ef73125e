/*
 * Decides whether a stamp, or one of its sub-records, meets a location criterion from a search,
 * and resets a stamp's data before reuse. The first MatchLocation overload scans the stamp's own
 * grade, first day cover, plate block and plate coil collections or its master record, chosen by a
 * table source. The other four overloads test a single record with the same rules, so a caller can
 * filter entries one at a time. Every test reads a record's Location string, so each Location the
 * code reaches must be non-null or the Length, Compare or IndexOf call throws. ClearAllData
 * empties the same collections and master fields that the matching reads.
 */
using System;
using System.Windows.Forms;

namespace SyvoTo
{
    public partial class Stamp
    {

        /// <summary>
        /// Resets the stamp to an empty state while keeping the three caller-supplied calculation
        /// settings. Afterwards every collection searched by MatchLocation is empty, so MissingAll
        /// then depends only on the master's Location, and the other modes find nothing in the
        /// collections.
        /// </summary>
        public void ClearAllData(bool calcNH, bool calcAuto, bool calcNHPerc)
        {
            // Set the calculation flags and clear the other attributes
            applyNHPercent = calcNH;
            // The parameter shares its name with the field, so "this." is required here; without
            // it the parameter would be assigned to itself and the field would stay unchanged.
            this.calcAuto = calcAuto;
            calcNPercent = calcNHPerc;
            hasSupplied = false;
            isActive = false;
            haveSpi = false;
            comments = "";
            spiImage = "";
            spiText = "";

            // Initialize the fenmenix stamp and udmaster stamp
            EraseStamp(ref standardMaster);
            EraseStamp(ref master, false);

            // Clear the collections
            plateNumberBlocks.Clear();
            plateNumberCoils.Clear();
            customFields.Clear();
            grades.Clear();
            firstDayCovers.Clear();
            pwlRecords.Clear();
            pslRecords.Clear();

            // Reset the UD master stamp
            standardMaster.SeqNum = 1;
            master.SeqNum = 1;
            master.UserCat1 = "";
            master.UserCat2 = "";
            master.UserCat3 = "";
            master.UserCat4 = "";
            master.AltCat1 = "";
            master.AltCat2 = "";
            master.AltCat3 = "";
            master.AltCat4 = "";
            master.Fenmenix = "";
            master.Minkus = "";
        }


        /// <summary>
        /// Tests the whole stamp against a location criterion. For every mode except MissingAll,
        /// the source picks one collection or the master, and a single qualifying entry is enough
        /// to return true. Empty collections therefore give false. The loops do not stop at the
        /// first hit, but the result is the same because isMatch is only ever set in one direction
        /// inside each mode.
        /// </summary>
        public bool MatchLocation(Searcher.LocationMatch matchType, string value, Constants.TableSource source)
        {
            // Stays false for any match type or source without a case below. The DoNotMatch value
            // has no case in this overload, so it also yields false.
            bool isMatch = false;
            int i;
            FirstDayCover fdcItem;
            PlateNumberCoil pncItem;
            PlateNumberBlock pnbItem;
            GradeData grdItem;

            switch (matchType)
            {

                // Ignores both source and value and looks at all four collections plus the master.
                // The result is true only when every Location is empty. For example, three grades
                // with empty locations and one FDC located at "Shelf A" give false.
                case Searcher.LocationMatch.MissingAll:
                    // Search should ignore entries when there is some data in any of the locations.

                    isMatch = true;

                    // Grades
                    for (i = 0; i < grades.Count; i++)
                    {
                        // Any non-empty grade location rules the stamp out; later empty entries
                        // cannot set it back to true.
                        grdItem = grades[i];
                        if (grdItem.Location.Length > 0)
                        {
                            isMatch = false;
                        }
                    }

                    // FDC
                    for (i = 0; i < firstDayCovers.Count; i++)
                    {
                        // The same all-empty rule applied to first day covers.
                        fdcItem = firstDayCovers[i];
                        if (fdcItem.Location.Length > 0)
                        {
                            isMatch = false;
                        }
                    }

                    // PNB
                    for (i = 0; i < plateNumberBlocks.Count; i++)
                    {
                        // The same rule applied to plate number blocks.
                        pnbItem = plateNumberBlocks[i];
                        if (pnbItem.Location.Length > 0)
                        {
                            isMatch = false;
                        }
                    }

                    // PNC
                    for (i = 0; i < plateNumberCoils.Count; i++)
                    {
                        // The same rule applied to plate number coils.
                        pncItem = plateNumberCoils[i];
                        if (pncItem.Location.Length > 0)
                        {
                            isMatch = false;
                        }
                    }

                    // Master
                    if (master.Location.Length > 0)
                    {
                        // The master is checked last but carries equal weight: a located master
                        // alone makes the result false even when every collection is empty.
                        isMatch = false;
                    }

                    break;

                // True when at least one entry in the chosen collection has an empty Location.
                // This differs from MissingAll, which needs every entry empty across all sources.
                // A collection with no entries gives false here.
                case Searcher.LocationMatch.MissingLocation:

                    // Each source case touches only its own collection. A TableSource value with
                    // no case leaves the result false.
                    switch (source)
                    {

                        case Constants.TableSource.GradeData:

                            // Check for empty entries
                            for (i = 0; i < grades.Count; i++)
                            {
                                grdItem = grades[i];
                                // A zero length means no location was recorded; a Location made
                                // only of spaces has a non-zero length and does not count as
                                // missing.
                                if (grdItem.Location.Length == 0)
                                {
                                    isMatch = true;
                                }
                            }
                            break;

                        case Constants.TableSource.FDC:

                            // Check for empty entries
                            for (i = 0; i < firstDayCovers.Count; i++)
                            {
                                fdcItem = firstDayCovers[i];
                                if (fdcItem.Location.Length == 0)
                                {
                                    isMatch = true;
                                }
                            }
                            break;

                        case Constants.TableSource.UDPNB:

                            // Check for empty entries
                            for (i = 0; i < plateNumberBlocks.Count; i++)
                            {
                                pnbItem = plateNumberBlocks[i];
                                if (pnbItem.Location.Length == 0)
                                {
                                    isMatch = true;
                                }
                            }
                            break;

                        case Constants.TableSource.UDPNC:

                            // Check for empty entries
                            for (i = 0; i < plateNumberCoils.Count; i++)
                            {
                                pncItem = plateNumberCoils[i];
                                if (pncItem.Location.Length == 0)
                                {
                                    isMatch = true;
                                }
                            }
                            break;

                        case Constants.TableSource.UDMaster:

                            // Check master too
                            if (master.Location.Length == 0)
                            {
                                isMatch = true;
                            }
                            break;

                    }

                    break;

                // Compares the whole Location with value, ignoring case. For example, value "box
                // 3" matches a Location of "Box 3" because string.Compare with ignoreCase true
                // returns 0. A Location of "Box 3a" does not match.
                case Searcher.LocationMatch.Exact:

                    switch (source)
                    {

                        case Constants.TableSource.GradeData:

                            // Check exact match
                            for (i = 0; i < grades.Count; i++)
                            {
                                grdItem = grades[i];
                                // string.Compare with the boolean overload uses the current
                                // culture, unlike the ordinal comparison in the Partial mode. A
                                // null value compares unequal to any non-null Location.
                                if (string.Compare(grdItem.Location, value, true) == 0)
                                {
                                    isMatch = true;
                                }
                            }

                            break;

                        case Constants.TableSource.FDC:

                            // Check exact match
                            for (i = 0; i < firstDayCovers.Count; i++)
                            {
                                fdcItem = firstDayCovers[i];
                                if (string.Compare(fdcItem.Location, value, true) == 0)
                                {
                                    isMatch = true;
                                }
                            }

                            break;

                        case Constants.TableSource.UDPNB:

                            // Check exact match
                            for (i = 0; i < plateNumberBlocks.Count; i++)
                            {
                                pnbItem = plateNumberBlocks[i];
                                if (string.Compare(pnbItem.Location, value, true) == 0)
                                {
                                    isMatch = true;
                                }
                            }

                            break;

                        case Constants.TableSource.UDPNC:

                            // Check exact match
                            for (i = 0; i < plateNumberCoils.Count; i++)
                            {
                                pncItem = plateNumberCoils[i];
                                if (string.Compare(pncItem.Location, value, true) == 0)
                                {
                                    isMatch = true;
                                }
                            }

                            break;

                        case Constants.TableSource.UDMaster:

                            // Check master too
                            if (string.Compare(master.Location, value, true) == 0)
                            {
                                isMatch = true;
                            }
                            break;

                    }

                    break;

                // True when value occurs anywhere inside some entry's Location, ignoring case. For
                // example, value "box" in "Album Box 3" is found at index 6, so the result is
                // true.
                case Searcher.LocationMatch.Partial:

                    switch (source)
                    {
                        case Constants.TableSource.GradeData:

                            // Check partial match
                            for (i = 0; i < grades.Count; i++)
                            {
                                grdItem = grades[i];
                                // An empty value is found at index 0 in every string, so it
                                // matches any entry, including one with an empty Location. A null
                                // value makes IndexOf throw ArgumentNullException.
                                if (grdItem.Location.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0)
                                {
                                    isMatch = true;
                                }
                            }

                            break;

                        case Constants.TableSource.FDC:

                            // Check partial match
                            for (i = 0; i < firstDayCovers.Count; i++)
                            {
                                fdcItem = firstDayCovers[i];
                                if (fdcItem.Location.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0)
                                {
                                    isMatch = true;
                                }
                            }

                            break;

                        case Constants.TableSource.UDPNB:

                            // Check partial match
                            for (i = 0; i < plateNumberBlocks.Count; i++)
                            {
                                pnbItem = plateNumberBlocks[i];
                                // The ordinal ignore-case comparison here differs from the
                                // culture-based Exact mode, so a few characters can match in one
                                // mode and not the other.
                                if (pnbItem.Location.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0)
                                {
                                    isMatch = true;
                                }
                            }

                            break;

                        case Constants.TableSource.UDPNC:

                            // Check partial match
                            for (i = 0; i < plateNumberCoils.Count; i++)
                            {
                                pncItem = plateNumberCoils[i];
                                if (pncItem.Location.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0)
                                {
                                    isMatch = true;
                                }
                            }

                            break;

                        case Constants.TableSource.UDMaster:

                            // Check master too
                            if (master.Location.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0)
                            {
                                isMatch = true;
                            }
                            break;

                    }

                    break;


                // The opposite of MissingLocation: true when at least one entry in the chosen
                // collection has a non-empty Location. value is not read.
                case Searcher.LocationMatch.AnyLocation:

                    switch (source)
                    {

                        case Constants.TableSource.GradeData:

                            // Check for any locations
                            for (i = 0; i < grades.Count; i++)
                            {
                                grdItem = grades[i];
                                if (grdItem.Location.Length > 0)
                                {
                                    isMatch = true;
                                }
                            }

                            break;

                        case Constants.TableSource.FDC:

                            // Check for any locations
                            for (i = 0; i < firstDayCovers.Count; i++)
                            {
                                fdcItem = firstDayCovers[i];
                                if (fdcItem.Location.Length > 0)
                                {
                                    isMatch = true;
                                }
                            }

                            break;

                        case Constants.TableSource.UDPNB:

                            // Check for any locations
                            for (i = 0; i < plateNumberBlocks.Count; i++)
                            {
                                pnbItem = plateNumberBlocks[i];
                                if (pnbItem.Location.Length > 0)
                                {
                                    isMatch = true;
                                }
                            }

                            break;

                        case Constants.TableSource.UDPNC:

                            // Check for any locations
                            for (i = 0; i < plateNumberCoils.Count; i++)
                            {
                                pncItem = plateNumberCoils[i];
                                if (pncItem.Location.Length > 0)
                                {
                                    isMatch = true;
                                }
                            }

                            break;

                        case Constants.TableSource.UDMaster:

                            // Check master too
                            if (master.Location.Length > 0)
                            {
                                isMatch = true;
                            }
                            break;

                    }

                    break;
            }

            // Each mode sets the result only once, so no later case can overwrite an earlier
            // decision.
            return isMatch;
        }


        /// <summary>
        /// Applies the location criterion to one plate number block instead of a whole stamp. There
        /// is no source parameter because the record itself is the target.
        /// </summary>
        public bool MatchLocation(Searcher.LocationMatch matchType, string value, PlateNumberBlock pnb)
        {
            bool isMatch = false;

            switch (matchType)
            {
                // DoNotMatch means location is not part of the search, so every entry passes. This
                // is unlike the stamp-level overload, where DoNotMatch falls through to false.
                case Searcher.LocationMatch.DoNotMatch:
                    // Ignore this entry
                    isMatch = true;
                    break;

                // For a single record this gives the same answer as MissingLocation: true exactly
                // when this Location is empty.
                case Searcher.LocationMatch.MissingAll:

                    // Search should ignore entries when there is some data in any of the locations.
                    isMatch = true;
                    if (pnb.Location.Length > 0)
                    {
                        isMatch = false;
                    }

                    break;

                case Searcher.LocationMatch.MissingLocation:

                    // Allow empty entries
                    if (pnb.Location.Length == 0)
                    {
                        isMatch = true;
                    }
                    break;

                // Uses the same culture-based ignore-case comparison as the stamp-level Exact
                // mode, so both levels agree on what counts as equal.
                case Searcher.LocationMatch.Exact:

                    // Check exact match (no case match)
                    if (string.Compare(pnb.Location, value, true) == 0)
                    {
                        isMatch = true;
                    }
                    break;

                case Searcher.LocationMatch.Partial:

                    // Check partial match
                    if (pnb.Location.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        isMatch = true;
                    }
                    break;

                // True for any block whose Location has at least one character, including a
                // Location made only of spaces.
                case Searcher.LocationMatch.AnyLocation:

                    // Return entries that have any data in location
                    if (pnb.Location.Length > 0)
                    {
                        isMatch = true;
                    }
                    break;
            }

            return isMatch;
        }


        /// <summary>
        /// The same per-record rules as the plate number block overload, applied to a plate number
        /// coil. DoNotMatch passes every coil.
        /// </summary>
        public bool MatchLocation(Searcher.LocationMatch matchType, string value, PlateNumberCoil pnc)
        {
            bool isMatch = false;

            switch (matchType)
            {
                case Searcher.LocationMatch.DoNotMatch:
                    // Ignore this entry
                    isMatch = true;
                    break;

                case Searcher.LocationMatch.MissingAll:

                    // Search should ignore this entry when there is some data in any of the locations.
                    isMatch = true;
                    // Gives the same result as MissingLocation below, because a single coil has
                    // only one Location.
                    if (pnc.Location.Length > 0)
                    {
                        isMatch = false;
                    }

                    break;

                case Searcher.LocationMatch.MissingLocation:

                    // Allow empty entries
                    if (pnc.Location.Length == 0)
                    {
                        isMatch = true;
                    }
                    break;

                // Culture-based and case-insensitive, matching the stamp-level Exact test on the
                // UDPNC source.
                case Searcher.LocationMatch.Exact:

                    // Check exact match (no case match)
                    if (string.Compare(pnc.Location, value, true) == 0)
                    {
                        isMatch = true;
                    }
                    break;

                case Searcher.LocationMatch.Partial:

                    // Check partial match
                    if (pnc.Location.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        isMatch = true;
                    }
                    break;

                case Searcher.LocationMatch.AnyLocation:

                    // Return entries that have any data in location
                    if (pnc.Location.Length > 0)
                    {
                        isMatch = true;
                    }
                    break;
            }

            return isMatch;
        }

        /// <summary>
        /// The same per-record rules applied to one first day cover, so a search can keep or drop
        /// individual covers.
        /// </summary>
        public bool MatchLocation(Searcher.LocationMatch matchType, string value, FirstDayCover fdc)
        {
            bool isMatch = false;

            switch (matchType)
            {
                case Searcher.LocationMatch.DoNotMatch:
                    // Ignore this entry
                    isMatch = true;
                    break;

                case Searcher.LocationMatch.MissingAll:

                    // Search should ignore this entry when there is some data in any of the locations.
                    isMatch = true;
                    // True only when this cover's Location is empty, the same as MissingLocation.
                    if (fdc.Location.Length > 0)
                    {
                        isMatch = false;
                    }

                    break;

                case Searcher.LocationMatch.MissingLocation:

                    // Allow empty entries
                    if (fdc.Location.Length == 0)
                    {
                        isMatch = true;
                    }
                    break;

                case Searcher.LocationMatch.Exact:

                    // Check exact match (no case match)
                    if (string.Compare(fdc.Location, value, true) == 0)
                    {
                        isMatch = true;
                    }
                    break;

                // An ordinal ignore-case substring test; a null value throws.
                case Searcher.LocationMatch.Partial:

                    // Check partial match
                    if (fdc.Location.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        isMatch = true;
                    }
                    break;

                case Searcher.LocationMatch.AnyLocation:

                    // Return entries that have any data in location
                    if (fdc.Location.Length > 0)
                    {
                        isMatch = true;
                    }
                    break;
            }

            return isMatch;
        }

        /// <summary>
        /// The same per-record rules applied to one grade entry, mirroring the GradeData branch of
        /// the stamp-level overload.
        /// </summary>
        public bool MatchLocation(Searcher.LocationMatch matchType, string value, GradeData grd)
        {
            bool isMatch = false;

            switch (matchType)
            {
                case Searcher.LocationMatch.DoNotMatch:
                    // Ignore this entry
                    isMatch = true;
                    break;

                case Searcher.LocationMatch.MissingAll:

                    // Search should ignore this entry when there is some data in any of the locations.
                    isMatch = true;
                    // Equivalent to MissingLocation for a single grade entry.
                    if (grd.Location.Length > 0)
                    {
                        isMatch = false;
                    }

                    break;

                case Searcher.LocationMatch.MissingLocation:

                    // Allow empty entries
                    if (grd.Location.Length == 0)
                    {
                        isMatch = true;
                    }
                    break;

                case Searcher.LocationMatch.Exact:

                    // Check exact match (no case match)
                    if (string.Compare(grd.Location, value, true) == 0)
                    {
                        isMatch = true;
                    }
                    break;

                // For example, value "SHELF" matches a grade Location of "top shelf" at index 4.
                case Searcher.LocationMatch.Partial:

                    // Check partial match
                    if (grd.Location.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        isMatch = true;
                    }
                    break;

                case Searcher.LocationMatch.AnyLocation:

                    // Return entries that have any data in location
                    if (grd.Location.Length > 0)
                    {
                        isMatch = true;
                    }
                    break;
            }

            // Stays false for a match type with no case above.
            return isMatch;
        }

    }

}
