/*
 * Unformats a value, rejects it if empty, then checks it with Evaluate using the power level's
 * operator, two bounds and case setting.
 */
namespace SyvoTo {
    public partial class Searcher {
        private bool MatchPowerLevel(Searcher.PowerLevel powerLevel, string value) {
            value = fenmenixLib.Unformat(value);
            // An empty value never matches, whatever the operator.
            if (value.Length == 0) {
                return false;
            }
            if (Evaluate(powerLevel.OpString, value, powerLevel.StrValue1, powerLevel.StrValue2, powerLevel.CaseSensitive)) {
                return true;
            }
            return false;
        }
    }
}
