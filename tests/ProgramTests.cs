/*
 * Tests run the StringReplace program's entry point in-process against a temp config file, then
 * check both the console output and the file's contents. Each test writes the file first (except
 * the missing-file test), calls Run with the path followed by key/value pairs, and asserts on the
 * result.
 */
using System;
using System.IO;
using Xunit;

namespace ReplaceKeyValue.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// Key A appears twice, so a test can check that only its first entry changes while value 3
        /// stays.
        /// </summary>
        const string Config = "<configuration><appSettings><add key=\"A\" value=\"1\" /><add key=\"B\" value=\"2\" /><add key=\"A\" value=\"3\" /></appSettings></configuration>";

        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own GUID-named file.
        /// </summary>
        readonly string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".config");

        // Runs the program's own Main, as the built program does, and returns what it printed.
        string Run(params string[] args)
        {
            var output = new StringWriter();
            // Redirecting Console.Out lets Run return everything the program printed.
            Console.SetOut(output);
            // Main's string[] goes inside an object[] as a single argument; if Main throws, Invoke
            // rethrows it wrapped in TargetInvocationException, which ThrowsAny accepts.
            System.Reflection.Assembly.Load("StringReplace").EntryPoint.Invoke(null, new object[] { args });
            return output.ToString();
        }

        [Fact]
        public void ReplacesFirstMatchOfEachKey()
        {
            File.WriteAllText(path, Config);
            string output = Run(path, "A", "x", "B", "y");
            string file = File.ReadAllText(path);
            Assert.Contains("Replacing A with x", output);
            Assert.Contains("Replacing B with y", output);
            Assert.Contains("key=\"A\" value=\"x\"", file);
            Assert.Contains("key=\"B\" value=\"y\"", file);
            Assert.Contains("key=\"A\" value=\"3\"", file);

            // A step that throws leaves the file as it was.
            File.WriteAllText(path, "<configuration><appSettings><add key=\"A\" /></appSettings></configuration>");
            // This add element has no value attribute.
            Assert.ThrowsAny<Exception>(() => Run(path, "A", "x"));
            Assert.Contains("<add key=\"A\" />", File.ReadAllText(path));
        }

        [Fact]
        public void MissingKeyIsReportedAndOtherPairsStillWritten()
        {
            File.WriteAllText(path, Config);
            Assert.Contains("Key C not found", Run(path, "C", "x", "B", "y"));
            Assert.Contains("key=\"B\" value=\"y\"", File.ReadAllText(path));
        }

        [Fact]
        public void WrongArgumentCountPrintsUsageAndLeavesFile()
        {
            File.WriteAllText(path, Config);
            // Three arguments after the path leave the pairs incomplete.
            string output = Run(path, "A", "x", "B");
            Assert.Contains("Wrong number of arguments", output);
            Assert.Contains("Usage: StringReplace", output);
            Assert.Equal(Config, File.ReadAllText(path));
            Assert.Contains("Wrong number of arguments", Run(path));
        }

        [Fact]
        public void MissingFileIsReportedAndNotCreated()
        {
            // This test never writes the file, so the output must name the path.
            Assert.Contains(path, Run(path, "A", "x"));
            Assert.False(File.Exists(path));
        }
    }
}
