using System;
using System.IO;
using Strings;

namespace Lib
{
    public class FileUtils
    {
        /// <summary>
        /// Built once from StringTable on first use of the class. SizeSuffix uses the number of
        /// 1024 divisions as the index, so entries must run upward from bytes in steps of 1024.
        /// </summary>
        private static readonly string[] SizeSuffixes = { StringTable.BytesUnit(), StringTable.KbUnit(), StringTable.MbUnit(), StringTable.GbUnit(), StringTable.TbUnit(), StringTable.PbUnit(), StringTable.EbUnit(), StringTable.ZbUnit(), StringTable.YbUnit() };        

        /// <summary>
        /// Reads only the first line of each file, in whatever order Directory.GetFiles returns. An
        /// empty file yields null, and a missing folder yields an empty array instead of an
        /// exception.
        /// </summary>
        public static string[] ReadFilesInPath(string path)
        {
            if (Directory.Exists(path))
            {
                string[] files = Directory.GetFiles(path);
                string[] values = new string[files.Length];
                for (int i = 0; i < files.Length; i++)
                {
                    // Open the text file using a stream reader.
                    using (StreamReader sr = new StreamReader(files[i]))
                    {
                        values[i] = sr.ReadLine();
                    }
                }
                return values;
            }
            return new string[0];
        }

        public static string ReadFileInPath(string path, string filename, string ext)
        {
            // The parts are concatenated, not combined, so path must already end with a separator.
            string destination = path + filename + StringTable.ExtensionSeparator() + ext;
            if (File.Exists(destination))
            {
                return File.ReadAllText(destination);
            }
            return string.Empty;
        }

        /// <summary>
        /// Names the new file after the number of files already in the folder, giving 0, 1, 2 and
        /// so on, and steps past numbers already taken so no existing file is truncated. path must
        /// end with a separator.
        /// </summary>
        public static void WriteFilesInPath(string path, string value, string ext)
        {
            int numFiles = 0;
            if (Directory.Exists(path))
            {
                numFiles = Directory.GetFiles(path).Length;
            }
            else
            {
                Directory.CreateDirectory(path);
            }
            while (File.Exists(path + numFiles.ToString() + StringTable.ExtensionSeparator() + ext))
            {
                numFiles++;
            }
            path = path + numFiles.ToString() + StringTable.ExtensionSeparator() + ext;
            using (FileStream fs = new FileStream(path, FileMode.Create))
            {
                // Using StreamWriter you can add strings to the
                // stream.
                using (StreamWriter sw = new StreamWriter(fs))
                    sw.Write(value);
            }
        }

        public static void WriteFileInPath(string path, string filename, string value, string ext, bool overwrite = true)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            FileMode mode = overwrite ? FileMode.Create : FileMode.Append;

            // Using StreamWriter you can add strings to the
            // stream.
            using (FileStream filestream = new FileStream(path + filename + StringTable.ExtensionSeparator() + ext, mode))
            using (StreamWriter sw = new StreamWriter(filestream))
                sw.Write(value);
        }

        public static string GetFileExtension(string filename)
        {
            // Returns the extension with its dot, lower-cased invariantly: "Photo.JPG" gives
            // ".jpg". With no dot the result is null.
            int num = filename.LastIndexOf('.');
            if (num < 0)
            {
                return null;
            }
            return filename.Substring(num).ToLowerInvariant();
        }

        public static string SizeSuffix(long value)
        {
            if (value < 0L)
                return StringTable.Dash() + SizeSuffix(-value);

            int i = 0;
            decimal dValue = value;
            // Math.Round on decimal rounds halves to even. For 1536, 1536/1024 = 1.5 rounds to 2,
            // so the result is 1.5 with KbUnit. For 1024 the quotient is exactly 1, so the result
            // is 1.0 with KbUnit. long.MaxValue stops at index 6, inside the table.
            while (Math.Round(dValue / 1024) >= 1)
            {
                dValue = dValue / 1024;
                i++;
            }

            return string.Format(StringTable.SizeFormat(), dValue, SizeSuffixes[i]);
        }
        
        /// <summary>
        /// Path.Combine returns its second argument unchanged when that argument is rooted, which
        /// would drop the base folder. Only one leading separator is removed; null and empty input
        /// come back as given.
        /// </summary>
        public static string RemoveFirstBarIfExists(string filepath)
        {
            if(!string.IsNullOrEmpty(filepath))
            {
                if(filepath[0].Equals('\\')|| filepath[0].Equals('/'))
                {                    
                    filepath = filepath.Remove(0, 1);
                }
            }
            return filepath;
        }
    }
}
