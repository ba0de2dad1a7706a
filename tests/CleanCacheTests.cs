/*
 * Runs the CleanCache program as a child process against seeded documents and temp folders, then
 * checks both its console output and what it leaves on disk. Files and folders are first created
 * under the paths ContentManager reports. The program is then started inside a pseudo-terminal and
 * its output is read up to the ENTER prompt. Keys are sent next to show that only Enter ends it,
 * and the finally block makes sure no process is left running.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using Strings;
using Xunit;

namespace GardeRel.Tests
{
    public class CleanCacheTests : TempFolders
    {
        [Fact]
        public void CleansCachesAndClosesOnlyOnEnter()
        {
            string docs = ContentManager.DocumentsPath, temp = ContentManager.TempPath;
            Directory.CreateDirectory(Path.Combine(docs, "images", "a"));
            Directory.CreateDirectory(Path.Combine(docs, "models"));
            File.WriteAllText(Path.Combine(docs, StringTable.LocalizationCsvPath()), "Key,ENG\n");
            File.WriteAllText(Path.Combine(docs, "keep.json"), "{}");
            foreach (string name in new[] { "thumbs", "user", "users", "news", "other" })
            {
                Directory.CreateDirectory(Path.Combine(temp, name, "a"));
            }

            // The program reads keys, so it runs in a terminal: script gives it one.
            ProcessStartInfo start = new ProcessStartInfo("script", new[] { "-qec", "dotnet CleanCache.dll", "/dev/null" })
            {
                WorkingDirectory = System.AppContext.BaseDirectory,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            using Process program = Process.Start(start);
            try
            {
                string output = "", line = "";
                // Reading stops at the prompt line or at the end of the stream, where ReadLine
                // returns null, so a program that exits early cannot hang the loop.
                while (line != null && !line.Contains("Press ENTER"))
                {
                    line = program.StandardOutput.ReadLine();
                    output += line + "\n";
                }
                program.StandardInput.Write("x");
                program.StandardInput.Flush();
                // A key other than Enter must leave the program running: WaitForExit returning
                // false after 1.5 seconds shows it did not quit.
                Assert.False(program.WaitForExit(1500));
                // Inside the terminal, a carriage return is what the Enter key sends.
                program.StandardInput.Write("\r");
                program.StandardInput.Flush();
                Assert.True(program.WaitForExit(10000));

                Assert.Contains("Cleaning all caches...", output);
                Assert.Contains("All images cleaned.", output);
                Assert.Contains("All datas cleaned.", output);
                Assert.Equal(new[] { "keep.json" }, Directory.GetFileSystemEntries(docs).Select(Path.GetFileName));
                // Of the seeded temp folders, only "other" is outside what the program cleans.
                Assert.Equal(new[] { "other" }, Directory.GetFileSystemEntries(temp).Select(Path.GetFileName));
            }
            finally
            {
                if (!program.HasExited)
                {
                    // Kill(true) ends the whole process tree, so the dotnet child started by
                    // script does not outlive a failed assertion.
                    program.Kill(true);
                }
            }
        }
    }
}
