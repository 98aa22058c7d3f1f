using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;

namespace IxmeRio
{
   /// <summary>
   /// Represents a filemanager class that handles reading and writing to XBox 360 Hard Drives
   /// </summary>
   public static class FileManager
   {

      #region Class Fields

      /// <summary>
      /// The main application folder in which to store data on the hard drive
      /// </summary>
      public static string FolderName = "TestGame";
      /// <summary>
      /// The default file name in which to store data on the hard drive
      /// </summary>
      public static string DefaultSavefile = "Save.sav";
      /// <summary>
      /// Should files be saved immediately as soon as a new Key is added or an old one is changed?
      /// </summary>
      public static bool AutoSave = true;
      /// <summary>
      /// Should the class bother to read ANY data from the XBox Hard Drive?
      /// </summary>
      public static bool Enabled = true;
      /// <summary>
      /// If this becomes true the class will perform a read OR write operation on the XBox Hard Drive
      /// At that time no other operation can be performed
      /// </summary>
      private static bool bDiskAction = false;

      /// <summary>
      /// Name collection: SaveData.Filename.ToLower() (Value - the Save file object)
      /// Inner Dictionary: SaveData.DictionaryKey() (Value - the specific save data object)
      /// </summary>
      /// <example>
      /// On a ENTER NAME screen, the following might be called:
      /// FileManager.SetKey(screen, category, key, "PlayerOne", false);
      /// FileManager.GetKey(screen, category, key);
      /// 
      /// data = contains "NameEntryScreen" : and dictionary
      /// that contains one key, "text" : with value "PlayerOne"
      /// </example>
      private static Dictionary<string, Dictionary<string, SaveData>> data = new Dictionary<string, Dictionary<string, SaveData>>();

      /// <summary>
      /// Pending files: names in lower case to save, full paths as listed to load; the read and
      /// write passes drain these lists in reverse order.
      /// </summary>
      private static List<string> AttemptLoad = new List<string>();
      private static List<string> AttemptSave = new List<string>();
      private static bool ScheduleLoadAllFiles = false;
      /// <summary>
      /// Has the class been able to read data from any XBox Hard Drive?
      /// </summary>
      public static bool DataHasBeenRead = false;
      #endregion
      #region Properties

      /// <summary>
      /// All save files and their save data
      /// </summary>
      private static Dictionary<string, Dictionary<string, SaveData>> Data { get { return data; } }

      /// <summary>
      /// Is the FileManager class performing a reading or writing operation on the hard drive?
      /// </summary>
      public static bool IsPerformingDiskAction { get { return bDiskAction; } }

      #endregion
      #region Methods

      public static void Initialize(string folderName, string defaultFilename)
      {
         DefaultSavefile = defaultFilename;
         FolderName = folderName;
         // Calls LoadAllFiles, which only schedules files and opens the device selector; the
         // actual reads happen in Update.
         LoadAllFiles();
      }

      /// <summary>
      /// Set the value of a Key in a game save file (using the default file)
      /// </summary>
      /// <param name="Category">The category the key belongs to</param>
      /// <param name="Key">The key name</param>
      /// <param name="Value">The Key's new value</param>
      public static void SetKey(string Category, string Key, string Value)
      {
         // The overloads without a file name write to the default file and never save
         // automatically.
         SetKey(DefaultSavefile, Category, Key, Value, false);
      }

      /// <summary>
      /// Set the value of a Key in a game save file
      /// </summary>
      /// <param name="Filename">The name of the save file</param>
      /// <param name="Category">The category the key belongs to</param>
      /// <param name="Key">The key name</param>
      /// <param name="Value">The key's new value</param>
      /// <param name="PerformAutoSave">Should the FileManager attempt to save after this task, or wait until until another time?</param>
      public static void SetKey(string Filename, string Category, string Key, string Value, bool PerformAutoSave)
      {
         AddToData(new SaveData(Filename, Category, Key, Value));
         // A save happens only when both the global AutoSave and the per-call flag are true, and
         // even then it is only queued.
         if (AutoSave)
         {
            if (PerformAutoSave)
               SaveFileToDisk(Filename);
         }
      }
      /// <summary>
      /// Set the value of a Key in a game save file
      /// </summary>
      /// <param name="Filename">The name of the save file</param>
      /// <param name="Category">The category the key belongs to</param>
      /// <param name="Key">The key name</param>
      /// <param name="Value">The key's new value (Float)</param>
      /// <param name="PerformAutoSave">Should the FileManager attempt to save after this task, or wait until until another time?</param>
      public static void SetKey(string Filename, string Category, string Key, float Value, bool PerformAutoSave)
      {
         AddToData(new SaveData(Filename, Category, Key, Value));
         if (AutoSave)
         {
            if (PerformAutoSave)
               SaveFileToDisk(Filename);
         }
      }

      /// <summary>
      /// Gets the value of a key from the default file
      /// </summary>
      /// <param name="Category">The category the key belongs to</param>
      /// <param name="Key">The key name</param>
      /// <returns>The key's value, or nothing</returns>
      public static string GetKey(string Category, string Key)
      {
         return GetKey(DefaultSavefile, Category, Key);
      }

      /// <summary>
      /// Gets the value of a key from a specified file
      /// </summary>
      /// <param name="Filename">Which file the key belongs to</param>
      /// <param name="Category">The category the key belongs to</param>
      /// <param name="Key">The key name</param>
      /// <returns>The key's value, or nothing</returns>
      public static string GetKey(string Filename, string Category, string Key)
      {
         // Reading before any data has loaded starts a load, but this call still returns whatever
         // is already in memory.
         if (!DataHasBeenRead)
            LoadAllFiles();

         Dictionary<string, SaveData> save;
         data.TryGetValue(Filename.ToLower(), out save);
         if (save == null)
         {
            save = new Dictionary<string, SaveData>();
            // A lookup of an unknown file registers an empty entry for it.
            data.Add(Filename.ToLower(), save);
         }
         else
         {
            SaveData entry;
            save.TryGetValue(SaveData.DictionaryKeyFormat(Category, Key), out entry);
            if (entry != null)
               return entry.DataValue;
         }
         // A missing key returns an empty string, never null.
         return "";
      }

      /// <summary>
      /// Gets a collection of save data associated with the default save file.
      /// </summary>
      /// <returns>Returns an empty collection if the game has never saved any data in this file.</returns>
      public static Dictionary<string, SaveData> GetFile()
      {
         return GetFile(DefaultSavefile);
      }

      /// <summary>
      /// Gets a collection of save data associated with the specified save file.
      /// </summary>
      /// <returns>Returns an empty collection if the game has never saved any data in this file.</returns>
      public static Dictionary<string, SaveData> GetFile(string Filename)
      {
         if (!DataHasBeenRead)
            LoadAllFiles();

         Dictionary<string, SaveData> save;
         data.TryGetValue(Filename.ToLower(), out save);
         if (save == null)
         {
            save = new Dictionary<string, SaveData>();
            data.Add(Filename.ToLower(), save);
         }
         return save;
      }

      /// <summary>
      /// Saves all files to the xbox Hard Drive
      /// </summary>
      public static void SaveAllFiles()
      {
         // Only files holding at least one key are queued; anything queued earlier is discarded.
         AttemptSave.Clear();

         // Schedules all registred files that hold data for saving.
         foreach (KeyValuePair<string, Dictionary<string, SaveData>> kvp in data)
         {
            if (kvp.Value.Count > 0)
               AttemptSave.Add(kvp.Key);
         }
      }

      /// <summary>
      /// Loads all files from the xbox hard drive
      /// </summary>
      public static void LoadAllFiles()
      {
         // The flag stays set until a load completes, so Update keeps calling this method until
         // then.
         ScheduleLoadAllFiles = true;
         // Returns early while no storage device is ready yet.
         if (!InitalizeStorage())
            return;


         try
         {
            using (StorageContainer container = storage.OpenContainer(FolderName))
            {
               // Get an array of all files in this folder
               string[] files = Directory.GetFiles(container.Path);

               // Loop through each file load from file
               foreach (string file in files)
               {
                  // Files are only queued here; DiskRead reads them later.
                  LoadFileToDisk(file);
               }
               // An empty folder counts as fully read, because DiskRead will never run to set the
               // flag.
               if (files.Length == 0)
               {
                  DataHasBeenRead = true;
                  ScheduleLoadAllFiles = false;

               }
            }
         }
         catch
         {
         }
      }

      /// <summary>
      /// Schedules a file to be written to the XBox Hard Drive
      /// </summary>
      /// <param name="filename">The name of the file</param>
      public static void SaveFileToDisk(string filename)
      {
         // check to see if it's already scheduled for saving
         for (int i = 0; i < AttemptSave.Count; i++)
         {
            // Names are compared in lower case, so the same file is never queued twice.
            if (AttemptSave[i] == filename.ToLower())
            {
               return;  // file is already scheduled for saving
            }
         }
         // Schedule operation
         AttemptSave.Add(filename.ToLower());
      }

      /// <summary>
      /// Schedules a file to be read from the XBox Hard Drive
      /// </summary>
      /// <param name="filename">The name of the file</param>
      public static void LoadFileToDisk(string filename)
      {
         // check to see if it's already scheduled for loading
         for (int i = 0; i < AttemptLoad.Count; i++)
         {
            // Paths are compared without case, but the full path from the directory listing is
            // stored as it is, and DiskRead opens it by that path.
            if (AttemptLoad[i].ToLower() == filename.ToLower())
               return;  // file is already being loaded from disk
         }
         // Schedule operation
         AttemptLoad.Add(filename);
      }

      public static void Update(GameTime gameTime)
      {
         if (Enabled)
         {
            // A load is retried on every update until data has been read.
            if (ScheduleLoadAllFiles || !DataHasBeenRead)
               LoadAllFiles();
            if (AttemptLoad.Count > 0)
               DiskRead();
            if (AttemptSave.Count > 0)
               DiskWrite();
         }
      }
      #endregion
      #region Functions

      /// <summary>
      /// The pending result of the device selector; null means no selection is in progress.
      /// </summary>
      private static IAsyncResult deviceSync;
      private static StorageDevice storage;

      /// <summary>
      /// Attempts to initialize and validate the xbox storage device.
      /// </summary>
      /// <returns>Whether a storage device is ready. File manager disabled = false.</returns>
      private static bool InitalizeStorage()
      {
         if (Enabled)
         {
            try
            {
               // If the device is disconnected it is dropped, and the data is marked as unread so
               // it gets loaded again.
               if (storage != null && !storage.IsConnected)
               {
                  storage = null;
                  DataHasBeenRead = false;
               }
               // If no storage device initialize their selection.
               if (storage == null)
               {
                  // Check to see if a device has been selected.
                  if (deviceSync == null)
                  {
                     // The selector can only be shown while the Guide is hidden; otherwise this is
                     // tried again on the next call.
                     if (!Guide.IsVisible)
                     {
                        try
                        {
                           deviceSync = Guide.BeginShowStorageDeviceSelector(null, null);
                        }
                        catch { }
                     }
                  }
                  // If a device has been selected.
                  else if (deviceSync.IsCompleted)
                  {
                     try
                     {
                        storage = Guide.EndShowStorageDeviceSelector(deviceSync);
                     }
                     catch { }
                     // The handle is cleared so that a later call can open the selector again.
                     deviceSync = null;
                     // If the user cancelled the selection.
                     if (storage == null)
                     {
                        // If the selection is cancelled, the whole FileManager is disabled, and it
                        // stays off until Enabled is set again.
                        Enabled = false;
                     }
                  }
               }
               else
                  return true;
            }
            catch
            {
               return false;
            }
         }
         return false;
      }

      /// <summary>
      /// Attempts to write scheduled files to the xbox storage device
      /// </summary>
      /// <returns>Whether the operation succeeded or not</returns>
      private static bool DiskWrite()
      {
         // Nothing is written until data has been read, so a save cannot overwrite the disk before
         // its contents are loaded.
         if (Enabled && DataHasBeenRead)
         {
            if (InitalizeStorage())
            {
               bDiskAction = true;
               try
               {
                  using (StorageContainer container = storage.OpenContainer(FolderName))
                  {
                     // Loop through each file we are a attempting to save
                     for (int x = AttemptSave.Count - 1; x >= 0; x--)
                     {
                        // The file name is the lower-case key, so the file on disk uses that name
                        // too.
                        string path = Path.Combine(container.Path, AttemptSave[x]);
                        using (StreamWriter writer = new StreamWriter(path))
                        {
                           // An empty line is written after all entries; the reader stops at the
                           // first empty line.
                           foreach (KeyValuePair<string, SaveData> save in Data[AttemptSave[x]])
                           {
                              // Encode the information
                              string text = save.Value.Encode();
                              // Don't write data that could not be encoded.
                              if (text != null && text != "")
                                 writer.WriteLine(text);
                           }
                           // Add ending
                           writer.WriteLine();
                        }

                        // Operation has finished.
                        AttemptSave.RemoveAt(x);
                     }
                  }
               }
               catch
               {
                  // On any error the device is dropped and the remaining files stay queued; files
                  // already written have been removed from the queue.
                  storage = null;
                  bDiskAction = false;
                  return false;
               }
               bDiskAction = false;
               return true;
            }
         }
         bDiskAction = false;
         return false;
      }


      /// <summary>
      /// Attempts to read scheduled files from the xbox storage device
      /// </summary>
      /// <returns>Whether the operation succeeded or not</returns>
      private static bool DiskRead()
      {
         if (Enabled)
         {
            if (InitalizeStorage())
            {
               bDiskAction = true;
               try
               {
                  for (int x = AttemptLoad.Count - 1; x >= 0; x--)
                  {
                     using (StorageContainer container = storage.OpenContainer(FolderName))
                     {
                        string sPath = AttemptLoad[x];
                        // The path is checked with File.Exists; a missing file is still removed
                        // from the queue.
                        if (File.Exists(sPath))
                        {
                           using (StreamReader reader = new StreamReader(sPath))
                           {
                              while (!reader.EndOfStream)
                              {
                                 string sText = reader.ReadLine();
                                 // Reading stops at the first empty line, which is the end marker
                                 // the writer adds.
                                 if (sText == "")
                                    break;

                                 // Decode the information
                                 SaveData save = SaveData.Decode(sText, Path.GetFileName(sPath).ToLower());
                                 if (save != null)
                                 {
                                    AddToData(save);
                                 }
                              }
                           }
                        }
                     }

                     // Operation has finished.
                     AttemptLoad.RemoveAt(x);
                  }
               }
               catch
               {
                  // On error the device is dropped and the data is marked unread, so Update tries
                  // the load again.
                  storage = null;
                  DataHasBeenRead = false;
                  bDiskAction = false;
                  return false;
               }
               // Data only counts as read once every queued file has been processed.
               ScheduleLoadAllFiles = false;
               DataHasBeenRead = true;
               bDiskAction = false;
               return true;
            }
         }
         bDiskAction = false;
         return false;
      }


      /// <summary>
      /// Adds or overrides the value of an existing data key in this collection
      /// </summary>
      /// <param name="save">SaveData file to add to the collection</param>
      private static void AddToData(SaveData save)
      {
         Dictionary<string, SaveData> file;
         data.TryGetValue(save.Filename.ToLower(), out file);
         if (file == null)
         {
            file = new Dictionary<string, SaveData>();
            data.Add(save.Filename.ToLower(), file);
         }
         SaveData existing;
         file.TryGetValue(save.DictionaryKey(), out existing);
         if (existing == null)
         {
            file.Add(save.DictionaryKey(), save);
         }
         else
         {
            // For an existing key only the value is replaced; the stored object stays the same.
            existing.DataValue = save.DataValue;
         }
      }
      #endregion
   }
}
