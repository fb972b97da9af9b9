// Stand-in for the BlazorInputFile package's file entry, written from this project's callers.
using System.IO;

namespace BlazorInputFile
{
    /// <summary>
    /// A picked file whose content is already copied into memory, so Data has a Length and starts
    /// at position 0.
    /// </summary>
    internal class FileListEntry : IFileListEntry
    {
        public string Name { get; set; }

        public long Size { get; set; }

        public Stream Data { get; set; }
    }
}
