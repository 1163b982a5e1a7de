/*
 * Exercises IniFile through temporary files. Each test writes lines to a TempDirectory, builds an
 * IniFile and reads values back with GetValue, whose last argument is the default returned for a
 * missing section or key. The file is already loaded by the constructor, since Loaded is true
 * without any call to Load. The tests cover lookups that ignore case, keys outside any section,
 * inline ';' comments, a missing file, a broken header, and a SetValue, Save and reload round
 * trip.
 */
using System;
using System.IO;
using Braranex.SDK.Configuration;
using Xunit;

namespace Braranex.SDK.Tests
{
    public class IniFileTests
    {
        /// <summary>
        /// Joins the lines with the platform newline, so each argument becomes one line. The flag
        /// decides whether text after ';' in a value is kept.
        /// </summary>
        static IniFile Load(TempDirectory dir, bool ignoreInlineComments, params string[] lines)
        {
            string path = dir.Write("app.ini", string.Join(Environment.NewLine, lines));
            return new IniFile(path, new IniFile.IniFileInitializationSettings(ignoreInlineComments));
        }

        [Fact]
        public void ReadsSectionsAndGlobalKeys()
        {
            using (var dir = new TempDirectory())
            {
                // '[main] ; same section' reopens Main despite the different case and the trailing
                // comment, so Port ends up beside Name. A line with no '=' does not stop loading.
                var ini = Load(dir, false, "; comment", "root = 1", "[Main]", "Name = first", "Ignored line", "[main] ; same section", "Port=80");

                Assert.Equal("1", ini.GetValue("root", "x"));
                // A key written before any header can be read both through the two-argument
                // overload and with a null section.
                Assert.Equal("1", ini.GetValue(null, "root", "x"));
                Assert.Equal("first", ini.GetValue("MAIN", "name", "x"));
                Assert.Equal("80", ini.GetValue("Main", "Port", "x"));
                Assert.Equal("x", ini.GetValue("Main", "missing", "x"));
                Assert.Equal("x", ini.GetValue("Other", "Port", "x"));
                Assert.True(ini.Loaded);
            }
        }

        [Fact]
        public void InlineComments()
        {
            using (var dir = new TempDirectory())
            {
                Assert.Equal("b", Load(dir, false, "a = b ; c").GetValue("a", null));
                // With ignoreInlineComments true, the ';' and the text after it stay part of the
                // value.
                Assert.Equal("b ; c", Load(dir, true, "a = b ; c").GetValue("a", null));
            }
        }

        [Fact]
        public void MissingFileLoadsEmpty()
        {
            using (var dir = new TempDirectory())
            {
                var ini = new IniFile(Path.Combine(dir.Path, "none.ini"), new IniFile.IniFileInitializationSettings());
                Assert.Equal("d", ini.GetValue("s", "k", "d"));
                Assert.True(ini.Loaded);
            }
        }

        [Fact]
        public void HeaderWithoutBracketThrows()
        {
            using (var dir = new TempDirectory())
            {
                var ini = Load(dir, false, "[Main");
                // Assert.Throws needs the exact type, so Load rethrows a plain Exception that
                // wraps InvalidInputException. A failed load leaves Loaded false.
                var ex = Assert.Throws<Exception>(() => ini.Load());
                Assert.IsType<IniFile.InvalidInputException>(ex.InnerException);
                Assert.False(ini.Loaded);
            }
        }

        [Fact]
        public void SetValueSaveAndLoadAgain()
        {
            using (var dir = new TempDirectory())
            {
                var ini = Load(dir, false, "[Main]", "Port=80", "Host=h");
                ini.SetValue("Main", "Port", "8080");
                // The value holds both '=' and ';' and is read back after a reload with default
                // settings, so the saved form must come back whole.
                ini.SetValue("Main", "Conn", "a=1;b=2");
                ini.SetValue("Extra", "On", "yes");
                // The two-argument SetValue writes a key outside any section, which the
                // two-argument GetValue reads below.
                ini.SetValue("Global", "g");
                ini.Save();

                var again = new IniFile(ini.IniFilePath, new IniFile.IniFileInitializationSettings());
                Assert.Equal("8080", again.GetValue("Main", "Port", null));
                Assert.Equal("h", again.GetValue("Main", "Host", null));
                Assert.Equal("a=1;b=2", again.GetValue("Main", "Conn", null));
                Assert.Equal("yes", again.GetValue("Extra", "On", null));
                Assert.Equal("g", again.GetValue("Global", null));
            }
        }
    }
}
