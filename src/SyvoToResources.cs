/*
 * Holds only constant strings and no logic.
 */
namespace SyvoTo
{
    /// <summary>
    /// Message texts of the country and master backups (ImportExport.Backup).
    /// </summary>
    internal static class SyvoToResources
    {
        /// <summary>
        /// This text and the others that end in a space or in ": " let a file, table or error text
        /// follow them directly.
        /// </summary>
        internal const string ExpUnableToOverWrite = "Unable to overwrite ";
        internal const string ExpAlreadyOpened = "The export file is already open.";
        internal const string ExpUnableToReadControl = "Unable to read the control record.";
        internal const string Cancelled = "Cancelled by the user.";
        internal const string ExpErrorExportingPrefix = "Error exporting: ";
        internal const string ExpExportingTable = "Exporting ";
        internal const string ExpErrorExportingCard = "Error exporting ";
    }
}
