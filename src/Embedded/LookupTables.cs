using System.Collections.Generic;

namespace Embedded
{
    /// <summary>
    /// Tag-to-section maps that Stamp.FromStore builds on first use and reuses on later loads.
    /// </summary>
    internal static class LookupTables
    {
        internal static Dictionary<string, int> Version100SectionByTag;
        internal static Dictionary<string, int> CurrentSectionByTag;
    }
}
