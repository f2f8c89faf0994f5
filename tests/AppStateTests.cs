/*
 * Tests AppState's recent-documents list and its save and load through the shared instance. The
 * tests cover a missing save file, a refused type and an unreadable file. The save file sits in a
 * fresh temp folder for each run, so no earlier state leaks in.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using JalreTor.EtextReader;
using Xunit;

// AppState and SpeechUtil are shared instances.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JalreTor.Tests
{
    public class AppStateTests
    {
        // Mono takes the application data folder from XDG_CONFIG_HOME.
        private static readonly string AppData =
            Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "jalretor-" + Guid.NewGuid())).FullName;

        /// <summary>
        /// This is the name that AppState.Save is expected to write under the application data
        /// folder.
        /// </summary>
        private static readonly string SaveFile = Path.Combine(AppData, "mwetext.sav");

        static AppStateTests()
        {
            // This must run before any test touches AppState, so every save and load goes to the
            // temp folder.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", AppData);
        }

        [Fact]
        public void AddRecentKeepsNewestLastAndFindsByTitle()
        {
            AppState state = new AppState();
            state.AddRecent("Emma", "/books/emma.txt");
            state.AddRecent("Persuasion", "/books/persuasion.txt");

            // New titles are appended, so index 1 holds the second title added, with its position
            // starting at 0.
            Bookmark newest = (Bookmark)state.RecentDocuments[1];
            Assert.Equal("Persuasion", newest.Title);
            Assert.Equal(0, newest.Position);
            Assert.Equal("/books/emma.txt", state.GetRecentDocument("Emma").FilePath);
            Assert.Null(state.GetRecentDocument("Ulysses"));
        }

        [Fact]
        public void AddRecentReplacesTheEntryOfATitleAndTopsOutAtEleven()
        {
            AppState state = new AppState();
            state.AddRecent("Emma", "/old/emma.txt");
            state.AddRecent("Persuasion", "/books/persuasion.txt");
            // Re-adding a title replaces its entry and moves it to the end, so the count stays at
            // 2.
            state.AddRecent("Emma", "/books/emma.txt");
            Assert.Equal(2, state.RecentDocuments.Count);
            Assert.Equal("/books/emma.txt", ((Bookmark)state.RecentDocuments[1]).FilePath);

            for (int i = 0; i < 10; i++)
            {
                state.AddRecent("Book " + i, "/books/" + i);
            }
            // The list is Persuasion, then Emma, and then ten books are added, which makes 12
            // entries. The cap of 11 drops the oldest, Persuasion, and keeps Emma.
            Assert.Equal(11, state.RecentDocuments.Count);
            Assert.Null(state.GetRecentDocument("Persuasion"));
            Assert.NotNull(state.GetRecentDocument("Emma"));
        }

        [Fact]
        public void SaveThenLoadBringsBackBookmarksRecentDocumentsAndRate()
        {
            // Deleting the file first means that File.Exists can only pass if Save wrote it.
            File.Delete(SaveFile);
            AppState state = AppState.GetInstance();
            state.Bookmarks["Emma"] = new Bookmark("/books/emma.txt", "Emma", 42);
            state.AddRecent("Emma", "/books/emma.txt");
            state.ReadingRate = 8;
            state.Save();
            Assert.True(File.Exists(SaveFile));

            // The rate is changed in memory, so reading 8 back proves that Load restored it from
            // the file.
            state.ReadingRate = 1;
            AppState.GetInstance().Load();
            // The state is fetched again through GetInstance rather than reused from state,
            // because Load may swap the shared instance.
            AppState loaded = AppState.GetInstance();

            Assert.Equal(8, loaded.ReadingRate);
            Assert.Equal(42, ((Bookmark)loaded.Bookmarks["Emma"]).Position);
            Assert.Equal("/books/emma.txt", loaded.GetRecentDocument("Emma").FilePath);
        }

        [Fact]
        public void LoadOfAMissingFileOrOfATypeTheBinderRefusesLeavesTheState()
        {
            File.Delete(SaveFile);
            AppState state = AppState.GetInstance();
            state.Load();
            Assert.Same(state, AppState.GetInstance());

            using (Stream output = File.Create(SaveFile))
            {
                AppState withUri = new AppState();
                // A Uri inside Bookmarks puts a type in the file that the binder refuses, so Load
                // must keep the current instance.
                withUri.Bookmarks["Emma"] = new Uri("http://localhost/");
                new BinaryFormatter().Serialize(output, withUri);
            }
            state.Load();
            Assert.Same(state, AppState.GetInstance());
        }

        [Fact]
        public void SaveAfterALoadThatFailsWritesTheState()
        {
            // The text is not a serialized AppState, so this Load fails. The test checks that the
            // following Save still writes a file.
            File.WriteAllText(SaveFile, "garbage here");
            AppState.GetInstance().Load();
            AppState.GetInstance().AddRecent("Emma", "/books/emma.txt");
            AppState.GetInstance().Save();

            // Clearing the list in memory means that finding Emma afterwards proves it came back
            // from the file.
            AppState.GetInstance().RecentDocuments.Clear();
            AppState.GetInstance().Load();
            Assert.NotNull(AppState.GetInstance().GetRecentDocument("Emma"));
        }
    }
}
