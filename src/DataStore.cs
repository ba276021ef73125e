using System;
using System.Drawing;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace SyvoTo
{
    /// <summary>
    /// The product's binary store: a 25-byte header (magic, storage type, version, effective date,
    /// CRC flag, CRC32 of the data) followed by values in the order written, little-endian.
    /// Position is a byte offset from the start of the file, so the first value sits at 25.
    /// EStrings are AES encrypted with the key and vector given to SetVec.
    /// </summary>
    public class DataStore
    {
        public enum StorageType
        {
            AdvFromToProfile, Category, ColorGuide, Configuration, CustomReportMenus, Dealers,
            DefaultGrades, Envelopes, FDCMaker, FDCSearch, FeatureKD, Features, FenmenixCache,
            FenmenixTypeRanges, FormSettings, FromToProfile, GRDSearch, GTReport, GradeGroups,
            GridFields, HelpXRef, ImageList, ImportExport, KeyWordProfile, LicKeys, LineItemMaster,
            LineItemReport, LineItemSettings, ListCache, LocSearchProfile, MasterUPC, MasterUPM,
            OneFieldProfile, PNBSearch, PNCSearch, PWL, PatchFile, PowerSearch, QuickHelp,
            RMEProfile, ReportCache, ReportProfile, SPriceProfile, SQL, Schema, StringList,
            TextData, TipsOfDay, VID_CID, Volumes, WFID, WaterMarks
        }

        private const int Magic = 0x53445953;   // "SYDS"
        private const int HeaderSize = 25;
        /// <summary>Version written by Create. 100 is the older stamp layout (FromStore, PWLFromStore, PSLFromStore).</summary>
        private const int CurrentVersion = 101;

        private StorageType type;
        private FileStream fs;
        private BinaryReader r;
        private BinaryWriter w;
        private bool dirty;
        private DateTime date;
        private byte[] key, iv;
        private string error = string.Empty;

        public DataStore(string file, StorageType type)
        {
            FileName = file;
            this.type = type;
            Version = CurrentVersion;
            EnableCRC = true;
            SetVec(string.Empty, string.Empty, false);
        }

        /// <summary>A store with no file, for ES2NS.</summary>
        public DataStore(string key, string vec, bool encrypt) : this(string.Empty, StorageType.Configuration)
        {
            SetVec(key, vec, encrypt);
        }

        public string FileName { get; set; }
        public bool Opened { get { return fs != null; } }
        public string ErrorMessage { get { return error; } }
        /// <summary>Format version of the open file, or of new files.</summary>
        public int Version { get; private set; }
        /// <summary>When set, Close stores a CRC of the data and Open checks it if present.</summary>
        public bool EnableCRC { get; set; }
        public DateTime EffectiveDate { get { return date; } }
        public int Position { get { return (int)fs.Position; } set { fs.Position = value; } }

        /// <summary>
        /// Derives the AES key and vector from two strings by SHA-256. encrypt tells whether the
        /// store is to be written or read; both directions work either way.
        /// </summary>
        public void SetVec(string key, string vec, bool encrypt)
        {
            using (SHA256 h = SHA256.Create())
            {
                this.key = h.ComputeHash(Encoding.UTF8.GetBytes(key ?? string.Empty));
                this.iv = new byte[16];
                Array.Copy(h.ComputeHash(Encoding.UTF8.GetBytes(vec ?? string.Empty)), this.iv, 16);
            }
        }

        /// <summary>Creates the file. mustExist true replaces a file already there; false fails if one is.</summary>
        public bool Create(bool mustExist)
        {
            error = string.Empty;
            try
            {
                fs = new FileStream(FileName, mustExist ? FileMode.Create : FileMode.CreateNew, FileAccess.ReadWrite, FileShare.Read);
                r = new BinaryReader(fs);
                Version = CurrentVersion;
                date = DateTime.Now;
                WriteHeader();
                return true;
            }
            catch (Exception e) { error = e.Message; Shut(); return false; }
        }

        public bool Create(bool mustExist, bool crc)
        {
            EnableCRC = crc;
            return Create(mustExist);
        }

        /// <summary>Opens an existing file for reading only.</summary>
        public bool Open() { return Open(true, true, FileAccess.Read); }

        /// <summary>
        /// Opens for reading and writing. mustExist false creates the file when it is missing;
        /// readOnly lets other programs only read the file while it is open.
        /// </summary>
        public bool Open(bool mustExist, bool readOnly) { return Open(mustExist, readOnly, FileAccess.ReadWrite); }

        private bool Open(bool mustExist, bool readOnly, FileAccess access)
        {
            error = string.Empty;
            try
            {
                if (!mustExist && !File.Exists(FileName)) return Create(true);
                fs = new FileStream(FileName, FileMode.Open, access, readOnly ? FileShare.Read : FileShare.ReadWrite);
                r = new BinaryReader(fs);
                if (fs.Length < HeaderSize || r.ReadInt32() != Magic)
                    throw new InvalidDataException(FileName + " is not a data store file");
                if (r.ReadInt32() != (int)type)
                    throw new InvalidDataException(FileName + " is not a " + type + " file");
                Version = r.ReadInt32();
                date = DateTime.FromBinary(r.ReadInt64());
                bool hasCrc = r.ReadBoolean();
                uint crc = r.ReadUInt32();
                if (EnableCRC && hasCrc && crc != Crc())
                    throw new InvalidDataException(FileName + " failed its CRC check");
                fs.Position = HeaderSize;
                return true;
            }
            catch (Exception e) { error = e.Message; Shut(); return false; }
        }

        /// <summary>Writes the header back if anything was written, then closes. Safe when not open.</summary>
        public void Close()
        {
            try { if (fs != null && dirty) WriteHeader(); }
            catch (Exception e) { error = e.Message; }
            Shut();
        }

        public void SetDate(DateTime effective) { date = effective; dirty = true; }
        public void SetAppend() { fs.Seek(0, SeekOrigin.End); }

        /// <summary>Decodes a base-64 AES cipher text made with this key and vector.</summary>
        public string ES2NS(string text) { return Encoding.UTF8.GetString(Crypt(Convert.FromBase64String(text), false)); }

        public int ReadInteger() { return r.ReadInt32(); }
        public short ReadShort() { return r.ReadInt16(); }
        public byte ReadByte() { return r.ReadByte(); }
        public bool ReadBool() { return r.ReadBoolean(); }
        public long ReadLong() { return r.ReadInt64(); }
        public uint ReadUint() { return r.ReadUInt32(); }
        public double ReadDouble() { return r.ReadDouble(); }
        public decimal ReadDecimal() { return r.ReadDecimal(); }
        public DateTime ReadDateTime() { return DateTime.FromBinary(r.ReadInt64()); }
        public string ReadEString() { return Encoding.UTF8.GetString(Crypt(Bytes(r.ReadInt32()), false)); }
        /// <summary>UTF-8 text with its byte count in front.</summary>
        public string ReadPString() { return ReadPString(r.ReadInt32()); }
        /// <summary>A fixed-width field of length bytes written with WritePString(s, false).</summary>
        public string ReadPString(int length) { return Encoding.UTF8.GetString(Bytes(length)); }
        /// <summary>UTF-16 text with its character count in front.</summary>
        public string ReadUString() { return Encoding.Unicode.GetString(Bytes(r.ReadInt32() * 2)); }
        public void ReadBytes(byte[] buffer, int count) { Array.Copy(Bytes(count), buffer, count); }

        public Color ReadColor()
        {
            byte kind = r.ReadByte();
            int v = r.ReadInt32();
            return kind == 0 ? Color.Empty : kind == 1 ? Color.FromKnownColor((KnownColor)v) : Color.FromArgb(v);
        }

        public Font ReadFont()
        {
            string name = ReadUString();
            float size = r.ReadSingle();
            FontStyle style = (FontStyle)r.ReadInt32();
            return new Font(name, size, style, (GraphicsUnit)r.ReadInt32());
        }

        public void WriteInteger(int value) { W.Write(value); }
        public void WriteShort(short value) { W.Write(value); }
        public void WriteByte(byte value) { W.Write(value); }
        public void WriteBool(bool value) { W.Write(value); }
        public void WriteLong(long value) { W.Write(value); }
        public void WriteUint(uint value) { W.Write(value); }
        public void WriteDouble(double value) { W.Write(value); }
        public void WriteDecimal(decimal value) { W.Write(value); }
        public void WriteDateTime(DateTime value) { W.Write(value.ToBinary()); }
        public void WriteJustBytes(byte[] buffer, int count) { W.Write(buffer, 0, count); }

        public void WriteEString(string value)
        {
            byte[] b = Crypt(Encoding.UTF8.GetBytes(value ?? string.Empty), true);
            W.Write(b.Length);
            W.Write(b);
        }

        /// <summary>pad false writes the bare text, for fixed-width fields read with ReadPString(length).</summary>
        public void WritePString(string value, bool pad = true)
        {
            byte[] b = Encoding.UTF8.GetBytes(value ?? string.Empty);
            if (pad) W.Write(b.Length);
            W.Write(b);
        }

        public void WriteUString(string value)
        {
            value = value ?? string.Empty;
            W.Write(value.Length);
            W.Write(Encoding.Unicode.GetBytes(value));
        }

        public void WriteColor(Color value)
        {
            W.Write((byte)(value.IsEmpty ? 0 : value.IsKnownColor ? 1 : 2));
            W.Write(value.IsKnownColor ? (int)value.ToKnownColor() : value.ToArgb());
        }

        public void WriteFont(Font value)
        {
            WriteUString(value.Name);
            W.Write(value.Size);
            W.Write((int)value.Style);
            W.Write((int)value.Unit);
        }

        private BinaryWriter W
        {
            get
            {
                dirty = true;
                return w ?? (w = new BinaryWriter(fs));
            }
        }

        private byte[] Bytes(int count)
        {
            byte[] b = r.ReadBytes(count);
            if (b.Length != count) throw new EndOfStreamException("Unexpected end of " + FileName);
            return b;
        }

        private byte[] Crypt(byte[] data, bool encrypt)
        {
            using (Aes aes = Aes.Create())
            using (ICryptoTransform t = encrypt ? aes.CreateEncryptor(key, iv) : aes.CreateDecryptor(key, iv))
                return t.TransformFinalBlock(data, 0, data.Length);
        }

        /// <summary>CRC-32 of everything after the header.</summary>
        private uint Crc()
        {
            uint crc = uint.MaxValue;
            byte[] buf = new byte[65536];
            int n;
            fs.Position = HeaderSize;
            while ((n = fs.Read(buf, 0, buf.Length)) > 0)
                for (int i = 0; i < n; i++)
                {
                    crc ^= buf[i];
                    for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
                }
            return ~crc;
        }

        private void WriteHeader()
        {
            uint crc = EnableCRC ? Crc() : 0;
            fs.Position = 0;
            W.Write(Magic);
            W.Write((int)type);
            W.Write(Version);
            W.Write(date.ToBinary());
            W.Write(EnableCRC);
            W.Write(crc);
            W.Flush();
        }

        private void Shut()
        {
            if (fs != null) fs.Dispose();
            fs = null;
            r = null;
            w = null;
            dirty = false;
        }
    }
}
