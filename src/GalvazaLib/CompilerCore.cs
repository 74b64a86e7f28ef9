/*
 * Maps a file extension to a source language; only ".c" (exact case) is known, and every other
 * extension throws NotSupportedException.
 */
namespace BraraLor
{
    public record SourceLanguage(string Id);

    public static class CompilerCore
    {
        public static SourceLanguage GetLanguage(string extension)
        {
            return extension == ".c" ? new("c") : throw new NotSupportedException($"No source language is known for the extension '{extension}'.");
        }
    }
}
