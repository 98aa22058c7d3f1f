// Stand-in for Microsoft.Xna.Framework.Storage, the Xbox storage device, which no package serves.
// A container is a real folder under the user's documents, SavedGames/<name>, created when opened.
using System;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        public bool IsConnected { get { return true; } }

        public StorageContainer OpenContainer(string titleName)
        {
            return new StorageContainer(System.IO.Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.Personal), "SavedGames", titleName));
        }
    }

    public class StorageContainer : IDisposable
    {
        public string Path { get; private set; }

        internal StorageContainer(string path)
        {
            Path = path;
            System.IO.Directory.CreateDirectory(path);
        }

        public void Dispose() { }
    }
}
