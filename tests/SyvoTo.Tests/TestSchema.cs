using System;
using System.Collections.Generic;
using System.Linq;
using SyvoTo;

namespace SyvoTo.Tests
{
    /// <summary>
    /// Writes a schema file in the layout DatabaseManager.LoadSchema reads, from lines such as
    ///   "Log: Msg String 20, Src Int8, Note String 100 null, Price Number 10 2"
    ///   "Log.Keys primary: Msg, Src desc"      (flags: primary, unique; field suffix desc)
    /// A line whose name has a dot is an index, otherwise a table. Types are DatabaseManager.DataType
    /// names; size and precision are optional numbers; "null" makes the field nullable.
    /// The key and vector default to the placeholder codes AppSettings.PnbkCode/PnckCode give.
    /// </summary>
    internal static class TestSchema
    {
        public static readonly string Key = Common.PNBSum(), Vec = Common.PNCSum();

        public static void Write(string file, params string[] lines) { Write(file, Key, Vec, 1, 0, lines); }

        public static void Write(string file, string key, string vec, short major, short build, params string[] lines)
        {
            var fields = new List<string[]>();
            var indexes = new List<string[]>();
            foreach (string line in lines)
            {
                // the flags end the head, so an index name may hold spaces
                string head = line.Substring(0, line.IndexOf(':'));
                string flags = System.Text.RegularExpressions.Regex.Match(head, "( (primary|unique))*$").Value;
                string name = head.Substring(0, head.Length - flags.Length);
                string[] items = line.Substring(line.IndexOf(':') + 1).Split(',').Select(s => s.Trim()).ToArray();
                if (name.Contains("."))
                    indexes.Add(new[] { name, flags }.Concat(items).ToArray());
                else
                    foreach (string f in items) fields.Add(new[] { name }.Concat(f.Split(' ')).ToArray());
            }
            DataStore ds = new DataStore(file, DataStore.StorageType.Schema);
            ds.SetVec(key, vec, true);
            if (!ds.Create(true)) throw new Exception(ds.ErrorMessage);
            ds.WriteShort(major);
            ds.WriteShort(build);
            ds.WriteInteger(fields.Count);
            ds.WriteInteger(indexes.Count);
            foreach (string[] f in fields)
            {
                int[] nums = f.Skip(3).Where(s => s != "null").Select(int.Parse).ToArray();
                ds.WriteEString(f[0]);
                ds.WriteEString(f[1]);
                ds.WriteByte((byte)(DatabaseManager.DataType)Enum.Parse(typeof(DatabaseManager.DataType), f[2]));
                ds.WriteInteger(nums.Length > 0 ? nums[0] : 0);
                ds.WriteInteger(nums.Length > 1 ? nums[1] : 0);
                ds.WriteBool(f.Contains("null"));
            }
            foreach (string[] x in indexes)
            {
                string[] name = x[0].Split('.');
                ds.WriteEString(name[0]);
                ds.WriteEString(name[1]);
                ds.WriteInteger(x.Length - 2);
                string ascDec = string.Empty;
                foreach (string f in x.Skip(2))
                {
                    ds.WriteEString(f.Split(' ')[0]);
                    ascDec += f.EndsWith(" desc") ? "D" : "A";
                }
                ds.WriteEString(ascDec);
                ds.WriteBool(x[1].Contains("unique"));
                ds.WriteBool(x[1].Contains("primary"));
            }
            ds.Close();
        }
    }
}
