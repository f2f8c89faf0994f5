using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace JalreTor.EtextReader
{
    /// <summary>
    /// A singleton class that makes working with app state easier.
    /// 
    /// It's not strictly a singleton, because private object serialization isn't yet supported.
    /// </summary>
    [Serializable]
    public class AppState
    {
        private static volatile AppState _instance = null;
        // NOTE: we'll need to create an accessor for this if we want to keep it private
        public Hashtable Bookmarks;

        // NOTE: make this private?  it makes more sense this way to not expose the backing store to callers
        public ArrayList RecentDocuments;

        /// <summary>
        /// Applies only to new state; a loaded file brings back its saved rate.
        /// </summary>
        public int ReadingRate = 5;

        public static AppState GetInstance() {
            if (_instance == null)
            {
                _instance = new AppState();
            }

            return _instance;
        }

        /// <summary>
        /// Deserialization does not run this constructor, so loaded collections come from the file.
        /// </summary>
        public AppState()
        {
            this.Bookmarks = new Hashtable();
            this.RecentDocuments = new ArrayList();
        }

        private string GetSaveFilePath()
        {
            string saveFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            // The file sits directly in the user's roaming application data folder.
            return saveFolder + "\\mwetext.sav";
        }

        /// <summary>
        /// Serializes the bookmarks and any other game interest data.
        /// </summary>
        public void Save()
        {
            try
            {
                string path = GetSaveFilePath();

                using (System.IO.Stream output =
                    System.IO.File.Open(path, System.IO.FileMode.Create))
                {
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter =
                        new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

                    // This writes the shared instance rather than this object, so changes made to a
                    // separately constructed AppState are never saved.
                    formatter.Serialize(output, _instance);
                }
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e);
                // if we fail, fail silently
            }
        }

        /// <summary>
        /// De-serializes the bookmarks and any other game interest data.
        /// </summary>
        public void Load()
        {
            try
            {
                string path = GetSaveFilePath();

                using (System.IO.Stream input =
                    System.IO.File.Open(path, System.IO.FileMode.Open))
                {
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter =
                        new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    formatter.Binder = new SaveFileBinder();

                    // This replaces the shared instance, not this object, so references taken from
                    // GetInstance before the call still see the old state.
                    _instance = (AppState)formatter.Deserialize(input);
                }
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e);
                // if we fail to de-serialize a file, fail silently
            }
        }

        /// <summary>
        /// Adds a document to the top of the most-recently-accessed list saved in app state.
        /// 
        /// NOTE: pointless to move it to the top of the list since we don't always keep it sorted
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="filepath"></param>
        public void AddRecent(string filename, string filepath)
        {
            // strip down the number of recent documents if it exceeds some threshold
            if (this.RecentDocuments.Count > 10)
            {
                // The check runs before adding, so the list tops out at 11: at 11 entries one is
                // dropped and one added.
                this.RecentDocuments.RemoveAt(0);
            }

            // NOTE: sigh, no way to sort this based on custom properties
            //   so, it's more efficient to iterate through one more time than
            //   have a custom method make iterations for us

            // Iterate through a lookup table to ensure the document is not re-added to the recent
            // documents list.
            foreach (Bookmark doc in RecentDocuments)
            {
                // Matches on title, ordinal and case-sensitive, so the same title under another
                // path replaces the earlier entry, and a null filename throws.
                if (filename.Equals(doc.Title))
                {
                    // Removing while enumerating is only possible because the loop breaks straight
                    // after, before the enumerator moves on.
                    RecentDocuments.Remove(doc);
                    break;
                }
            }

            // The newest entry always goes last, with position 0.
            RecentDocuments.Add(
                new Bookmark(filepath, filename, 0)
                );
        }

        public Bookmark GetRecentDocument(string filename)
        {
            foreach (Bookmark doc in this.RecentDocuments)
            {
                // Returns the first entry whose title matches exactly, or null when none does.
                if (filename.Equals(doc.Title))
                {
                    return doc;
                }
            }

            return null;
        }

        /// <summary>
        /// Restricts the types that may be read back from the save file.
        /// </summary>
        private sealed class SaveFileBinder : SerializationBinder
        {
            /// <summary>
            /// ArrayList and Hashtable keep their contents in object arrays, so Object[] has to be
            /// allowed for either to load.
            /// </summary>
            private static readonly string[] AllowedSystemTypes =
            {
                "System.Collections.Hashtable",
                "System.Collections.ArrayList",
                "System.String",
                "System.Int32",
                "System.Int64",
                "System.Boolean",
                "System.Single",
                "System.Double",
                "System.DateTime",
                "System.Object[]"
            };

            public override Type BindToType(string assemblyName, string typeName)
            {
                System.Reflection.Assembly ownAssembly = typeof(AppState).Assembly;
                // The assembly name comes with version and key details, and only the part before
                // the first comma is compared.
                string simpleName = assemblyName == null ? "" : assemblyName.Split(',')[0].Trim();

                // Types from this assembly are bound by full name only, so any serializable class
                // here can come back from the file.
                if (simpleName == ownAssembly.GetName().Name)
                {
                    Type ownType = ownAssembly.GetType(typeName, false);
                    if (ownType != null)
                    {
                        return ownType;
                    }
                }
                else if (simpleName == "mscorlib" && Array.IndexOf(AllowedSystemTypes, typeName) >= 0)
                {
                    return typeof(object).Assembly.GetType(typeName, false);
                }

                throw new SerializationException("Unexpected type in save file: " + typeName);
            }
        }
    }
}
