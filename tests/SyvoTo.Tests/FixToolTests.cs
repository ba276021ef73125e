using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Mono.Data.Sqlite;
using Xunit;

namespace SyvoTo.Tests
{
    /// <summary>
    /// Form1's Fix button on FDC.exe, FDC.db and FDC.sd made by the FDC stand-in in a temporary
    /// folder, then placed where the fix tool looks for them: the program's folder.
    /// </summary>
    public class FixToolTests : IDisposable
    {
        private static readonly string[] Files = { Constants.SZ_FDC_EXE, Constants.SZ_FDC_DB, Constants.SZ_FDC_SD };
        private readonly string made = Path.Combine(Path.GetTempPath(), "fdc-" + Guid.NewGuid().ToString("N"));

        public FixToolTests()
        {
            Directory.CreateDirectory(made);
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
                File.Copy(file, Path.Combine(made, Path.GetFileName(file)));
            // Running with the temporary folder as working directory is what puts FDC.db and
            // FDC.sd there to be copied next.
            Process fdc = Process.Start(new ProcessStartInfo("mono", Constants.SZ_FDC_EXE) { WorkingDirectory = made, UseShellExecute = false });
            fdc.WaitForExit();
            Assert.Equal(0, fdc.ExitCode);
            foreach (string file in Files)
                File.Copy(Path.Combine(made, file), Path.Combine(Application.StartupPath, file), true);
        }

        public void Dispose()
        {
            foreach (string file in Files)
                File.Delete(Path.Combine(Application.StartupPath, file));
            Directory.Delete(made, true);
        }

        private static List<string> Rows(string table)
        {
            List<string> rows = new List<string>();
            using (SqliteConnection c = new SqliteConnection("Data Source=" + Path.Combine(Application.StartupPath, Constants.SZ_FDC_DB)))
            {
                c.Open();
                SqliteCommand cmd = c.CreateCommand();
                // The table name is concatenated into the SQL, so only the Constants table names
                // are passed in.
                cmd.CommandText = "SELECT MsgType, Source FROM " + table + " ORDER BY Seq";
                using (SqliteDataReader r = cmd.ExecuteReader())
                    while (r.Read())
                        rows.Add(r.GetString(0) + ":" + (Constants.TableSource)r.GetByte(1));
            }
            return rows;
        }

        private static List<string> Fix(params string[] answers)
        {
            using (Form1 form = new Form1())
            using (Dialogs dialogs = new Dialogs(answers))
            {
                // The handler is found by its (object, EventArgs) signature, so this is Form1's
                // own load handler, not Control.OnLoad(EventArgs); the fix and its modal dialogs
                // run inside this call.
                typeof(Form1).GetMethod("OnLoad", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(object), typeof(EventArgs) }, null).Invoke(form, new object[] { null, EventArgs.Empty });
                return dialogs.Shown;
            }
        }

        [Fact]
        public void FixRemovesTheFourSourcesOfMessageRowsFromBothLogs()
        {
            // "Yes" confirms the fix and "OK" closes the result box; after the fix, both logs keep
            // these eight rows in Seq order.
            List<string> shown = Fix("Yes", "OK");

            Assert.Equal(new[] { Constants.BMSG_1 + "|" + Constants.BMSG_2, Constants.TTL_all_RIGHT + "|" + Constants.IMSG_all_RIGHT }, shown);
            string[] kept = { Constants.SZ_MSG + ":Master", Constants.SZ_MSG + ":KeyWord", "ERR:FDC", "ERR:GradeData", "ERR:UDPNB", "ERR:UDPNC", "ERR:Master", "ERR:KeyWord" };
            Assert.Equal(kept, Rows(Constants.SZ_FDC_LOG));
            Assert.Equal(kept, Rows(Constants.SZ_FDC_LOG_OLD));

            // a second run finds nothing to delete and says so
            shown = Fix("Yes", "OK");
            // On a second run the confirmation comes first, then the version error message, with
            // the rows unchanged.
            Assert.Equal(Constants.TTL_VERSION_ERROR + "|" + Constants.IMSG_VERSION_ERROR, shown[1]);
            Assert.Equal(kept, Rows(Constants.SZ_FDC_LOG));
        }

        [Fact]
        public void FixRefusesADatabaseWithOtherIndexCountsAndKeepsEveryRow()
        {
            List<string> before = Rows(Constants.SZ_FDC_LOG);
            using (SqliteConnection c = new SqliteConnection("Data Source=" + Path.Combine(Application.StartupPath, Constants.SZ_FDC_DB)))
            {
                c.Open();
                SqliteCommand cmd = c.CreateCommand();
                // One extra index changes the index count the fix checks.
                cmd.CommandText = "CREATE INDEX Extra ON " + Constants.SZ_FDC_LOG + " (MsgType)";
                cmd.ExecuteNonQuery();
            }

            List<string> shown = Fix("Yes", "OK");

            // The fix stops with the severe message, leaving the current log as it was and the old
            // log with all 12 rows.
            Assert.Equal(Constants.TTL_SEV + "|" + Constants.SMSG_4, shown[1]);
            Assert.Equal(before, Rows(Constants.SZ_FDC_LOG));
            Assert.Equal(12, Rows(Constants.SZ_FDC_LOG_OLD).Count);
        }

        [Fact]
        public void FixDoesNothingWhenTheUserSaysNo()
        {
            List<string> shown = Fix("No");

            // Answering "No" to the confirmation ends the fix after that one dialog, with all 12
            // rows kept.
            Assert.Single(shown);
            Assert.Equal(12, Rows(Constants.SZ_FDC_LOG).Count);
        }
    }
}
