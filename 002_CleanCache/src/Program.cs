/*
 * Runs a fixed series of removal calls on GardeRel.FileManager, printing progress between groups,
 * then holds the console open until Enter is pressed.
 */
using System;
using System.Threading.Tasks;

namespace CleanCache
{
    class Program
    {
        static async Task Main(string[] args)
        {
            Console.WriteLine("Cleaning all caches...");
            await Task.Delay(1000);
            await Task.Delay(100);
            // The image message prints only after both of these calls return.
            GardeRel.FileManager.RemoveOnlyFolders("");
            GardeRel.FileManager.RemoveFolder("thumbs", true);
            Console.WriteLine("All images cleaned.");
            await Task.Delay(100);
            GardeRel.FileManager.RemoveFolder("user", true);
            GardeRel.FileManager.RemoveFolder("users", true);
            GardeRel.FileManager.RemoveFolder("news", true);
            GardeRel.FileManager.RemoveFile("AuginAppTranslate.csv", false);
            Console.WriteLine("All datas cleaned.");
            Console.WriteLine("Clean cache finished. Press ENTER to close the window...");
            // ReadKey reads one key per call, so this loop discards every other key and exits only
            // once Enter arrives.
            var ch = Console.ReadKey();
            while (ch.Key != ConsoleKey.Enter)
                ch = Console.ReadKey();
        }


    }
}
