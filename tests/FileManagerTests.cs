/*
 * Checks FileManager's saving, loading, listing and removal against the documents and temp folders
 * whose paths ContentManager builds from Root and NAME_LOCAL_FOLDER. Saved text is read both
 * through FileManager and as the raw file, to show that encryption is applied on disk but hidden
 * from callers.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace GardeRel.Tests
{
    public class FileManagerTests : TempFolders
    {
        [Fact]
        public void AppFoldersFollowNameAndEnvironment()
        {
            string name = ContentManager.NAME_LOCAL_FOLDER;
            // NAME_LOCAL_FOLDER is static and shared by every test, so it is restored in finally
            // even when an assertion fails.
            ContentManager.NAME_LOCAL_FOLDER = "other";
            try
            {
                Assert.Equal(Path.Combine(Root, "data", "other"), ContentManager.DocumentsPath);
                Assert.Equal(Path.Combine(Root, "tmp", "other"), ContentManager.TempPath);
            }
            finally
            {
                ContentManager.NAME_LOCAL_FOLDER = name;
            }
        }

        [Fact]
        public void SavesEncryptedNestedTextAndReadsItBackPlain()
        {
            // With the documents folder deleted, SaveTextFile must create it and the nested "a"
            // folder itself; ".json" is the default extension.
            Directory.Delete(ContentManager.DocumentsPath);
            FileManager.SaveTextFile("a/b", "secret text");

            string onDisk = File.ReadAllText(Path.Combine(ContentManager.DocumentsPath, "a", "b.json"));
            // The file is Base64 text, but its decoded bytes still lack the plain words, so they
            // were encrypted before encoding.
            Assert.DoesNotContain("secret", SerializeUtility.Base64Decode(onDisk));
            Assert.Equal("secret text", FileManager.LoadTextFile("a/b"));
            Assert.True(FileManager.HasFile("b.json", "a"));
            Assert.True(FileManager.HasFile("/a/b.json"));
        }

        [Fact]
        public void LoadsPlainAndUnencryptedBase64Text()
        {
            // The empty folder and false turn encryption off, for writing here and for reading
            // below.
            FileManager.SaveTextFile("plain", "as it is", "", false);
            File.WriteAllText(Path.Combine(ContentManager.DocumentsPath, "old.json"), SerializeUtility.Base64Encode("only base64"));

            Assert.Equal("as it is", FileManager.LoadTextFile("plain", "", false));
            // This file was never encrypted, yet loading with the default setting still returns
            // its text through the fallback for data that cannot be decrypted.
            Assert.Equal("only base64", FileManager.LoadTextFile("old"));
            // A missing file yields an empty string rather than an exception.
            Assert.Equal("", FileManager.LoadTextFile("missing"));
        }

        [Fact]
        public void TemporaryFilesStayInTheTempFolder()
        {
            // The arguments mean no subfolder, encrypted, stored in the temp folder, with a "txt"
            // extension.
            FileManager.SaveTextFile("note", "temp text", "", true, true, "txt");

            Assert.True(FileManager.HasFile("note.txt", true));
            Assert.True(FileManager.HasFile("note.txt", "", true));
            Assert.False(FileManager.HasFile("note.txt", false));
            Assert.Equal("temp text", FileManager.LoadTextFile("note", "", true, true, "txt"));
            Assert.Equal(new[] { "note.txt" }, FileManager.ListFiles("", true).Select(file => file.Name));

            Directory.CreateDirectory(Path.Combine(ContentManager.TempPath, "sub"));
            FileManager.RemoveFolder("", true);
            // GetFileSystemEntries would throw on a missing folder, so this also shows that
            // RemoveFolder("", true) empties the temp folder, subfolders included, but keeps the
            // folder itself.
            Assert.Empty(Directory.GetFileSystemEntries(ContentManager.TempPath));
        }

        [Fact]
        public void RemovesFilesAndFolders()
        {
            string docs = ContentManager.DocumentsPath;
            Directory.CreateDirectory(Path.Combine(docs, "a", "b", "c"));
            File.WriteAllText(Path.Combine(docs, "a", "b", "keep.txt"), "");
            File.WriteAllText(Path.Combine(docs, "gone.txt"), "");
            Directory.CreateDirectory(Path.Combine(docs, "old", "x"));

            FileManager.RemoveFile("gone.txt");
            FileManager.RemoveFile("missing.txt");
            // The backslash path still resolves, and only the empty folder c goes while keep.txt
            // stays; the missing names on the nearby lines are ignored without throwing.
            FileManager.RemoveOnlyFolders(@"a\b");
            FileManager.RemoveFolder("old");
            FileManager.RemoveFolder("missing");

            Assert.Equal(new[] { "keep.txt" }, Directory.GetFileSystemEntries(Path.Combine(docs, "a", "b")).Select(Path.GetFileName));
            Assert.Equal(new[] { "a" }, Directory.GetFileSystemEntries(docs).Select(Path.GetFileName));
        }
    }
}
