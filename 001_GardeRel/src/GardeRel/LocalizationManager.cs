/*
 * Loads a CSV table of translations into a per-language lookup and answers text lookups for the
 * current language, falling back first to a default language and then to the key itself. Init must
 * run before any lookup. It sets the language from a saved language file or from the operating
 * system's UI culture, then LoadCSV reads a CSV from the persistent root, or the copy beside the
 * assembly, and UpdateDictionary builds languageDictionary. SplitCsvGrid produces a column-major
 * grid whose first row names the languages and whose first column holds the keys. The chosen
 * language and a version number are persisted through FileManager.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;
using System.Linq;
using System.IO;
using Strings;

namespace GardeRel
{
    public class LocalizationManager
    {
        /// <summary>
        /// Returned by CheckCurrentVersion when no version file exists or when its content does not
        /// parse as an integer.
        /// </summary>
        const int VERSION = 11;

        public string csvFileText;

        /// <summary>
        /// Both fields are Base64 of StringTable keys and serve as file base names in the
        /// persistent root. The version file is saved encrypted and the language file is saved
        /// plain.
        /// </summary>
        string versionHash = SerializeUtility.Base64Encode(StringTable.VersionKey());
        string filename = SerializeUtility.Base64Encode(StringTable.LanguageKey());

        public string currentLanguage = StringTable.DefaultLanguage();

        private string defaultLanguage = StringTable.DefaultLanguage();

        /// <summary>
        /// Maps each language name from the CSV header row to a Hashtable of key to text. It stays
        /// null until LoadCSV runs, so a lookup before Init throws NullReferenceException.
        /// </summary>
        public Dictionary<string, Hashtable> languageDictionary;

        /// <summary>
        /// The saved language is used as read and is not checked against the CSV headers. An
        /// unknown value makes every lookup fall back to the default language.
        /// </summary>
        public void Init()
        {
            if (GardeRel.FileManager.HasFile(filename + StringTable.LanguageFileSuffix(), false))
            {
                string lang = GardeRel.FileManager.LoadTextFile(this.filename, string.Empty, false, false, StringTable.LanguageExtension());
                ChangeLanguage(lang);
            }
            else
            {
                ChangeLanguage(GetCurrentSystemLanguage());
            }

            LoadCSV();
        }

        /// <summary>
        /// A CSV in the persistent root takes precedence over the bundled copy. The bundled copy is
        /// found relative to the executing assembly's folder, with AltPathSeparator rewritten to
        /// PathSeparator, and if it is missing File.ReadAllText throws.
        /// </summary>
        private void LoadCSV()
        {
            if (File.Exists(Path.Combine(GardeRel.ContentManager.DocumentsPath, StringTable.LocalizationCsvPath())))
            {
                csvFileText = GardeRel.FileManager.LoadTextFile(StringTable.LocalizationCsvName(), string.Empty, false, false, StringTable.CsvExtension());
                UpdateDictionary();
            }
            else
            {
                var _filepath = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), StringTable.BundledCsvPath().Replace(StringTable.AltPathSeparator(), StringTable.PathSeparator()));
                csvFileText = File.ReadAllText(_filepath);
            }
            UpdateDictionary();
        }

        /// <summary>
        /// Reads through LoadTextFile with decoding, so the encrypted text written by
        /// SaveCurrentVersion comes back as digits. Empty or non-numeric content is caught as
        /// FormatException and yields VERSION, which is 11.
        /// </summary>
        public int CheckCurrentVersion()
        {
            string contents;
            int version;
            if (GardeRel.FileManager.HasFile(versionHash + StringTable.VersionFileSuffix(), false))
            {
                contents = GardeRel.FileManager.LoadTextFile(versionHash, string.Empty, true, false, StringTable.DataExtension());
                try
                {
                    version = int.Parse(contents);
                }
                catch (System.FormatException)
                {
                    version = VERSION;
                }
            }
            else
            {
                return VERSION;
            }
            return version;
        }

        public void SaveCurrentVersion(int version)
        {
            GardeRel.FileManager.SaveTextFile(versionHash, version.ToString(), string.Empty, true, false, StringTable.DataExtension());            
        }

        public void SaveLanguage(string language)
        {
            GardeRel.FileManager.SaveTextFile(filename, language, string.Empty, false, false, StringTable.LanguageExtension());
        }

        /// <summary>
        /// SplitCsvGrid indexes the grid as [column, row], so y walks columns and x walks rows
        /// despite their names: grid[y, 0] is a header cell and grid[0, x] is a key cell. The grid
        /// has one spare slot per dimension, so GetUpperBound equals the real count. For example, a
        /// CSV with 3 columns and 4 lines gives a [4, 5] grid, and the loops read columns 1 to 2
        /// and rows 1 to 3.
        /// </summary>
        private void UpdateDictionary()
        {
            languageDictionary = new Dictionary<string, Hashtable>();

            string[,] grid = SplitCsvGrid(csvFileText);

            // Creates one table for each non-empty header. A repeated header makes Dictionary.Add
            // throw ArgumentException.
            for (int y = 1; y < grid.GetUpperBound(0); y++)
            {
                string curKey = grid[y, 0];
                if (!string.IsNullOrEmpty(curKey))
                {
                    languageDictionary.Add(curKey, new Hashtable());
                }
            }

            for (int x = 1; x < grid.GetUpperBound(1); x++)
            {
                for (int y = 1; y < grid.GetUpperBound(0); y++)
                {
                    string curText = grid[y, x];
                    // Only non-empty cells are stored, so a blank translation is absent and
                    // GetValue falls back to the default language. A non-empty cell needs a
                    // non-empty header in its column, and a key repeated within one column makes
                    // Hashtable.Add throw.
                    if (!string.IsNullOrEmpty(curText))
                    {
                        languageDictionary[grid[y, 0]].Add(grid[0, x], curText);
                    }
                }
            }
        }

        public void ChangeLanguage(string newLanguage)
        {
            currentLanguage = newLanguage;
        }

        /// <summary>
        /// Tries the current language, then the default language, and otherwise returns the key
        /// unchanged, so a missing translation shows the key itself. Regex.Unescape turns escape
        /// sequences in the cell into characters, for example backslash-t into a tab, before
        /// CutNewLine replaces EscapedNewLineToken.
        /// </summary>
        public string GetValue(string key)
        {
            if (languageDictionary.ContainsKey(currentLanguage) && languageDictionary[currentLanguage].ContainsKey(key))
            {
                string text = System.Text.RegularExpressions.Regex.Unescape(languageDictionary[currentLanguage][key].ToString());
                text = CutNewLine(text);

                return text;
            }
            else if (languageDictionary.ContainsKey(defaultLanguage) && languageDictionary[defaultLanguage].ContainsKey(key))
            {
                string text = System.Text.RegularExpressions.Regex.Unescape(languageDictionary[defaultLanguage][key].ToString());
                text = CutNewLine(text);

                return text;
            }

            return key;
        }

        /// <summary>
        /// Collects every entry whose key contains the given substring, applying CutNewLine but not
        /// Regex.Unescape, unlike GetValue. The default language is searched only when the current
        /// language is missing or has no matching key, so results never mix languages. No match
        /// gives an empty Hashtable.
        /// </summary>
        public Hashtable ContainsKey(string key)
        {
            Hashtable returnHashtable = new Hashtable();

            if (languageDictionary.ContainsKey(currentLanguage))
            {
                int count = 0;
                foreach (DictionaryEntry item in languageDictionary[currentLanguage])
                {
                    if (item.Key.ToString().Contains(key))
                    {
                        if (!string.IsNullOrEmpty(item.Value.ToString()))
                        {
                            returnHashtable.Add(item.Key, CutNewLine(item.Value.ToString()));
                        }
                        else
                        {
                            returnHashtable.Add(item.Key, GetValue(item.Key.ToString()));
                        }

                        count++;
                    }
                }
                if (count == 0)
                {
                    if (languageDictionary.ContainsKey(defaultLanguage))
                    {
                        foreach (DictionaryEntry item in languageDictionary[defaultLanguage])
                        {
                            if (item.Key.ToString().Contains(key))
                            {
                                if (!string.IsNullOrEmpty(item.Value.ToString()))
                                {
                                    returnHashtable.Add(item.Key, CutNewLine(item.Value.ToString()));
                                }
                                else
                                {
                                    returnHashtable.Add(item.Key, GetValue(item.Key.ToString()));
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                if (languageDictionary.ContainsKey(defaultLanguage))
                {
                    foreach (DictionaryEntry item in languageDictionary[defaultLanguage])
                    {
                        if (item.Key.ToString().Contains(key))
                        {
                            if (!string.IsNullOrEmpty(item.Value.ToString()))
                            {
                                returnHashtable.Add(item.Key, CutNewLine(item.Value.ToString()));
                            }
                            else
                            {
                                returnHashtable.Add(item.Key, GetValue(item.Key.ToString()));
                            }
                        }
                    }
                }
            }

            return returnHashtable;
        }

        /// <summary>
        /// Lowercases with the current culture and replaces each SpaceChar with Dash, so display
        /// text can be looked up as a key.
        /// </summary>
        public string ConvertToKey(string text)
        {
            return text.ToLower().Replace(StringTable.SpaceChar(), StringTable.Dash());
        }

        public string ConvertToKeyAndGetValue(string text)
        {
            var key = ConvertToKey(text);
            return GetValue(key);
        }

        /// <summary>
        /// Prints the grid row by row to the console, each cell followed by CellSeparator. The
        /// loops stop before the spare last slot in each dimension, and null cells add nothing.
        /// </summary>
        public static void DebugOutputGrid(string[,] grid)
        {
            string textOutput = StringTable.EmptyString();

            for (int y = 0; y < grid.GetUpperBound(1); y++)
            {
                for (int x = 0; x < grid.GetUpperBound(0); x++)
                {
                    textOutput += grid[x, y];
                    textOutput += StringTable.CellSeparator();
                }
                textOutput += StringTable.NewLine();
            }
            Console.Write(textOutput);
        }

        /// <summary>
        /// Makes two passes over the lines: the first finds the widest row and the second fills the
        /// grid. The array is sized width + 1 by lines + 1, and UpdateDictionary's loop bounds rely
        /// on that spare slot. Cells past the end of a shorter row stay null.
        /// </summary>
        public static string[,] SplitCsvGrid(string csvText)
        {
            // Splits on the first character of NewLine only.
            string[] lines = csvText.Split(StringTable.NewLine()[0]);
            int width = 0;

            for (int i = 0; i < lines.Length; i++)
            {
                string[] row = SplitCsvLine(lines[i]);
                width = Math.Max(width, row.Length);
            }

            string[,] outputGrid = new string[width + 1, lines.Length + 1];

            for (int y = 0; y < lines.Length; y++)
            {
                string[] row = SplitCsvLine(lines[y]);
                for (int x = 0; x < row.Length; x++)
                {
                    outputGrid[x, y] = row[x];

                    outputGrid[x, y] = outputGrid[x, y].Replace(StringTable.EscapedQuote(), StringTable.QuoteChar());
                }
            }

            return outputGrid;
        }

        /// <summary>
        /// Returns the first group of each match of CsvFieldPattern. With ExplicitCapture, unnamed
        /// groups do not capture, so Groups[1] is the pattern's first named group.
        /// </summary>
        public static string[] SplitCsvLine(string line)
        {
            return (from Match m in Regex.Matches(line, StringTable.CsvFieldPattern(), RegexOptions.ExplicitCapture)
                    select m.Groups[1].Value).ToArray();
        }

        private string CutNewLine(string text)
        {
            text = text.Replace(StringTable.EscapedNewLineToken(), StringTable.NewLine());
            return text;
        }

        /// <summary>
        /// Maps two specific three-letter codes to language names; every other code maps to the
        /// default language.
        /// </summary>
        public string GetLanguage(string language)
        {
            if (language == StringTable.PrimaryLanguageCode())
            {
                return StringTable.PrimaryLanguage();
            }
            if(language == StringTable.SecondaryLanguageCode())
            {
                return StringTable.SecondaryLanguage();
            }
            return StringTable.DefaultLanguage();
        }

        public string GetCurrentSystemLanguage()
        {
            // InstalledUICulture is the UI culture of the operating system installation, not the
            // current thread's culture.
            return GetLanguage(System.Globalization.CultureInfo.InstalledUICulture.ThreeLetterISOLanguageName);
        }
    }
}
