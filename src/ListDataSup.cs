/*
 * Manages a list of named entries, each flagged as supplied or not. The list object is the
 * caller's own, and the class keeps sharing it. The class sorts, searches and filters the entries
 * and copies them one by one. Restore appends names from a plain text file or replaces the list
 * from a store file, and Save always writes the store format. Restore takes a snapshot first and
 * puts it back if loading fails. Both Restore and Save report problems through ErrorMessage
 * instead of throwing.
 */
namespace SyvoTo
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;

    public class ListDataSup
    {
        /// <summary>
        /// Empty means the last Restore or Save succeeded. Both methods clear it at the start and
        /// return whether it is still empty.
        /// </summary>
        private string errorText;
        /// <summary>
        /// This is the caller's list object, not a copy, so changes made here and by the caller are
        /// visible to both.
        /// </summary>
        private List<Structures.ListData> tableList;
        private string encryptionKey;
        private string initVector;

        /// <summary>
        /// Keeps the caller's list itself. The two strings are passed unchanged to every store that
        /// Restore or Save opens.
        /// </summary>
        public ListDataSup(ref List<Structures.ListData> list, string stmp1, string stmp2)
        {
            this.encryptionKey = stmp1;
            this.initVector = stmp2;
            this.errorText = string.Empty;
            this.tableList = list;
        }

        public string ErrorMessage
        {
            get { return this.errorText; }
        }

        /// <summary>
        /// Reorders the shared list in place. List.Sort is not stable, so entries whose names
        /// compare equal may change order.
        /// </summary>
        public void Sort(bool ignoreCase)
        {
            NameComparer comparer = new NameComparer(ignoreCase);
            this.tableList.Sort(comparer);
        }

        public int IndexOf(string value)
        {
            return this.IndexOf(value, true);
        }

        /// <summary>
        /// A linear scan that returns the first matching position, or -1. For example, with names
        /// "A" and "b", searching for "B" while ignoring case gives 1.
        /// </summary>
        public int IndexOf(string value, bool ignoreCase)
        {
            Structures.ListData data;
            int num = 0;
            while (num < this.tableList.Count)
            {
                data = this.tableList[num];
                if (string.Compare(data.Name, value, ignoreCase) == 0)
                {
                    return num;
                }
                num++;
            }
            return -1;
        }

        public void Copy(ref Structures.ListData src, ref Structures.ListData tar)
        {
            tar.Name = src.Name;
            tar.Supplied = src.Supplied;
        }

        /// <summary>
        /// Clears the target, then appends one copy of each held entry in the same order. Restore
        /// uses this to take its snapshot.
        /// </summary>
        public void CopyList(ref List<Structures.ListData> tarList)
        {
            Structures.ListData listData;
            tarList.Clear();
            int num = 0;
            while (num < this.tableList.Count)
            {
                listData = this.tableList[num];
                tarList.Add(new Structures.ListData());
                Structures.ListData tar = tarList[num];
                this.Copy(ref listData, ref tar);
                tarList[num] = tar;
                num++;
            }
        }

        /// <summary>
        /// If the same list is passed as both source and target, the Clear empties it before any
        /// copying, so it ends up empty.
        /// </summary>
        public void CopyList(ref List<Structures.ListData> srcList, ref List<Structures.ListData> tarList)
        {
            Structures.ListData listData;
            tarList.Clear();
            int num = 0;
            while (num < srcList.Count)
            {
                listData = srcList[num];
                tarList.Add(new Structures.ListData());
                Structures.ListData tar = tarList[num];
                this.Copy(ref listData, ref tar);
                tarList[num] = tar;
                num++;
            }
        }

        /// <summary>
        /// Appends a default entry, fills in its fields, and writes it back at the same index.
        /// </summary>
        public void Add(string name, bool supplied)
        {
            int count = this.tableList.Count;
            this.tableList.Add(new Structures.ListData());
            Structures.ListData data = this.tableList[count];
            data.Name = name;
            data.Supplied = supplied;
            this.tableList[count] = data;
        }

        /// <summary>
        /// Walks backwards so that RemoveAt never shifts entries still to be visited. With all
        /// false, only unsupplied entries go: [A supplied, B not] becomes [A].
        /// </summary>
        public void Clear(bool all)
        {
            Structures.ListData data;
            int num = this.tableList.Count - 1;
            while (num >= 0)
            {
                data = this.tableList[num];
                if (all || !data.Supplied)
                {
                    this.tableList.RemoveAt(num);
                }
                num--;
            }
        }

        /// <summary>
        /// maxLength bounds each name's length, and ignoreCase governs duplicate detection. Returns
        /// true only if no error text was set.
        /// </summary>
        public bool Restore(string fileName, int maxLength, bool ignoreCase)
        {
            this.errorText = string.Empty;
            DataStore store = null;
            // The snapshot is taken before anything changes, so a failure can bring back the
            // original entries.
            List<Structures.ListData> tarList = new List<Structures.ListData>();
            this.CopyList(ref tarList);
            // Counts the lines read from a text file. It stays 0 for the store format and is
            // appended to any error message.
            int num = 0;
            // The extension is upper-cased and compared with a table string. A match selects the
            // text reader, and anything else opens the store.
            bool flag = Path.GetExtension(fileName).ToUpper().Equals(Embedded.StringTable.GetString(1));
            StreamReader reader = null;
            try
            {
                if (!File.Exists(fileName))
                {
                    throw new Exception(Embedded.StringTable.GetString(10) + fileName + Embedded.StringTable.GetString(21));
                }
                if (flag)
                {
                    reader = new StreamReader(fileName);
                }
                else
                {
                    store = new DataStore(fileName, DataStore.StorageType.StringList);
                    store.SetVec(this.encryptionKey, this.initVector, false);
                }
                int num2;
                int num3 = 0;
                // The store format replaces the whole list, while the text format appends to the
                // existing entries.
                if (!flag)
                {
                    this.tableList.Clear();
                }
                if (!flag)
                {
                    if (!store.Open())
                    {
                        throw new Exception(store.ErrorMessage);
                    }
                    // The first value is the entry count, and zero or a negative count fails the
                    // load.
                    int num4 = store.ReadInteger();
                    if (num4 <= 0)
                    {
                        throw new Exception(Embedded.StringTable.GetString(44));
                    }
                    // Each entry is read as a name followed by its supplied flag, the same order
                    // Save writes them in.
                    for (int i = 1; i <= num4; i++)
                    {
                        this.tableList.Add(new Structures.ListData());
                        Structures.ListData data2 = this.tableList[num3];
                        data2.Name = store.ReadEString();
                        if (data2.Name.Length > maxLength)
                        {
                            throw new Exception(Embedded.StringTable.GetString(85) + maxLength.ToString() + Embedded.StringTable.GetString(208));
                        }
                        if (!Common.ValFieldName(data2.Name, Constants.FieldNameTypes.ListItems))
                        {
                            throw new Exception(Embedded.StringTable.GetString(211));
                        }
                        data2.Supplied = store.ReadBool();
                        num2 = 0;
                        // Compares the new entry, which is last in the list, with every earlier
                        // one. A single duplicate aborts the whole load.
                        while (num2 < (this.tableList.Count - 1))
                        {
                            Structures.ListData data = this.tableList[num2];
                            if (string.Compare(data.Name, data2.Name, ignoreCase) == 0)
                            {
                                throw new Exception(Embedded.StringTable.GetString(332) + data2.Name + Embedded.StringTable.GetString(363));
                            }
                            num2++;
                        }
                        this.tableList[num3++] = data2;
                    }
                }
                else
                {
                    // Appending starts at the current end, and num3 is the slot of the entry being
                    // built.
                    num3 = this.tableList.Count;
                    // Peek returns -1 at the end of the stream, which ends the loop.
                    while (reader.Peek() > 0)
                    {
                        num++;
                        string str = reader.ReadLine().Trim();
                        // Blank or whitespace-only lines are skipped but are still counted in num.
                        if (str.Length > 0)
                        {
                            this.tableList.Add(new Structures.ListData());
                            Structures.ListData data3 = this.tableList[num3];
                            data3.Name = str;
                            if (data3.Name.Length > maxLength)
                            {
                                throw new Exception(Embedded.StringTable.GetString(85) + maxLength.ToString() + Embedded.StringTable.GetString(208));
                            }
                            if (!Common.ValFieldName(data3.Name, Constants.FieldNameTypes.ListItems))
                            {
                                throw new Exception(Embedded.StringTable.GetString(211));
                            }
                            data3.Supplied = false;
                            bool flag2 = false;
                            num2 = 0;
                            // Unlike the store format, text duplicates are dropped without error:
                            // the new slot is removed and num3 does not advance. For example, with
                            // "Alpha" already present and ignoreCase true, a line "alpha" is
                            // skipped.
                            while (num2 < (this.tableList.Count - 1))
                            {
                                Structures.ListData data = this.tableList[num2];
                                if (string.Compare(data.Name, data3.Name, ignoreCase) == 0)
                                {
                                    flag2 = true;
                                    this.tableList.RemoveAt(num3);
                                    break;
                                }
                                num2++;
                            }
                            if (!flag2)
                            {
                                this.tableList[num3++] = data3;
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // The list is emptied here and refilled from the snapshot further down, so a
                // failed load leaves the entries as they were before the call.
                this.tableList.Clear();
                this.errorText = Embedded.StringTable.GetString(394) + exception.Message + Embedded.StringTable.GetString(433) + num.ToString();
            }
            // The store and the reader are closed after the try block, whether or not it failed.
            if (store != null)
            {
                store.Close();
            }
            if (reader != null)
            {
                reader.Close();
                reader.Dispose();
                reader = null;
            }
            if (this.errorText.Length > 0)
            {
                this.CopyList(ref tarList, ref this.tableList);
            }
            return (this.errorText.Length == 0);
        }

        /// <summary>
        /// Fails before creating the file if the list is empty or the upper-cased extension differs
        /// from the expected table string. Otherwise it writes the count once, then a name and a
        /// flag for each entry.
        /// </summary>
        public bool Save(string fileName)
        {
            this.errorText = string.Empty;
            DataStore store = new DataStore(fileName, DataStore.StorageType.StringList);
            store.SetVec(this.encryptionKey, this.initVector, true);
            try
            {
                if (this.tableList.Count == 0)
                {
                    throw new Exception(Embedded.StringTable.GetString(468));
                }
                string str = Path.GetExtension(fileName).ToUpper().Trim();
                if (!str.Equals(Embedded.StringTable.GetString(567)))
                {
                    throw new Exception(Embedded.StringTable.GetString(576));
                }
                if (!store.Create(true))
                {
                    throw new Exception(store.ErrorMessage);
                }
                int num = 0;
                using (List<Structures.ListData>.Enumerator enumerator = this.tableList.GetEnumerator())
                {
                    Structures.ListData current;
                    while (enumerator.MoveNext())
                    {
                        current = enumerator.Current;
                        num++;
                        // The count goes out only before the first entry. That is safe because an
                        // empty list has already been rejected above.
                        if (num == 1)
                        {
                            store.WriteInteger(this.tableList.Count);
                        }
                        store.WriteEString(current.Name);
                        store.WriteBool(current.Supplied);
                    }
                }
            }
            catch (Exception exception)
            {
                this.errorText = Embedded.StringTable.GetString(665) + exception.Message;
            }
            // Close runs after a failure too, including when Create never succeeded.
            store.Close();
            return (this.errorText.Length == 0);
        }

        /// <summary>
        /// Orders entries by name with string.Compare, using the case setting chosen at
        /// construction.
        /// </summary>
        private class NameComparer : IComparer<Structures.ListData>
        {
            private bool ignoreCase;

            public NameComparer(bool ignoreCase)
            {
                this.ignoreCase = ignoreCase;
            }

            public int Compare(Structures.ListData item1, Structures.ListData item2)
            {
                return string.Compare(item1.Name, item2.Name, this.ignoreCase);
            }
        }
    }
}
