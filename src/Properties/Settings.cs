/*
 * Supplies the parameterless constructor that builds the shared Default instance.
 */
namespace SyvoTo.Properties {
    
    
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        public Settings() {
        }
    }
}
