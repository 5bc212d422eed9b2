// Stand-in for the console's storage device: MonoGame has no Microsoft.Xna.Framework.Storage and
// there is no console here. The one device is a folder under the user's local data folder, a
// container is a sub-folder named by its display name, and files are real files. Only the members
// the game calls are here.
using System;
using System.IO;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        private readonly string folder;

        private StorageDevice(string folder)
        {
            this.folder = folder;
        }

        /// <summary>
        /// Whether the device's folder is still there.
        /// </summary>
        public bool IsConnected
        {
            get { return Directory.Exists(folder); }
        }

        /// <summary>
        /// With a single device the console shows no selector: the device is picked at once and
        /// the callback runs.
        /// </summary>
        public static IAsyncResult BeginShowSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            // Create: without it a missing local data folder gives "" and the device would land in
            // the working folder.
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData,
                Environment.SpecialFolderOption.Create), "StorageDevice");
            Directory.CreateDirectory(folder);

            return ConsoleAsyncResult.Completed(new StorageDevice(folder), callback, state);
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return (StorageDevice)((ConsoleAsyncResult)result).Result;
        }

        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            if (!IsConnected)
            {
                throw new InvalidOperationException("The storage device is not connected.");
            }

            string containerFolder = Path.Combine(folder, displayName.Replace('\\', Path.DirectorySeparatorChar));
            Directory.CreateDirectory(containerFolder);

            return ConsoleAsyncResult.Completed(new StorageContainer(containerFolder), callback, state);
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return (StorageContainer)((ConsoleAsyncResult)result).Result;
        }
    }

    public sealed class StorageContainer : IDisposable
    {
        private readonly string folder;

        internal StorageContainer(string folder)
        {
            this.folder = folder;
        }

        public bool FileExists(string file)
        {
            return File.Exists(Path.Combine(folder, file));
        }

        public Stream CreateFile(string file)
        {
            return File.Create(Path.Combine(folder, file));
        }

        public Stream OpenFile(string file, FileMode fileMode)
        {
            return File.Open(Path.Combine(folder, file), fileMode);
        }

        public void Dispose()
        {
        }
    }
}
