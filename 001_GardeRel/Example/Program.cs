using System;
using System.IO;
using GardeRel;
using Lib;

namespace Example
{
    class Program
    {
        /// <summary>
        /// Uses the library as its host program does: localization, version, an encrypted text
        /// file and a size.
        /// </summary>
        static void Main(string[] args)
        {
            // The host creates the documents folder before the library writes into it.
            Directory.CreateDirectory(ContentManager.DocumentsPath);

            LocalizationManager localization = new LocalizationManager();
            localization.Init();
            Console.WriteLine(localization.GetCurrentSystemLanguage());
            Console.WriteLine(localization.GetValue("hello"));
            Console.WriteLine(localization.ConvertToKeyAndGetValue("Fruit List"));

            localization.SaveCurrentVersion(12);
            Console.WriteLine(localization.CheckCurrentVersion());

            FileManager.SaveTextFile("example", "Saved encrypted, read back plain.");
            Console.WriteLine(FileManager.LoadTextFile("example"));

            Console.WriteLine(FileUtils.SizeSuffix(1536));
        }
    }
}
