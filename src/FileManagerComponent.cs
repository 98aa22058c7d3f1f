using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;

namespace IxmeRio
{
   /// <summary>
   /// Represents a Game Component that handles the initilization the FileManager
   /// </summary>
   public class FileManagerComponent : GameComponent
   {
      string defaultFile;
      string saveFolder;

      /// <summary>
      /// Creates a FileManagerComponent
      /// </summary>
      /// <param name="game">The Game to initialize</param>
      /// <param name="SaveFolder">The Foldername of where to save data on the device specified to save to</param>
      /// <param name="defaultFileName">The default filename under which to save data</param>
      public FileManagerComponent(Game game, string SaveFolder, string defaultFileName) : base(game)
      {
         defaultFile = defaultFileName;
         saveFolder = SaveFolder;
      }

      public override void Initialize()
      {
         // Setting up the FileManager here starts the load of every file in the save folder.
         FileManager.Initialize(saveFolder, defaultFile);
         base.Initialize();
      }

      /// <summary>
      /// Updates the FileManager
      /// </summary>
      /// <param name="gameTime"></param>
      public override void Update(GameTime gameTime)
      {
         // Each update moves the FileManager's pending storage selection, reads and writes
         // forward.
         FileManager.Update(gameTime);
         base.Update(gameTime);
      }
   }
}
