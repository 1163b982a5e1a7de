/*
 * Exercises the XML trace file appender: the helper builds and initializes an appender over a temp
 * folder, fake traces are persisted, and the written files are read back and checked. The tests
 * cover the record layout, path markers, size-based rollover, expiry cleanup, the initialize-once
 * rule and the settings validation.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Braranex.SDK.Tracing;
using Xunit;

namespace Braranex.SDK.Tests
{
    public class TracingTests
    {
        /// <summary>
        /// Supplies only default tracing settings; the appender needs a service passed to
        /// Initialize before it can persist traces.
        /// </summary>
        class TestTracingService : ITracingService
        {
            public TracingServiceSettings Settings { get; } = new TracingServiceSettings();
        }

        class TestTraceGroup : ITraceGroup
        {
            public string ID { get; set; }
            public DateTime CreationDate { get; set; }
        }

        class TestTraceItem : ITraceItem
        {
            public string ID { get; set; }
            public TraceTypes TraceType { get; set; }
            /// <summary>
            /// A fixed default date keeps the date attribute, the elapsed times and the date
            /// markers in file names predictable.
            /// </summary>
            public DateTime Date { get; set; } = new DateTime(2024, 3, 5, 10, 20, 30);
            public ITraceItem SourceTrace { get; set; }
            public ITraceGroup TraceGroup { get; set; }
            public string ContextData { get; set; }
            public string Message { get; set; }
            public AttachedDataTypes AttachedDataContext { get; set; }
            public string AttachedData { get; set; }
            /// <summary>
            /// Returns null without a group; with the group created at 10:00 and the trace at
            /// 10:20:30 it gives 00:20:30.
            /// </summary>
            public TimeSpan? GetElapsedTimeFromTraceGroupCreation() { return TraceGroup == null ? (TimeSpan?)null : Date - TraceGroup.CreationDate; }
            /// <summary>
            /// With a source trace at 10:20:00 and the default trace time of 10:20:30, this gives
            /// 00:00:30.
            /// </summary>
            public TimeSpan? GetElapsedTimeFromTraceSourceCreation() { return SourceTrace == null ? (TimeSpan?)null : Date - SourceTrace.Date; }
        }

        static XmlFilesTracingAppender Appender(string baseDir, string subDir = "", string fileName = "app")
        {
            Exception error;
            // The extension is passed without its dot, and the settings add one, so with the
            // default fileName the output file is app.trace.xml.
            var appender = XmlFilesTracingAppender.TryGetNew(new XmlFilesTracingAppenderSettings(baseDir, subDir, fileName, "trace.xml"), out error);
            Assert.Null(error);
            appender.Initialize(new TestTracingService());
            return appender;
        }

        static XElement[] Traces(string path)
        {
            string text = File.ReadAllText(path);
            // A trace file holds one XML declaration followed by many top-level elements, so it is
            // not one document; stripping the declaration and wrapping the rest in a root element
            // lets XElement.Parse read it.
            return XElement.Parse("<root>" + Regex.Replace(text, @"<\?xml[^>]*\?>", "") + "</root>").Elements("Trace").ToArray();
        }

        [Fact]
        public void PersistTraceWritesHeaderOnceAndEveryPartOfTheTrace()
        {
            using (var dir = new TempDirectory())
            {
                var appender = Appender(dir.Path);
                var group = new TestTraceGroup { ID = "G1", CreationDate = new DateTime(2024, 3, 5, 10, 0, 0) };
                var source = new TestTraceItem { ID = "S1", Date = new DateTime(2024, 3, 5, 10, 20, 0) };
                Assert.True(appender.PersistTrace(new TestTraceItem
                {
                    ID = "T1", TraceType = TraceTypes.Warning, SourceTrace = source, TraceGroup = group,
                    ContextData = "ctx", Message = "msg", AttachedDataContext = AttachedDataTypes.Xml, AttachedData = "<a>1</a>"
                }));
                // A trace with only a type and a message checks which elements are left out when
                // values are null.
                appender.PersistTrace(new TestTraceItem { TraceType = TraceTypes.Debug, Message = "bare" });

                string path = Path.Combine(dir.Path, "app.trace.xml");
                string text = File.ReadAllText(path);
                Assert.StartsWith("\uFEFF<?xml version=\"1.0\" encoding=\"utf-8\"?>", text);
                // A second write appends to the file rather than repeating the XML declaration or
                // the Header element.
                Assert.Single(Regex.Matches(text, "<\\?xml").Cast<Match>());
                Assert.Single(Regex.Matches(text, "<Header>").Cast<Match>());
                // Attached data is expected inside a CDATA section, so its markup stays as text
                // instead of nested elements.
                Assert.Contains("<![CDATA[<a>1</a>]]>", text);

                var traces = Traces(path);
                // TraceTypes.Warning is expected to be written with the type name ALERT.
                Assert.Equal("ALERT", (string)traces[0].Attribute("type"));
                Assert.Equal("2024-03-05T10:20:30.0000000", (string)traces[0].Attribute("date"));
                Assert.Equal("T1", (string)traces[0].Element("ID"));
                Assert.Equal("S1", (string)traces[0].Element("SourceTraceID"));
                Assert.Equal("G1", (string)traces[0].Element("GroupID"));
                Assert.Equal("ctx", (string)traces[0].Element("ContextData"));
                Assert.Equal("msg", (string)traces[0].Element("Message"));
                Assert.Equal("00:20:30", (string)traces[0].Element("Elapsed").Attribute("FromGroupCreation"));
                Assert.Equal("00:00:30", (string)traces[0].Element("Elapsed").Attribute("FromSourceCreation"));
                Assert.Equal("Xml", (string)traces[0].Element("AttachedDataContext"));
                Assert.Equal("<a>1</a>", (string)traces[0].Element("AttachedData"));

                Assert.Equal("DEBUG", (string)traces[1].Attribute("type"));
                // With no ID, source, group, context or attached data set, Message is the only
                // child element expected.
                Assert.Equal(new[] { "Message" }, traces[1].Elements().Select(e => e.Name.LocalName).ToArray());
            }
        }

        [Fact]
        public void MarkersResolveInFolderAndFileName()
        {
            using (var dir = new TempDirectory())
            {
                // Markers resolve from different fields: BLOCK_ID from the group ID, BLOCK_DATE
                // from the group creation date and TRACE_DATE from the trace date, each formatted
                // with the pattern after the bar; the lowercase block_id is expected to resolve as
                // well.
                var appender = Appender(dir.Path, "<BLOCK_ID>/<BLOCK_DATE|yyyyMM>", "t_<TRACE_DATE|yyyyMMdd>_<block_id>");
                appender.PersistTrace(new TestTraceItem { Message = "m", TraceGroup = new TestTraceGroup { ID = "G7", CreationDate = new DateTime(2023, 12, 31) } });

                Assert.True(File.Exists(Path.Combine(dir.Path, "G7", "202312", "t_20240305_G7.trace.xml")));
            }
        }

        [Fact]
        public void RollsOverPastTheSizeLimit()
        {
            using (var dir = new TempDirectory())
            {
                var appender = Appender(dir.Path);
                // A one-byte limit is exceeded by any existing file, so each write after the first
                // goes to a new file numbered with a caret suffix: app^1, then app^2.
                appender.Settings.MaximumFileSize = "1b";
                for (int i = 1; i <= 3; i++)
                {
                    appender.PersistTrace(new TestTraceItem { Message = "m" + i });
                }

                Assert.Equal("m1", (string)Traces(Path.Combine(dir.Path, "app.trace.xml")).Single().Element("Message"));
                Assert.Equal("m2", (string)Traces(Path.Combine(dir.Path, "app^1.trace.xml")).Single().Element("Message"));
                Assert.Equal("m3", (string)Traces(Path.Combine(dir.Path, "app^2.trace.xml")).Single().Element("Message"));
            }
        }

        [Fact]
        public void ClearExpiredTracesDeletesOldFilesThenEmptyFolders()
        {
            using (var dir = new TempDirectory())
            {
                var appender = Appender(dir.Path);
                Directory.CreateDirectory(Path.Combine(dir.Path, "a", "b"));
                string old = dir.Write(Path.Combine("a", "b", "old.trace.xml"), "x");
                string recent = dir.Write(Path.Combine("a", "new.trace.xml"), "x");
                // Backdating one file by 31 days makes it expired under the default settings,
                // while the file just written stays recent.
                File.SetLastWriteTime(old, DateTime.Now.AddDays(-31));

                Assert.True(appender.ClearExpiredTraces(DateTime.Now));
                // Once its only file is deleted, folder b is empty and is expected to be removed;
                // folder a still holds new.trace.xml and stays.
                Assert.False(Directory.Exists(Path.Combine(dir.Path, "a", "b")));
                Assert.True(File.Exists(recent));
            }
        }

        [Fact]
        public void InitializeTwiceThrows()
        {
            using (var dir = new TempDirectory())
            {
                var appender = Appender(dir.Path);
                Assert.True(appender.Initialized);
                // ThrowsAny accepts any exception type, since only the refusal of a second
                // Initialize is being checked.
                Assert.ThrowsAny<Exception>(() => appender.Initialize(new TestTracingService()));
            }
        }

        [Fact]
        public void SettingsRules()
        {
            // An empty base folder, an empty file name or a null extension each make the
            // constructor throw ArgumentException.
            Assert.Throws<ArgumentException>(() => new XmlFilesTracingAppenderSettings("", null, "f", ".x"));
            Assert.Throws<ArgumentException>(() => new XmlFilesTracingAppenderSettings("d", null, "", ".x"));
            Assert.Throws<ArgumentException>(() => new XmlFilesTracingAppenderSettings("d", null, "f", null));

            var settings = new XmlFilesTracingAppenderSettings("d", null, "f", "trace.xml");
            Assert.Equal(".trace.xml", settings.TraceFileExtension);
            // A null sub-folder path is stored as an empty string.
            Assert.Equal(string.Empty, settings.TraceFilesSubDirectoriesPath);
            settings.MaximumFileSize = "2Kb";
            // The Kb unit counts 1024 bytes, so 2Kb gives 2048.
            Assert.Equal(2048, settings.MaximumFileSizeInBytes);
            Assert.Throws<ArgumentException>(() => settings.MaximumFileSize = "2Tb");
            // A rejected size such as 2Tb leaves both the text value and the byte count as they
            // were.
            Assert.Equal("2Kb", settings.MaximumFileSize);
            Assert.Equal(2048, settings.MaximumFileSizeInBytes);
        }
    }
}
