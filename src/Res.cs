using System.Collections.Generic;

namespace SyvoTo
{
    /// <summary>
    /// Message texts by key for the profile loaders of Searcher.LoadProfiles. A key without a text gives an
    /// empty string; so do the default report profile names (SPRCH_DEFAULT_*), which therefore
    /// agree with the blank names ResetPowerProfile takes from the string table.
    /// </summary>
    internal static class Res
    {
        private static readonly Dictionary<string, string> texts = new Dictionary<string, string>
        {
            { "SRCH_ERR_LOADING_PROFILE1", "Error loading the From/To profile: " },
            { "SRCH_ERR_LOADING_PROFILE2", "Error loading the advanced From/To profile: " },
            { "SRCH_ERR_LOADING_PROFILE3", "Error loading the line item profile: " },
            { "SRCH_ERR_LOADING_PROFILE4", "Error loading the RME profile: " },
            { "SRCH_ERR_LOAD1", "Error loading the one field profile: " },
            { "SRCH_ERR_LOAD2", "Error loading the location profile: " },
            { "SRCH_ERR_LOAD3", "Error loading the price profile: " },
            { "SRCH_ERR_LOAD4", "Error loading the keyword profile: " },
            { "SRCH_ERR_LOAD5", "Error loading the power search profile: " },
            { "SRCH_ERR_NOT_IN_USE", "A search field is not in use in the report profile" }
        };

        internal static string GetString(string key)
        {
            string text;
            return texts.TryGetValue(key, out text) ? text : string.Empty;
        }
    }
}
