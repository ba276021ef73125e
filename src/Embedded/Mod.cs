/*
 * Reads data out of the running assembly's own manifest resources. AssemblyLoader loads a nested
 * assembly from the resource named exactly like the assembly, and once hooked it answers resource
 * lookups from that assembly. StringTable reads the resource whose name is the assembly name
 * written twice, and returns length-prefixed UTF-16 strings from it by byte offset. Both load in
 * static constructors, so the first use of either class triggers the read.
 */
namespace Embedded
{
    using SyvoTo;
    using System;
    using System.IO;
    using System.Text;

    internal class AssemblyLoader
    {
        private static readonly System.Reflection.Assembly embeddedAssembly;

        static AssemblyLoader()
        {
            // A resource is loaded only if its name matches exactly. Without such a resource the
            // field stays null.
            if (embeddedAssembly is null)
            {
                System.Reflection.Assembly executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                string name = executingAssembly.GetName().Name;
                foreach (string str2 in executingAssembly.GetManifestResourceNames())
                {
                    if (name == str2)
                    {
                        System.IO.Stream stream = executingAssembly.GetManifestResourceStream(name);
                        byte[] assemblyData = ResourceStreams.ReadAllBytes(stream);
                        embeddedAssembly = System.Reflection.Assembly.Load(assemblyData);
                        break;
                    }
                }
            }
        }

        internal static void HookResourceResolve()
        {
            AppDomain.CurrentDomain.ResourceResolve += new ResolveEventHandler(OnResourceResolve);
        }

        /// <summary>
        /// Returns the nested assembly only when it contains a resource with the requested name.
        /// Every other case returns null, including when nothing was loaded.
        /// </summary>
        private static System.Reflection.Assembly OnResourceResolve(object sender, ResolveEventArgs args)
        {
            if (embeddedAssembly != null)
            {
                foreach (string str in embeddedAssembly.GetManifestResourceNames())
                {
                    if (str == args.Name)
                    {
                        return embeddedAssembly;
                    }
                }
                return null;
            }
            return embeddedAssembly;
        }
    }

    internal class StringTable
    {
        internal static readonly byte[] data;

        static StringTable()
        {
            if (data is null)
            {
                System.Reflection.Assembly executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                System.IO.Stream stream = executingAssembly.GetManifestResourceStream(executingAssembly.GetName().Name + executingAssembly.GetName().Name);
                data = ResourceStreams.ReadAllBytes(stream);
            }
        }

        /// <summary>
        /// index is the byte offset of a length prefix, not an ordinal. A lead byte below 0x80 is
        /// the length itself, 10xxxxxx starts a two-byte length and 11xxxxxx a four-byte one. For
        /// example, lead byte 0x0A gives 10 bytes, which is five UTF-16 characters.
        /// </summary>
        internal static string GetString(int index)
        {
            int byteCount = 0;
            if ((data[index] & 0x80) == 0)
            {
                byteCount = data[index];
                index++;
            }
            else if ((data[index] & 0x40) == 0)
            {
                byteCount = (data[index] & 0x7f) << 8;
                byteCount |= data[index + 1];
                index += 2;
            }
            else
            {
                byteCount = (data[index] & 0x3f) << 0x18;
                byteCount |= data[index + 1] << 0x10;
                byteCount |= data[index + 2] << 8;
                byteCount |= data[index + 3];
                index += 4;
            }
            if (byteCount < 1)
            {
                return string.Empty;
            }
            string str = Encoding.Unicode.GetString(data, index, byteCount);
            // Interning makes equal strings share one instance.
            return string.Intern(str);
        }
    }
}
