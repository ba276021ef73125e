using System.Collections.Generic;
using System.IO.Compression;

namespace SyvoTo
{
    public partial class ImportExport
    {
		/// <summary>
		/// Build an export file based on type.
		/// </summary>
		public bool BuildFile(BuildType type, string inFile, string outFile, ref List<Structures.Country> countries) { return BuildFile(type, inFile, outFile, new List<string>(), ref countries, false); }
	}
}
