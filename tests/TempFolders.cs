using System;
using System.IO;
using GardeRel;
using Xunit;

// The folders below follow process-wide environment variables, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GardeRel.Tests
{
    /// <summary>
    /// Points the documents and temp folders at a fresh folder of the test's own, through
    /// XDG_DATA_HOME and TMPDIR, and creates both app folders there.
    /// </summary>
    public abstract class TempFolders : IDisposable
    {
        static readonly string SystemTemp = Path.GetTempPath();

        protected readonly string Root = Path.Combine(SystemTemp, "GardeRel.Tests", Guid.NewGuid().ToString("N"));

        protected TempFolders()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateDirectory(Path.Combine(Root, "data")).FullName);
            Environment.SetEnvironmentVariable("TMPDIR", Directory.CreateDirectory(Path.Combine(Root, "tmp")).FullName);
            Directory.CreateDirectory(ContentManager.DocumentsPath);
            Directory.CreateDirectory(ContentManager.TempPath);
        }

        public void Dispose()
        {
            Directory.Delete(Root, true);
        }
    }
}
