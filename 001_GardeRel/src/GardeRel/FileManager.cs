/*
 * Resolves relative paths against ContentManager's persistent or temporary root, then reads,
 * writes, lists and deletes files and folders there. Most methods first strip one leading slash or
 * backslash, because Path.Combine discards its first argument when the second is rooted, and then
 * pick the root by isTemporary. SaveTextFile and LoadTextFile work as a pair: text saved with
 * encoded set is encrypted and Base64-wrapped by SecurityUtils, and text read with decoded set is
 * unwrapped, with plain Base64 as a fallback. LocalizationManager reaches its language, version
 * and CSV files through these methods.
 */
using Lib;
using Lib.Utils;
using System.IO;
using System.Collections.Generic;
using Strings;

namespace GardeRel
{
    public class FileManager
    {
        // Check if certain file exists in certain folder inside path
        public static bool HasFile(string filename, string path, bool isTemporary = false)
        {
            // Joins with PathSeparator; the other overload then roots the result under
            // DocumentsPath, or TempPath when isTemporary is true.
            return HasFile(path + StringTable.PathSeparator() + filename, isTemporary);
        }

        /// <summary>
        /// With an empty path the root itself is kept and only emptied. Subfolders are deleted
        /// recursively first, so the recursive ListFiles that follows finds only top-level files. A
        /// missing root makes Directory.GetDirectories throw DirectoryNotFoundException. A
        /// non-empty path deletes that folder and everything in it, and does nothing when the
        /// folder is absent.
        /// </summary>
        public static void RemoveFolder(string path = "", bool isTemporary = false)
        {
            path = FileUtils.RemoveFirstBarIfExists(path);
            string fullpath = Path.Combine(isTemporary ? ContentManager.TempPath : ContentManager.DocumentsPath, path);
            // Rewrites AltPathSeparator to PathSeparator, so callers may use either form in path.
            fullpath = fullpath.Replace(StringTable.AltPathSeparator(), StringTable.PathSeparator());
            // If path is not specified
            if (string.IsNullOrEmpty(path))
            {
                // Remove folder first
                foreach (string folder in Directory.GetDirectories(fullpath))
                {
                    Directory.Delete(folder, true);
                }
                // Remove file after
                foreach (FileInfo file in ListFiles(path, isTemporary))
                {
                    file.Delete();
                }
            }
            else
            {
                if (Directory.Exists(fullpath))
                {
                    Directory.Delete(fullpath, true);
                }
            }
        }

        /// <summary>
        /// Searches the folder and all its subfolders with StringTable.AllFilesPattern. An empty
        /// path lists the whole root, and a missing folder makes Directory.GetFiles throw
        /// DirectoryNotFoundException.
        /// </summary>
        public static FileInfo[] ListFiles(string path = "", bool isTemporary = false)
        {
            path = FileUtils.RemoveFirstBarIfExists(path);
            path = Path.Combine(isTemporary ? ContentManager.TempPath : ContentManager.DocumentsPath, path);
            string[] files = Directory.GetFiles(path, StringTable.AllFilesPattern(), SearchOption.AllDirectories);
            List<FileInfo> fileInfoList = new List<FileInfo>();
            foreach (string file in files)
            {
                fileInfoList.Add(new FileInfo(file));
            }
            return fileInfoList.ToArray();
        }

        /// <summary>
        /// The path must include the file's extension, unlike LoadTextFile and SaveTextFile, which
        /// append one. An absent file is ignored.
        /// </summary>
        public static void RemoveFile(string path, bool isTemporary = false)
        {
            path = FileUtils.RemoveFirstBarIfExists(path);
            path = Path.Combine(isTemporary ? ContentManager.TempPath : ContentManager.DocumentsPath, path);
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Always works under the persistent root, never the temporary one. It deletes subfolders
        /// recursively and leaves files that sit directly in the folder.
        /// </summary>
        public static void RemoveOnlyFolders(string path = "")
        {
            path = FileUtils.RemoveFirstBarIfExists(path);
            string fullpath = Path.Combine(ContentManager.DocumentsPath, path);
            fullpath = fullpath.Replace(StringTable.AltPathSeparator(), StringTable.PathSeparator());
            // Remove each folder inside the path specified
            foreach (string folder in Directory.GetDirectories(fullpath))
            {
                Directory.Delete(folder, true);
            }
        }

        // Check if certain file exists, using path
        public static bool HasFile(string path, bool isTemporary = false)
        {
            path = FileUtils.RemoveFirstBarIfExists(path);
            path = Path.Combine(isTemporary ? ContentManager.TempPath : ContentManager.DocumentsPath, path);
            return File.Exists(path);
        }

        /// <summary>
        /// Takes a full file path, not a root-relative one, and creates its parent folder together
        /// with any missing ancestors.
        /// </summary>
        public static void CheckPathfileHasFolder(string filepath)
        {
            string pathDir = Path.GetDirectoryName(filepath);
            if (!Directory.Exists(pathDir))
            {
                Directory.CreateDirectory(pathDir);
            }
        }

        /// <summary>
        /// Reads root/path/filename.ext. With decoded set it first tries
        /// SecurityUtils.DecryptBase64, and any exception there falls back to plain Base64
        /// decoding; if that also fails, the FormatException propagates. Only
        /// MissingMethodException is caught, and it yields an empty string.
        /// </summary>
        public static string LoadTextFile(string filename, string path = "", bool decoded = true, bool isTemporary = false, string ext = "json")
        {
            try
            {
                path = FileUtils.RemoveFirstBarIfExists(path);
                // A missing file leaves text empty, and empty text skips decoding.
                path = Path.Combine(isTemporary ? ContentManager.TempPath : ContentManager.DocumentsPath, path, filename + StringTable.ExtensionSeparator() + ext);
                string text = string.Empty;
                
                if (File.Exists(path))
                {
                    text = File.ReadAllText(path);
                }

                if (decoded && !string.IsNullOrEmpty(text))
                {
                    try
                    {
                        text = SecurityUtils.DecryptBase64(text);
                    }
                    catch (System.Exception)
                    {
                        text = SerializeUtility.Base64Decode(text);
                    }
                }

                return text;
            }
            catch (System.MissingMethodException)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Writes content to root/path/filename.ext and replaces any existing file. A non-empty
        /// path is created under the root when missing. With an empty path and a filename without
        /// separators, no folder is created, so the root must already exist. A
        /// MissingMethodException is swallowed and the call returns normally.
        /// </summary>
        public static void SaveTextFile(string filename, string content, string path = "", bool encoded = true, bool isTemporary = false, string ext = "json")
        {
            try
            {
                path = FileUtils.RemoveFirstBarIfExists(path);

                if (!string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(isTemporary ? ContentManager.TempPath : ContentManager.DocumentsPath, path);

                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }
                }
                else
                {
                    path = isTemporary ? ContentManager.TempPath : ContentManager.DocumentsPath;
                }

                // A filename containing separators names a nested file, so its folders are created
                // first. This also creates the root folder when it is missing.
                if (filename.Contains(StringTable.PathSeparator()))
                {
                    CheckPathfileHasFolder(Path.Combine(path, filename + StringTable.ExtensionSeparator() + ext));
                }

                path = Path.Combine(path, filename + StringTable.ExtensionSeparator() + ext);

                if (encoded)
                {
                    // The Base64 result is what LoadTextFile, with decoded set, turns back into
                    // the original string.
                    content = SecurityUtils.EncryptBase64(content);
                }
                File.WriteAllText(path, content);
            }
            catch (System.MissingMethodException)
            {
            }
        }
    }
}
