using System;
using System.IO;
using System.Threading;
using JalreTor.Common;
using JalreTor.EtextReader;

namespace JalreTor.Examples
{
    /// <summary>
    /// Reads the next line of a text file aloud on each run, keeping its place in a bookmark.
    /// </summary>
    public class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.WriteLine("Usage: Reader.exe TEXTFILE");
                return 1;
            }

            AppState.GetInstance().Load();
            AppState state = AppState.GetInstance();

            string path = Path.GetFullPath(args[0]);
            string title = Path.GetFileName(path);
            state.AddRecent(title, path);

            // The bookmark holds the number of the next line to read; none means the start.
            Bookmark bookmark = (Bookmark)state.Bookmarks[title];
            int line = bookmark == null ? 0 : bookmark.Position;
            string[] lines = File.ReadAllLines(path);
            if (line < lines.Length)
            {
                SpeechUtil speech = SpeechUtil.GetInstance();
                speech.SetVoiceRate(state.ReadingRate);
                speech.Say(lines[line]);
                while (!speech.IsDone())
                {
                    Thread.Sleep(50);
                }
                state.Bookmarks[title] = new Bookmark(path, title, line + 1);
            }
            else
            {
                Console.WriteLine(title + " is at its end.");
            }
            state.Save();

            foreach (Bookmark doc in state.RecentDocuments)
            {
                Console.WriteLine(doc.Title + " " + doc.FilePath);
            }
            return 0;
        }
    }
}
