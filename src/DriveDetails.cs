/*
 * Takes a snapshot of the machine's drives through DriveInfo.GetDrives and keeps it as a list of
 * DriveData value records with a running count. Refresh rebuilds the list and count. GetDrive,
 * GetDriveID and GetDriveLetters read only that snapshot, so they find nothing until Refresh has
 * run. An exception during enumeration is caught, and its message is kept in ErrorMessage instead
 * of being thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SyvoTo
{
    public class DriveDetails
    {
        /// <summary>
        /// Value record for one drive. For a drive that was not ready, Format and Volume are empty
        /// and FreeSpace and Size are zero.
        /// </summary>
        public struct DriveData
        {
            public long FreeSpace;
            public string Format;
            public DriveType Type;
            public long Size;
            public string Volume;
            public string Letter;
            public int ID;
            public bool Ready;
        };

        private List<DriveData> data;
        private string errorText;
        /// <summary>
        /// Number of entries written by the last Refresh. Every lookup bounds itself by this count
        /// rather than by the list.
        /// </summary>
        private int total;

        public int TotalDrives
        {
            get
            {
                return this.total;
            }
        }

        public string ErrorMessage
        {
            get
            {
                return this.errorText;
            }
        }

        public DriveDetails()
        {
            this.data = new List<DriveData>();
            this.total = 0;
            this.errorText = String.Empty;
        }

        /// <summary>
        /// Copies the entry at position idx into drive. An index outside 0..total-1 leaves drive
        /// unchanged.
        /// </summary>
        public void GetDrive(int idx, ref DriveData drive)
        {
            if (idx >= 0 && idx < this.total)
            {
                DriveData temp = this.data[idx];
                Copy(temp, ref drive);
            }
        }

        /// <summary>
        /// Linear search for the first entry whose ID matches. Refresh sets each ID equal to its
        /// position, so this reaches the same entry as GetDrive. With no match, drive is left
        /// untouched.
        /// </summary>
        public void GetDriveID(int id, ref DriveData drive)
        {
            DriveData temp;
            for (int idx = 0; idx < this.total; idx++)
            {
                temp = this.data[idx];
                if (temp.ID == id)
                {
                    Copy(temp, ref drive);
                    break;
                }
            }
        }

        /// <summary>
        /// Field-by-field copy into the caller's struct through ref, so the caller's own variable
        /// receives the values.
        /// </summary>
        public static void Copy(DriveDetails.DriveData src, ref DriveDetails.DriveData tar)
        {
            tar.Format = src.Format;
            tar.FreeSpace = src.FreeSpace;
            tar.ID = src.ID;
            tar.Letter = src.Letter;
            tar.Size = src.Size;
            tar.Type = src.Type;
            tar.Volume = src.Volume;
            tar.Ready = src.Ready;
        }

        public bool Refresh()
        {
            // The old snapshot is discarded first, so after a failure the list holds only drives
            // read before the exception, and the method returns false.
            this.data.Clear();
            this.total = 0;
            this.errorText = String.Empty;
            DriveData dd;
            bool ret;

            ret = true;
            try
            {
                DriveInfo[] di = DriveInfo.GetDrives();

                foreach (var item in di)
                {
                    // DriveData is a struct, so data[total] yields a copy that is filled in and
                    // then written back at the same index before total advances. For example, the
                    // third drive is added at index 2, gets ID 2, is stored at data[2], and total
                    // becomes 3.
                    this.data.Add(new DriveData());
                    dd = this.data[this.total];
                    dd.ID = this.total;
                    dd.Letter = item.Name;
                    dd.Type = item.DriveType;
                    // DriveInfo throws for format, size and label on a drive that is not ready, so
                    // those properties are read only when IsReady is true.
                    if (item.IsReady)
                    {
                        dd.Ready = true;
                        dd.Format = item.DriveFormat;
                        dd.FreeSpace = item.TotalFreeSpace;
                        dd.Size = item.TotalSize;
                        dd.Volume = item.VolumeLabel;
                    }
                    else
                    {
                        dd.Ready = false;
                        dd.Format = String.Empty;
                        dd.FreeSpace = 0;
                        dd.Size = 0;
                        dd.Volume = String.Empty;
                    }
                    this.data[this.total++] = dd;
                }
            }
            catch (Exception ex)
            {
                this.errorText = ex.Message;
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Joins the first character of each drive's root name; roots C:\ and D:\ give "CD".
        /// </summary>
        public string GetDriveLetters()
        {
            StringBuilder sb = new StringBuilder(String.Empty);
            DriveData dd;
            for (int idx = 0; idx < this.total; idx++)
            {
                dd = this.data[idx];
                sb.Append(dd.Letter.Substring(0, 1));
            }
            return sb.ToString();
        }
    }
}
