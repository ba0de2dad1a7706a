/*
 * Computes, on every access, the two root folders that FileManager resolves paths against: one
 * under local application data, after a StringTable substring replacement, and one under the
 * system temp folder, both ending in NAME_LOCAL_FOLDER.
 */
using System;
using System.IO;
using Strings;

namespace GardeRel
{
    public class ContentManager
    {
        public static string NAME_LOCAL_FOLDER = Path.Combine(StringTable.BaseFolder(), StringTable.LocalFolderName());
        
        public static string DocumentsPath
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData).Replace(StringTable.LocalAppDataPath(), StringTable.AppDataReplacement()), NAME_LOCAL_FOLDER);
            }
        }

        public static string TempPath
        {
            get
            {
                return Path.Combine(Path.GetTempPath(), NAME_LOCAL_FOLDER);
            }
        }
    }
}
