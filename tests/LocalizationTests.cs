/*
 * Exercises LocalizationManager: choosing the system language at Init, loading a bundled or
 * downloaded CSV, looking values up with fallbacks, persisting the chosen language and the data
 * version, and parsing CSV text. Most tests build a fresh manager through Started, because lookups
 * need Init to have loaded the table first. The last test runs the Example program under a
 * Portuguese locale to check the whole chain from outside.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Strings;
using Xunit;

namespace GardeRel.Tests
{
    public class LocalizationTests : TempFolders
    {
        LocalizationManager Started()
        {
            LocalizationManager localization = new LocalizationManager();
            localization.Init();
            return localization;
        }

        [Fact]
        public void InitLoadsTheBundledCsvInTheSystemLanguage()
        {
            LocalizationManager localization = Started();

            // With no saved language, Init adopts whatever GetCurrentSystemLanguage reports.
            Assert.Equal(localization.GetCurrentSystemLanguage(), localization.currentLanguage);
            localization.ChangeLanguage(StringTable.DefaultLanguage());
            Assert.Equal("Welcome\nto the app", localization.GetValue("welcome-text"));
        }

        [Fact]
        public void InitPrefersTheDownloadedCsv()
        {
            // A CSV with the same name in the documents folder takes precedence over the bundled
            // table.
            File.WriteAllText(Path.Combine(ContentManager.DocumentsPath, StringTable.LocalizationCsvPath()), "Key,ENG\nhello,Downloaded hello\n");
            LocalizationManager localization = Started();
            localization.ChangeLanguage("ENG");

            Assert.Equal("Downloaded hello", localization.GetValue("hello"));
        }

        [Fact]
        public void LooksUpCurrentThenDefaultLanguageThenKey()
        {
            LocalizationManager localization = Started();
            localization.ChangeLanguage("ESP");

            Assert.Equal("Hola", localization.GetValue("hello"));
            // A key missing from the Spanish column falls back to the default language, and an
            // unknown key comes back unchanged as its own value.
            Assert.Equal("Only in English", localization.GetValue("only-english"));
            Assert.Equal("missing-key", localization.GetValue("missing-key"));
            // "Fruit List" is converted to the key fruit-list, the same form ContainsKey reports
            // further down.
            Assert.Equal("Manzanas, peras", localization.ConvertToKeyAndGetValue("Fruit List"));
            Assert.Equal("Bienvenido\na la app", localization.ContainsKey("welcome")["welcome-text"]);
            // Nothing matches in the current language, so the default language answers.
            Assert.Equal("Only in English", localization.ContainsKey("only")["only-english"]);
            // Even with an unknown language, ContainsKey still finds keys through the default
            // language.
            localization.ChangeLanguage("unknown");
            Assert.Equal(new[] { "fruit-list" }, localization.ContainsKey("fruit").Keys.Cast<string>());
        }

        [Fact]
        public void SavedLanguageSurvivesARestart()
        {
            // SaveLanguage persists the choice, so a new manager's Init picks PT instead of the
            // system language.
            Started().SaveLanguage("PT");
            LocalizationManager restarted = Started();

            Assert.Equal("PT", restarted.currentLanguage);
            Assert.Equal("Olá", restarted.GetValue("hello"));
        }

        [Fact]
        public void VersionIsStoredEncryptedElseBuiltIn()
        {
            LocalizationManager localization = new LocalizationManager();
            // With nothing stored, the built-in version is 11.
            Assert.Equal(11, localization.CheckCurrentVersion());

            localization.SaveCurrentVersion(12);
            Assert.Equal(12, localization.CheckCurrentVersion());
            // No documents file holds the plain number, so the version is kept encrypted.
            Assert.DoesNotContain(Directory.GetFiles(ContentManager.DocumentsPath), file => File.ReadAllText(file) == "12");

            // Replaces the stored version with a non-numeric value, using the Base64 of VersionKey
            // with the data extension as the file name; CheckCurrentVersion then falls back to the
            // built-in 11.
            FileManager.SaveTextFile(SerializeUtility.Base64Encode(StringTable.VersionKey()), "twelve", "", true, false, StringTable.DataExtension());
            Assert.Equal(11, localization.CheckCurrentVersion());
        }

        [Fact]
        public void MapsThreeLetterCodesToLanguages()
        {
            LocalizationManager localization = new LocalizationManager();

            Assert.Equal(StringTable.PrimaryLanguage(), localization.GetLanguage(StringTable.PrimaryLanguageCode()));
            Assert.Equal(StringTable.SecondaryLanguage(), localization.GetLanguage(StringTable.SecondaryLanguageCode()));
            Assert.Equal(StringTable.DefaultLanguage(), localization.GetLanguage("deu"));
            Assert.Equal(StringTable.DefaultLanguage(), localization.GetLanguage(null));
        }

        [Fact]
        public void ParsesAndPrintsCsv()
        {
            // SplitCsvLine keeps a quoted field's doubled quotes as they are, and keeps the empty
            // field between two commas.
            Assert.Equal(new[] { "key", "a, \"\"b\"\"", "", "z" }, LocalizationManager.SplitCsvLine("key,\"a, \"\"b\"\"\",,z"));

            string[,] grid = LocalizationManager.SplitCsvGrid("k,\"say \"\"hi\"\"\"\nx,,y");
            // The grid is indexed [column, row] and is one larger each way than the data: 3
            // columns and 2 lines give 4 by 3. Here quotes are unescaped, empty fields become "",
            // and cells never filled stay null.
            Assert.Equal(new[] { 4, 3 }, new[] { grid.GetLength(0), grid.GetLength(1) });
            Assert.Equal("say \"hi\"", grid[1, 0]);
            Assert.Equal("", grid[1, 1]);
            Assert.Null(grid[2, 0]);

            StringWriter output = new StringWriter();
            TextWriter console = System.Console.Out;
            // Console.Out is restored before asserting, so later output is not captured.
            System.Console.SetOut(output);
            LocalizationManager.DebugOutputGrid(grid);
            System.Console.SetOut(console);
            // DebugOutputGrid prints each cell followed by "|", one row per line, over all but the
            // spare last column and row. Row 0 therefore gives k, then say "hi", then nothing for
            // its null third cell.
            Assert.Equal("k|say \"hi\"||\nx||y|\n", output.ToString());
        }

        [Fact]
        public void ExampleRunsInThePortugueseSystemLanguage()
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet", "Example.dll")
            {
                WorkingDirectory = System.AppContext.BaseDirectory,
                RedirectStandardOutput = true,
                StandardOutputEncoding = Encoding.UTF8,
            };
            // On Unix, .NET takes its culture from LC_ALL, so the system language becomes
            // Portuguese and the size uses a decimal comma, as in "1,5 KB".
            start.Environment["LC_ALL"] = "pt_BR.UTF-8";
            using Process example = Process.Start(start);
            string[] lines = example.StandardOutput.ReadToEnd().Split('\n');
            example.WaitForExit();

            Assert.Equal(0, example.ExitCode);
            Assert.Equal(new[] { "PT", "Olá", "Maçãs, peras", "12", "Saved encrypted, read back plain.", "1,5 KB" }, lines.Take(6));
        }
    }
}
