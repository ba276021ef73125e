/*
 * Holds only constant strings and no logic; three of the texts end in a space so that a name or
 * value can follow them directly.
 */
namespace SyvoTo
{
    /// <summary>
    /// Message texts and SQL fragments that DatabaseManager.AlterTable builds its statements from.
    /// </summary>
    internal static class Resources
    {
        internal const string DBNotOpen = "The database is not open.";
        internal const string TableNotFound = "Table not found: ";
        internal const string InvalidFieldValue = "Invalid value for field ";
        internal const string UnknownCommandType = "Unknown command type: ";
        /// <summary>
        /// The {0} and {1} are composite-format slots that need String.Format before use: NUMERIC
        /// takes two values, the two text types one each.
        /// </summary>
        internal const string NumericString = "NUMERIC({0},{1})";
        internal const string VarcharSize = "NVARCHAR({0})";
        internal const string CharSize = "NCHAR({0})";
        internal const string BracketParen = " (";
    }
}
