/*
 * Tests the CSV and indented tabbed file appenders inside a temporary directory: header and row
 * layout, CSV quoting, markers in folder and file names, level switches read from the logging
 * service, size rolling and deletion of expired logs. The Csv helper switches off the date, time,
 * user and host columns so rows are fixed strings, and initializes each appender with "A1", which
 * then appears as the LID column and in place of the <ID> marker.
 */
using System;
using System.IO;
using System.Linq;
using Braranex.SDK.Logging;
using Xunit;

namespace Braranex.SDK.Tests
{
    public class FileLogAppenderTests
    {
        static CsvFileLogAppender Csv(string baseDir, TestLoggingService service, string subFolder = "", string fileName = "app")
        {
            var appender = CsvFileLogAppender.GetNew(baseDir, subFolder, fileName);
            appender.Settings.WriteDate = false;
            appender.Settings.WriteTime = false;
            appender.Settings.WriteUsername = false;
            appender.Settings.WriteHostname = false;
            // "A1" is the identifier that fills the LID column and the <ID> marker in names.
            appender.Initialize(service, "A1");
            return appender;
        }

        static string[] Lines(string path)
        {
            return File.ReadAllLines(path);
        }

        [Fact]
        public void CsvWritesRowsUnderASingleHeader()
        {
            using (var dir = new TempDirectory())
            {
                var appender = Csv(dir.Path, new TestLoggingService());
                // PersistLog returns true when the row is written; the header is written only
                // once, and a null context leaves an empty field between two separators.
                Assert.True(appender.PersistLog(new LogItem(LogTypes.Info, "first", "ctx")));
                Assert.True(appender.PersistLog(new LogItem(LogTypes.Warning, "second", null)));

                Assert.Equal(new[] { "[LID];[TYPE];[CONTEXT];[MESSAGE]", "A1;INFO;ctx;first", "A1;WARNING;;second" },
                    Lines(Path.Combine(dir.Path, "app.csv")));
            }
        }

        [Fact]
        public void CsvQuotesSeparatorsQuotesAndLineBreaksOrReplacesTheSeparator()
        {
            using (var dir = new TempDirectory())
            {
                var appender = Csv(dir.Path, new TestLoggingService());
                appender.Settings.WriteLID = false;
                appender.Settings.WriteSeverity = false;
                appender.Settings.WriteContext = false;
                // Expected: a message holding the separator, quotes or a line break is wrapped in
                // quotes with each inner quote doubled, so "say \"hi\"" becomes "\"say
                // \"\"hi\"\"\"" and the line break stays inside the quoted field.
                appender.PersistLog(new LogItem(LogTypes.Info, "a;b \"c\"", null));
                appender.PersistLog(new LogItem(LogTypes.Info, "line1\r\nline2", null));
                appender.PersistLog(new LogItem(LogTypes.Info, "say \"hi\"", null));
                // Once a replacement is set, a separator in the message is swapped for it instead
                // of quoting, so "a;b" is written as a,b.
                appender.Settings.ReplacementStringWhenEqualToFieldsSeparator = ",";
                appender.PersistLog(new LogItem(LogTypes.Info, "a;b", null));

                Assert.Equal("[MESSAGE]\n\"a;b \"\"c\"\"\"\n\"line1\nline2\"\n\"say \"\"hi\"\"\"\na,b\n",
                    File.ReadAllText(Path.Combine(dir.Path, "app.csv")).Replace("\r\n", "\n"));
            }
        }

        [Fact]
        public void CsvResolvesMarkersInFolderAndFileName()
        {
            using (var dir = new TempDirectory())
            {
                // <LOG_LEVEL> becomes the level name, "Error" here; <LOG_DATE|fmt> formats the
                // log's own DateAndTime; <ID> becomes "A1". The file is expected at
                // Error/<year>/app_A1_<month>.csv.
                var appender = Csv(dir.Path, new TestLoggingService(), "<LOG_LEVEL>/<LOG_DATE|yyyy>", "app_<ID>_<LOG_DATE|MM>");
                var log = new LogItem(LogTypes.Error, "boom", null);
                appender.PersistLog(log);

                Assert.True(File.Exists(Path.Combine(dir.Path, "Error", log.DateAndTime.ToString("yyyy"),
                    "app_A1_" + log.DateAndTime.ToString("MM") + ".csv")));
            }
        }

        [Fact]
        public void LevelSwitchedOffIsNotWritten()
        {
            using (var dir = new TempDirectory())
            {
                var service = new TestLoggingService { DebugLogEnabled = false, AlertLogEnabled = false };
                var appender = Csv(dir.Path, service);
                // A switched-off level makes PersistLog return false and no file gets created.
                // Warning depends on AlertLogEnabled.
                Assert.False(appender.PersistLog(LogItem.GetNewAsDebug("hidden", null)));
                Assert.False(appender.PersistLog(new LogItem(LogTypes.Warning, "hidden", null)));
                Assert.False(File.Exists(Path.Combine(dir.Path, "app.csv")));
            }
        }

        [Fact]
        public void CsvRollsOverPastMaximumSize()
        {
            using (var dir = new TempDirectory())
            {
                var appender = Csv(dir.Path, new TestLoggingService());
                // 10 bytes is less than the header plus one row, so after the first row each new
                // row starts a new file: row1 stays in app.csv, row2 goes to app^1.csv and row3 to
                // app^2.csv, each under its own header at index 0.
                appender.Settings.MaximumFileSizeInBytes = 10;
                for (int i = 1; i <= 3; i++)
                {
                    appender.PersistLog(new LogItem(LogTypes.Info, "row" + i, null));
                }

                Assert.Equal("A1;INFO;;row1", Lines(Path.Combine(dir.Path, "app.csv"))[1]);
                Assert.Equal("A1;INFO;;row2", Lines(Path.Combine(dir.Path, "app^1.csv"))[1]);
                Assert.Equal("A1;INFO;;row3", Lines(Path.Combine(dir.Path, "app^2.csv"))[1]);
            }
        }

        [Fact]
        public void ClearExpiredLogsRemovesOnlyOldFilesAndEmptyFolders()
        {
            using (var dir = new TempDirectory())
            {
                var service = new TestLoggingService();
                var appender = Csv(dir.Path, service);
                // Setup: an old .csv in a nested folder, an equally old .txt one level up, and a
                // recent .csv at the root.
                Directory.CreateDirectory(Path.Combine(dir.Path, "old", "deeper"));
                string oldFile = dir.Write(Path.Combine("old", "deeper", "a.csv"), "x");
                string otherFile = dir.Write(Path.Combine("old", "a.txt"), "x");
                string newFile = dir.Write("b.csv", "x");
                File.SetLastWriteTime(oldFile, DateTime.Now.AddDays(-31));
                File.SetLastWriteTime(otherFile, DateTime.Now.AddDays(-31));

                // First pass: only the old .csv goes, along with the folder it leaves empty; "old"
                // stays because a.txt still sits in it.
                Assert.True(appender.ClearExpiredLogs(DateTime.Now));
                Assert.False(Directory.Exists(Path.Combine(dir.Path, "old", "deeper")));
                Assert.True(File.Exists(otherFile));
                Assert.True(File.Exists(newFile));

                File.Delete(otherFile);
                // Retention 0 and a reference time one day ahead make b.csv expired too; "old",
                // emptied of a.txt just before, is removed, while the base folder itself is kept.
                service.Settings.LogsRetentionsDays = 0;
                Assert.True(appender.ClearExpiredLogs(DateTime.Now.AddDays(1)));
                Assert.False(File.Exists(newFile));
                Assert.False(Directory.Exists(Path.Combine(dir.Path, "old")));
                Assert.True(Directory.Exists(dir.Path));
            }
        }

        [Fact]
        public void IndentedTabbedIndentsContextAndContinuationLines()
        {
            using (var dir = new TempDirectory())
            {
                // The row opens with LID, date, time, a padded "INFO " severity and the user, then
                // the bracketed context. Each message line follows on its own line, indented by
                // the prefix with every non-tab character turned into a space so the tabs still
                // line up. The two leading spaces of "  second" do not appear in the expected
                // line.
                var appender = IndentedTabbedFileLogAppender.GetNew(dir.Path, "app");
                appender.Settings.CustomUserName = "tester";
                appender.Settings.WriteHostname = false;
                appender.Initialize(new TestLoggingService(), "A1");
                var log = new LogItem(LogTypes.Info, "first\r\n  second", "ctx");
                appender.PersistLog(log);

                string[] lines = Lines(Path.Combine(dir.Path, "app.log"));
                string prefix = string.Format("A1\t{0}\t{1}\tINFO \ttester\t",
                    log.DateAndTime.ToString(@"yyyy\-MM\-dd"), log.DateAndTime.ToString(@"HH\:mm\:ss\.fff"));
                string indent = new string(prefix.Select(c => c == '\t' ? '\t' : ' ').ToArray());
                Assert.Equal("[LID]\t[DATE]\t[TIME]\t[SEVERITY]\t[USER]\t[MESSAGE]", lines[0]);
                Assert.Equal(prefix + "[ctx]", lines[1]);
                Assert.Equal(indent + "first", lines[2]);
                Assert.Equal(indent + "second", lines[3]);
            }
        }
    }
}
