/*
 * Drives BaseFilesLoggingService through a minimal subclass writing into a temporary directory.
 * The tests cover queued and immediate writing, dropping of switched-off levels, rolling by size
 * and by date, deletion of old logs at construction, and parsing of size strings. Settings
 * switches AutoFlush off, so each test decides itself when queued rows reach the disk.
 */
using System;
using System.IO;
using Braranex.SDK.Logging.Legacy;
using Xunit;

namespace Braranex.SDK.Tests
{
    public class BaseFilesLoggingServiceTests
    {
        /// <summary>
        /// The caller's service: a header line and the bare message per row.
        /// </summary>
        class PlainFilesLoggingService : BaseFilesLoggingService
        {
            public PlainFilesLoggingService(BaseFilesLoggingServiceSettings settings) : base(settings) { }

            /// <summary>
            /// A fixed header and the bare message per row make every file's lines exactly
            /// predictable; the header opens each new file, rolled archives included.
            /// </summary>
            protected override string GenerateFileHeader() { return "HEADER"; }

            protected override string GenerateLog(LogInfo log) { return log.Message; }
        }

        static BaseFilesLoggingServiceSettings Settings(TempDirectory dir)
        {
            // With AutoFlush off, the assertions on pending logs and on the file not yet existing
            // cannot be upset by a background write.
            return new BaseFilesLoggingServiceSettings(dir.Path) { AutoFlush = false };
        }

        static string[] Lines(TempDirectory dir, string name)
        {
            return File.ReadAllLines(Path.Combine(dir.Path, name));
        }

        [Fact]
        public void QueuedLogsAreWrittenOnFlushAndOnDispose()
        {
            using (var dir = new TempDirectory())
            {
                var service = new PlainFilesLoggingService(Settings(dir));
                service.AppendInfo("one");
                service.AppendFormatAlert("two {0}", "x");
                // The formatted alert counts as pending like the plain info, and no file exists
                // until Flush writes both.
                Assert.Equal(2, service.CachePendingLogs);
                Assert.False(File.Exists(Path.Combine(dir.Path, "log.log")));

                service.Flush(true);
                Assert.Equal(new[] { "HEADER", "one", "two x" }, Lines(dir, "log.log"));

                service.AppendDebug("three");
                // Dispose writes the one still queued row into the same file, after the earlier
                // rows and with no second header.
                service.Dispose();
                Assert.Equal(new[] { "HEADER", "one", "two x", "three" }, Lines(dir, "log.log"));
                Assert.Equal(Path.Combine(dir.Path, "log.log"), service.GetCurrentLogFilePath());
            }
        }

        [Fact]
        public void DoNotUseQueueWritesAtOnceAndSwitchedOffLevelsAreDropped()
        {
            using (var dir = new TempDirectory())
            {
                var settings = Settings(dir);
                // Without the queue each row is written at once, so nothing stays pending; with
                // debug logs off, "hidden" never reaches the file.
                settings.DoNotUseQueue = true;
                settings.AppendDebugLogs = false;
                var service = new PlainFilesLoggingService(settings);
                service.AppendDebug("hidden");
                service.AppendInfo("shown");

                Assert.Equal(0, service.CachePendingLogs);
                Assert.Equal(new[] { "HEADER", "shown" }, Lines(dir, "log.log"));
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SizeRollingArchivesToIndexedNames(bool doNotUseQueue)
        {
            using (var dir = new TempDirectory())
            {
                var settings = Settings(dir);
                settings.DoNotUseQueue = doNotUseQueue;
                // "20b" means 20 bytes. In both queued and immediate mode the expected outcome is
                // the same: the first two 10-character rows go to log^1.log, the next two to
                // log^2.log, and "last" stays in log.log, each file with its own header.
                settings.MaximumFileSize = "20b";
                var service = new PlainFilesLoggingService(settings);
                foreach (var msg in new[] { "0123456789", "abcdefghij", "ABCDEFGHIJ", "klmnopqrst", "last" })
                {
                    service.AppendInfo(msg);
                }
                service.Dispose();

                Assert.Equal(new[] { "HEADER", "0123456789", "abcdefghij" }, Lines(dir, "log^1.log"));
                Assert.Equal(new[] { "HEADER", "ABCDEFGHIJ", "klmnopqrst" }, Lines(dir, "log^2.log"));
                Assert.Equal(new[] { "HEADER", "last" }, Lines(dir, "log.log"));
            }
        }

        [Fact]
        public void DateRollingNamesFilesAfterThePeriod()
        {
            using (var dir = new TempDirectory())
            {
                var settings = Settings(dir);
                settings.RollingStyle = BaseFilesLoggingService.LogFileRollingStyles.Date;
                settings.FilePrefix = "app_";
                settings.FileSuffix = "_svc";
                settings.DateRollingStyles = BaseFilesLoggingService.LogFilePerDateRollingStyles.Monthly;
                var service = new PlainFilesLoggingService(settings);
                service.AppendInfo("one");
                service.Dispose();

                // Monthly rolling builds the name from prefix, the year and month as yyyyMM,
                // suffix and ".log", such as app_YYYYMM_svc.log.
                Assert.Equal(new[] { "HEADER", "one" }, Lines(dir, "app_" + DateTime.Now.ToString("yyyyMM") + "_svc.log"));
            }
        }

        [Fact]
        public void ClearOldLogsRemovesOnlyOldMatchingFiles()
        {
            using (var dir = new TempDirectory())
            {
                string old = dir.Write("log-old.log", "x");
                string recent = dir.Write("log-new.log", "x");
                string other = dir.Write("other.log", "x");
                // Both files are set 31 days back, yet only log-old.log is expected to go:
                // other.log is just as old but does not match the service's file names, and
                // log-new.log is recent.
                File.SetLastWriteTime(old, DateTime.Now.AddDays(-31));
                File.SetLastWriteTime(other, DateTime.Now.AddDays(-31));
                var settings = Settings(dir);
                settings.CleanModality = BaseFilesLoggingService.CleanModalities.OnInitialization;

                // Construction alone runs the cleaning when CleanModality is OnInitialization, so
                // the instance is never used.
                new PlainFilesLoggingService(settings);

                Assert.False(File.Exists(old));
                Assert.True(File.Exists(recent));
                Assert.True(File.Exists(other));
            }
        }

        [Fact]
        public void GetFileSizeInBytes()
        {
            // "10 Mb" gives 10 × 1024 × 1024 = 10485760 bytes; a bare "512" is read as megabytes,
            // 536870912 bytes; the "Tb" unit is rejected with ArgumentException.
            Assert.Equal(10UL * 1024 * 1024, BaseFilesLoggingService.GetFileSizeInBytes("10 Mb"));
            Assert.Equal(512UL * 1024 * 1024, BaseFilesLoggingService.GetFileSizeInBytes("512"));
            Assert.Throws<ArgumentException>(() => BaseFilesLoggingService.GetFileSizeInBytes("5 Tb"));

            var settings = new BaseFilesLoggingServiceSettings("logs");
            // The rejected value leaves the default "50Mb" in place, and the byte property reports
            // 50 × 1024 × 1024 = 52428800.
            Assert.Throws<ArgumentException>(() => settings.MaximumFileSize = "5 Tb");
            Assert.Equal("50Mb", settings.MaximumFileSize);
            Assert.Equal(50UL * 1024 * 1024, settings.MaximumFileSizeInBytes);
        }
    }
}
