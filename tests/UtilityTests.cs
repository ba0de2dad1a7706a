/*
 * Checks the helpers in SecurityUtils, SerializeUtility and FileUtils directly. It covers
 * encryption round trips, serialization and Base64, generated identifiers and hashes, numbered and
 * named files in a folder, and size and path formatting. Each expected value is written out, so
 * the tests record the exact formats these helpers produce.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Lib;
using Lib.Utils;
using Strings;
using Xunit;

namespace GardeRel.Tests
{
    public class UtilityTests : TempFolders
    {
        [Fact]
        public void EncryptsAndDecrypts()
        {
            string first = SecurityUtils.EncryptBase64("first text"), second = SecurityUtils.EncryptBase64("second text");

            // Different plaintexts give different ciphertexts, and each one decrypts back to its
            // own text.
            Assert.NotEqual(first, second);
            Assert.Equal("first text", SecurityUtils.DecryptBase64(first));
            Assert.Equal("second text", SecurityUtils.DecryptBase64(second));
            // LoadTextFile's fallback rests on this exception for data that was never encrypted.
            Assert.ThrowsAny<CryptographicException>(() => SecurityUtils.Decrypt(Encoding.UTF8.GetBytes("plain")));
        }

        [Fact]
        public void SerializesRoundTrips()
        {
            Dictionary<string, int> value = new Dictionary<string, int> { ["one"] = 1, ["two"] = 2 };

            Assert.Equal(value, SerializeUtility.DeserializeFromString<Dictionary<string, int>>(SerializeUtility.SerializeToString(value)));
            // Non-ASCII characters survive the Base64 round trip, while malformed input raises
            // FormatException instead of returning text.
            Assert.Equal("Olá, mundo", SerializeUtility.Base64Decode(SerializeUtility.Base64Encode("Olá, mundo")));
            Assert.Throws<FormatException>(() => SerializeUtility.Base64Decode("not base64!"));
        }

        [Fact]
        public void MakesIdsAndHashes()
        {
            // UniqId keeps its prefix and appends 13 lowercase hex characters.
            Assert.Matches("^p[0-9a-f]{13}$", SerializeUtility.UniqId("p"));
            // MD5 returns the lowercase hex digest, here the widely published value for "abc".
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", SerializeUtility.MD5("abc"));
            // GenerateGuid defaults to 24 characters with no "/", and a length argument sets the
            // size; GenerateGuid2 gives 32 lowercase hex characters by default.
            Assert.Equal(24, SerializeUtility.GenerateGuid().Length);
            Assert.DoesNotContain("/", SerializeUtility.GenerateGuid());
            Assert.Equal(10, SerializeUtility.GenerateGuid(10).Length);
            Assert.Matches("^[0-9a-f]{32}$", SerializeUtility.GenerateGuid2());
            Assert.Equal(8, SerializeUtility.GenerateGuid2(8).Length);
        }

        [Fact]
        public void WritesAndReadsFilesInAFolder()
        {
            // The trailing separator matters, because the File.Delete calls below build paths by
            // plain concatenation with folder.
            string folder = Path.Combine(Root, "files") + Path.DirectorySeparatorChar;
            // WriteFilesInPath names files by number, 0.txt then 1.txt. WriteFileInPath overwrites
            // by default and appends when its last argument is false, so named.log holds "ab".
            FileUtils.WriteFilesInPath(folder, "first\nmore", "txt");
            FileUtils.WriteFilesInPath(folder, "second", "txt");
            FileUtils.WriteFileInPath(folder, "named", "a", "log");
            FileUtils.WriteFileInPath(folder, "named", "b", "log", false);

            Assert.Equal(new[] { "0.txt", "1.txt", "named.log" }, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(name => name));
            // ReadFilesInPath yields the first line of each file, which is why "more" is absent.
            Assert.Equal(new[] { "ab", "first", "second" }, FileUtils.ReadFilesInPath(folder).OrderBy(line => line));
            Assert.Equal("ab", FileUtils.ReadFileInPath(folder, "named", "log"));
            FileUtils.WriteFileInPath(folder, "named", "c", "log");
            Assert.Equal("c", FileUtils.ReadFileInPath(folder, "named", "log"));
            // A missing file reads as "" and a missing folder yields nothing.
            Assert.Equal("", FileUtils.ReadFileInPath(folder, "missing", "log"));
            Assert.Empty(FileUtils.ReadFilesInPath(Path.Combine(Root, "missing")));
            // With one file left, the count names the new file 1.txt, which must not be overwritten.
            File.Delete(folder + "0.txt");
            File.Delete(folder + "named.log");
            FileUtils.WriteFilesInPath(folder, "third", "txt");
            Assert.Equal(new[] { "second", "third" }, FileUtils.ReadFilesInPath(folder).OrderBy(line => line));
        }

        [Fact]
        public void NamesSizesAndExtensions()
        {
            Assert.Equal(string.Format(StringTable.SizeFormat(), 1m, StringTable.KbUnit()), FileUtils.SizeSuffix(1024));
            Assert.Equal(string.Format(StringTable.SizeFormat(), 1m, StringTable.MbUnit()), FileUtils.SizeSuffix(1048576));
            // 1536 bytes gives 1536 / 1024 = 1.5 KB. Values under 1024 stay in bytes, and a
            // negative size is its absolute value formatted after Dash.
            Assert.Equal(string.Format(StringTable.SizeFormat(), 1.5m, StringTable.KbUnit()), FileUtils.SizeSuffix(1536));
            Assert.Equal(string.Format(StringTable.SizeFormat(), 100m, StringTable.BytesUnit()), FileUtils.SizeSuffix(100));
            Assert.Equal(StringTable.Dash() + string.Format(StringTable.SizeFormat(), 2m, StringTable.KbUnit()), FileUtils.SizeSuffix(-2048));
            // The extension comes back lowercased with its dot, and null when there is none.
            Assert.Equal(".jpg", FileUtils.GetFileExtension("Photo.JPG"));
            Assert.Null(FileUtils.GetFileExtension("README"));
            // Only one leading slash or backslash is removed.
            Assert.Equal("a", FileUtils.RemoveFirstBarIfExists(@"\a"));
            Assert.Equal("/a", FileUtils.RemoveFirstBarIfExists("//a"));
        }
    }
}
