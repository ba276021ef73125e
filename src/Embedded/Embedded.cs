/*
 * Reads a text config file into its non-comment lines, and supplies images either from a folder of
 * PNG files or from one packed image-list file. The packed layout that ExportFiles writes is a
 * file count, then for each file its name, its byte size and its raw bytes. LoadIndex walks that
 * layout and records each entry's name, offset and size, so GetImage can seek straight to an
 * entry. In image-list mode LoadIndex must run before GetImage, and CloseStore releases the open
 * store; in directory mode both calls return at once and images come from files under the base
 * path.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
namespace Embedded
{
    /// <summary>
    /// Collects the non-comment lines of a config file; on failure the reason is kept in
    /// ErrorMessage instead of being thrown.
    /// </summary>
    class ConfigFileReader
    {
        string errorText;
        StringCollection lines;
        public ConfigFileReader()
        {
            this.errorText = string.Empty;
            this.lines = new StringCollection();
        }
        public string ErrorMessage
        {
            get { return this.errorText; }
        }
        /// <summary>
        /// Returns true once every line has been read, or false with ErrorMessage set if the file
        /// is missing or reading fails. Lines build up in the collection across calls, since it is
        /// never cleared.
        /// </summary>
        public bool ReadWithoutComments(string fileName)
        {
            bool success = false;
            StreamReader reader = null;
            string line;
            // Declared outside the line loop, so an unbalanced quote carries its state into the
            // following lines.
            bool inQuotes = false;
            try
            {
                if (!File.Exists(fileName))
                    throw new Exception("'" + fileName + "': file does not exist");
                reader = new StreamReader(fileName, Encoding.GetEncoding(1252));
                while (reader.Peek() >= 0)
                {
                    line = reader.ReadLine().Trim();
                    if (line.Length == 0)
                        continue;
                    // A line whose first trimmed character is a single '/' is dropped whole.
                    if (line[0] == '/')
                        continue;
                    // Stops one short of the end because each test also looks at the next
                    // character. Example: 'a = "x//y" // note' skips the // inside the quotes and
                    // cuts at the second //, leaving 'a = "x//y"'.
                    for (int i = 0; i < line.Length - 1; i++)
                    {
                        if (line[i] == '/' && line[i + 1] == '/')
                        {
                            if (inQuotes == true)
                                continue;
                            line = line.Substring(0, i).Trim();
                            break;
                        }
                        if (line[i] == '\"')
                        {
                            inQuotes = !inQuotes;
                            continue;
                        }
                        // A backslash followed by a quote skips both characters, so an escaped
                        // quote does not flip the quoted state.
                        if (line[i] == '\\' && i < line.Length - 1 && line[i + 1] == '\"')
                        {
                            i++;
                            continue;
                        }
                    }
                    this.lines.Add(line);
                }
                success = true;
            }
            catch (Exception ex)
            {
                this.errorText = "Config load: " + ex.Message;
            }
            // Runs after both success and failure, so the reader is closed whenever it was opened.
            if (reader != null)
            {
                reader.Close();
                reader.Dispose();
                reader = null;
            }
            return success;
        }
    }
    /// <summary>
    /// Serves glyph and named images from a folder or from a packed image-list file, and can pack a
    /// folder into such a file.
    /// </summary>
    class ImageStore
    {
        public enum StorageMode
        {
            Directory,
            ImageList
        }
        const int BufferSize = 32000;
        string basePath;
        string errorText;
        SyvoTo.DataStore dataStore;
        List<string> fileNames;
        List<int> fileOffsets, fileSizes;
        StorageMode mode;
        /// <summary>
        /// Uses basePath as given, in directory mode; the index lists and the store are left unset.
        /// </summary>
        public ImageStore(string basePath)
        {
            this.dataStore = null;
            this.mode = StorageMode.Directory;
            this.errorText = string.Empty;
            this.basePath = basePath;
        }
        public ImageStore(string path, StorageMode
            mode)
        {
            this.fileOffsets = new List<int>();
            this.fileNames = new List<string>();
            this.fileSizes = new List<int>();
            this.dataStore = null;
            this.mode = mode;
            this.errorText = string.Empty;
            // In directory mode images come from a "data" subfolder of path and no store is
            // created; in image-list mode path names the packed file itself.
            if (this.mode == StorageMode.Directory)
            {
                this.basePath = Path.Combine((path), "data");
                return
                    ;
            }
            this.basePath = path;
            this.dataStore = new SyvoTo.DataStore(this.basePath, SyvoTo.DataStore.StorageType.ImageList);
        }
        public string ErrorMessage
        {
            get { return this.errorText; }
        }
        /// <summary>
        /// Each entry is read as an uppercased name and a size, followed by that many bytes. The
        /// offset recorded is the store position just after the size; the position is then moved
        /// past the bytes. Example: if data starts at 20 with size 100, the next name is read from
        /// 120.
        /// </summary>
        public void LoadIndex()
        {
            if (this.mode == StorageMode.Directory)
                return;
            // A second open is refused. After success the store stays open for GetImage to read
            // from.
            if (this.dataStore.Opened == true)
                throw new Exception("data store in use already");
            try
            {
                if (!this.dataStore.Open())
                    throw new Exception(this.dataStore.ErrorMessage);
                int count = this.dataStore.ReadInteger();
                this.fileOffsets.Clear();
                this.fileNames.Clear();
                this.fileSizes.Clear();
                for (; count != 0; count--)
                {
                    var name = this.dataStore.ReadEString().ToUpper();
                    int size = this.dataStore.ReadInteger();
                    int position = this.dataStore.Position;
                    this.fileOffsets.Add(position);
                    this.fileNames.Add(name);
                    this.fileSizes.Add(size);
                    position += size;
                    this.dataStore.Position = position;
                }
            }
            catch (Exception ex)
            {
                // Any failure closes the store before rethrowing, so a failed load leaves it
                // closed.
                this.dataStore.Close();
                throw ex;
            }
        }
        public void CloseStore()
        {
            if (this.mode == StorageMode.Directory)
                return;
            if (this.dataStore.Opened == false)
                return;
            this.dataStore.Close();
        }
        public Image GetImage(SyvoTo.GLYPHS.IRef glyph)
        {
            try
            {
                string path;
                switch (this.mode)
                {
                    case StorageMode.ImageList:
                        // Lookup upper-cases the glyph text and appends ".IMG" to match the
                        // uppercased names LoadIndex stored, so the match ignores case.
                        path = glyph.ToString().ToUpper() + ".IMG";
                        var index = this.fileNames.IndexOf(path);
                        if (index < 0)
                            throw new Exception("'" + path + "': not found as file resource");
                        this.dataStore.Position = this.fileOffsets[index];
                        int remaining = this.fileSizes[index];
                        MemoryStream stream = new MemoryStream(remaining);
                        // Copies the entry in chunks of at most BufferSize; for example, 70000
                        // bytes are read as 32000, 32000 and 6000.
                        byte[] buffer = new byte[BufferSize];
                        while (remaining > 0)
                        {
                            int chunk;
                            if (remaining > BufferSize)
                                chunk = BufferSize;
                            else
                                chunk = remaining;
                            this.dataStore.ReadBytes(buffer, chunk);
                            stream.Write(buffer, 0, chunk);
                            remaining -= chunk;
                        }
                        stream.Position = 0;
                        Image source = Image.FromStream(stream);
                        // Redraws the decoded image onto a new 24-bit RGB bitmap. The returned
                        // image then no longer needs the memory stream, which GDI+ images built
                        // from a stream otherwise require, so the stream can be disposed.
                        Bitmap bitmap = new Bitmap(source.Width, source.Height, PixelFormat.Format24bppRgb);
                        Graphics graphics = System.Drawing.Graphics.FromImage(bitmap);
                        graphics.DrawImage(source, 0, 0, source.Width, source.Height);
                        graphics.Dispose();
                        source.Dispose();
                        source = null;
                        stream.Dispose();
                        stream = null;
                        return bitmap;
                    default:
                        // Looks for the glyph name plus ".png"; when that file is missing, a blank
                        // 19 by 19, 4-bit bitmap is returned instead of an error.
                        path = Path.Combine(this.basePath, glyph.ToString());
                        string pngPath = path + ".png";
                        if (File.Exists(pngPath) == true)
                        {
                            return SyvoTo.Common.ImageFromFile(pngPath, false);
                        }
                        return new Bitmap(19, 19, PixelFormat.Format4bppIndexed);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Reads from basePath in either mode. It tries the name as given, then with ".png"
        /// appended, and returns a blank 16 by 16 bitmap if neither exists.
        /// </summary>
        public Image GetImage(string fileName)
        {
            try
            {
                string path = Path.Combine(this.basePath, fileName);
                string filePath;
                if (File.Exists(path) == false)
                    filePath = path + @".png";
                else
                    filePath = path;
                if (File.Exists(filePath) == true)
                {
                    return SyvoTo.Common.ImageFromFile(filePath, false);
                }
                return new Bitmap(16, 16, PixelFormat.Format4bppIndexed);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Packs every file in basePath into targetFile in the layout LoadIndex reads: the count,
        /// then each file's name, size and bytes. Returns false with ErrorMessage set on any
        /// failure.
        /// </summary>
        public bool ExportFiles(string targetFile)
        {
            this.errorText = string.Empty;
            SyvoTo.DataStore store = new SyvoTo.DataStore(targetFile, SyvoTo.DataStore.StorageType.ImageList);
            System.IO.FileStream input = null;
            try
            {
                if (!store.Create(true))
                    throw new Exception(store.ErrorMessage);
                var dir = new SyvoTo.DirHelper(this.basePath);
                dir.OnlyFiles = true;
                if (!dir.LoadDirectory())
                    throw new Exception(dir.ErrorMessage);
                store.WriteInteger(dir.TotalFiles);
                string name;
                byte[] buffer = new byte[BufferSize];
                {
                    int size, written, read, toRead;
                    for (int fileIndex = 0; fileIndex < dir.TotalFiles; fileIndex++)
                    {
                        name = dir.GetName(fileIndex);
                        store.WriteEString(name);
                        input = new System.IO.FileStream(dir.GetFullName(fileIndex), System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read, BufferSize);
                        // The size comes from the folder listing and is written before the bytes,
                        // so the byte loop must supply exactly this many.
                        size = (int)dir.GetSize(fileIndex);
                        written = 0;
                        store.WriteInteger(size);
                        while (written < size)
                        {
                            if (size - written > BufferSize)
                                toRead = BufferSize;
                            else
                                toRead = size - written;
                            read = input.Read(buffer, 0, toRead);
                            // A short read would leave fewer bytes than the size already written,
                            // which would break the layout for later entries, so the export fails
                            // instead.
                            if (toRead != read)
                                throw new Exception("Failed to read file during save.\r\n" + dir.GetFullName(fileIndex));
                            written += read;
                            store.WriteJustBytes(buffer, read);
                        }
                        input.Close();
                        input.Dispose();
                        input = null;
                    }
                }
                store.Close();
                return true;
            }
            catch (Exception ex)
            {
                // Releases the current input file, if one is open, before the store is closed and
                // the message saved.
                if (input != null)
                {
                    input.Close();
                    input.Dispose();
                    input = null;
                }
                store.Close();
                this.errorText = ex.Message;
                return false;
            }
        }
    }
}
