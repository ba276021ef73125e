/*
 * Holds the state for one import/export run: the two strings given at construction, a shared
 * SQLData reference, a DatabaseManager and an optional debug log. CreateDebugFile closes any open
 * log, deletes the old file and starts a new one with a header and a zeroed error count.
 * CloseDebugFile writes that count as a footer and releases the writer. Failures are reported
 * through ErrorMessage rather than thrown.
 */
using System;
using System.IO;
using System.Text;
using System.Data;
using System.Drawing.Imaging;
using System.Collections.Generic;
namespace SyvoTo
{
    public partial class ImportExport
    {
        public const int TAG_TABLE = 10001;
        public const int TAG_STAMPS = 10002;
        public const int TAG_PWL = 10003;
        public const int TAG_PSL = 10004;
        public const int TAG_END = 99999;
        private string lastError;
        private DatabaseManager database;
        private bool cancelRequested;
        private string encryptionKey;
        private string initVector;
        private SQLData sqlData;
        private StreamWriter logWriter;
        private int errorCount;
        private int currentRecord;
        private DataStore dataStore;
        private List<string> logLines;
        private ImportExportEventDelegate importExportHandler;

        //  Import Constructor
        public ImportExport(string stmp1, string stmp2, ref SQLData sqlData)
        {
            dataStore = new DataStore(string.Empty, DataStore.StorageType.ImportExport);
            logWriter = null;
            this.sqlData = sqlData;
            encryptionKey = stmp1;
            initVector = stmp2;
            cancelRequested = false;
            importExportHandler = null;
            lastError = string.Empty;
            database = new DatabaseManager();
            logLines = new List<string>();
        }

        /// <summary>
        /// Same as the first constructor, except that it keeps the caller's DatabaseManager instead
        /// of creating a new one, so both objects share it.
        /// </summary>
        public ImportExport(string stmp1, string stmp2, ref SQLData sqlData, ref DatabaseManager dbsm)
        {
            dataStore = new DataStore(string.Empty, DataStore.StorageType.ImportExport);
            logWriter = null;
            this.sqlData = sqlData;
            encryptionKey = stmp1;
            initVector = stmp2;
            cancelRequested = false;
            importExportHandler = null;
            lastError = string.Empty;
            this.database = dbsm;
            logLines = new List<string>();
        }

        /// <summary>
        /// The accessors combine delegates in importExportHandler, so removing a handler that was
        /// never added leaves the list unchanged.
        /// </summary>
        public event ImportExportEventDelegate ImportExportEvent
        {
            add
            {
                importExportHandler += value;
            }
            remove
            {
                importExportHandler -= value;
            }
        }

        /// <summary>
        /// Reset to zero only by CreateDebugFile, so the value covers errors since the last log was
        /// opened.
        /// </summary>
        public int DebugErrors
        {
            get
            {
                return errorCount;
            }
        }

        public bool CreateDebugFile(string fileName, string desc)
        {
            lastError = string.Empty;
            try
            {
                // Closing an earlier log first means repeated calls do not leave a file handle
                // open.
                if (logWriter != null)
                {
                    logWriter.Close();
                    logWriter.Dispose();
                    logWriter = null;
                }
                // If the old file cannot be removed, the exception sends control to the catch,
                // which records the message and leaves no writer open.
                if (!Common.SafeDelete(fileName))
                {
                    throw new Exception(Embedded.StringTable.GetString(61202) + fileName);
                }
                // The file is overwritten rather than appended to, and is written in code page
                // 1252.
                logWriter = new StreamWriter(fileName, false, System.Text.Encoding.GetEncoding(1252));
                errorCount = 0;
                logWriter.WriteLine(desc);
                logWriter.WriteLine();
            }
            catch (Exception ex)
            {
                lastError = Embedded.StringTable.GetString(61237) + ex.Message;
                CloseDebugFile();
            }
            // Returns true only if lastError is still empty, which means the log is open.
            return string.IsNullOrEmpty(lastError);
        }

        public void CloseDebugFile()
        {
            if (logWriter != null)
            {
                // The footer records how many errors were counted before the file is closed.
                logWriter.WriteLine(Embedded.StringTable.GetString(61278) + errorCount.ToString());
                logWriter.Close();
                logWriter.Dispose();
                logWriter = null;
            }
        }
        /// <summary>
        /// Swaps in another manager for later work, without closing or changing the previous one.
        /// </summary>
        public void AssignNewDBSM(ref DatabaseManager dbsm)
        {
            this.database = dbsm;
        }

        public string ErrorMessage
        {
            get
            {
                return lastError;
            }
        }

    }
}
