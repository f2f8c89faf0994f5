/*
 * Stores a file path, title and reading position as one serializable record; app state keeps these
 * in its recent list and finds them by title.
 */
using System;

namespace JalreTor.EtextReader
{
    /// <summary>
    /// Domain object for a bookmark.
    /// </summary>
    [Serializable]
    public class Bookmark
    {
        public int Position;
        public string FilePath = "";
        public string Title = "";

        public Bookmark(string FilePath, string Title, int Position)
        {
            // The parameters share the field names, so this. is what makes these lines assign the
            // fields.
            this.FilePath = FilePath;
            this.Title = Title;
            this.Position = Position;
        }
    }
}
