namespace Embedded
{
    using System.IO;

    /// <summary>
    /// Reads the manifest resources that AssemblyLoader and StringTable load.
    /// </summary>
    internal static class ResourceStreams
    {
        /// <summary>
        /// Returns the stream's bytes as they are.
        /// </summary>
        internal static byte[] ReadAllBytes(Stream stream)
        {
            using (MemoryStream buffer = new MemoryStream())
            {
                stream.CopyTo(buffer);
                return buffer.ToArray();
            }
        }
    }
}
