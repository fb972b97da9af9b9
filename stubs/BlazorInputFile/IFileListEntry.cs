// Stand-in for the BlazorInputFile package's IFileListEntry, written from this project's callers.
using System.IO;

namespace BlazorInputFile
{
    /// <summary>
    /// One file picked in an InputFile: its name, its size in bytes and its whole content.
    /// </summary>
    public interface IFileListEntry
    {
        string Name { get; }

        long Size { get; }

        Stream Data { get; }
    }
}
