/*
 * Loads settings from a file under baseDirectory by passing the combined path to the path-taking
 * overload.
 */
using Embedded;

namespace SyvoTo {
    public partial class AppSettings {
        public bool LoadSettings() {
            return LoadSettings(System.IO.Path.Combine(baseDirectory, StringTable.GetString(0x81DC)));
        }
    }
}
