using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using System.IO;

namespace IxmeRio
{
   /// <summary>
   /// Dynamically loads graphics from the Content directory
   /// </summary>
   public static class Data
   {
      /// <summary>
      /// Textures dictionary
      /// </summary>
      public static Dictionary<string, Texture2D> Textures = new Dictionary<string, Texture2D>();
      /// <summary>
      /// Fonts dictionary
      /// </summary>
      public static Dictionary<string, SpriteFont> Fonts = new Dictionary<string, SpriteFont>();
      /// <summary>
      /// Models dictionary
      /// </summary>
      public static Dictionary<string, Model> Models = new Dictionary<string, Model>();
      /// <summary>
      /// Effects dictionary
      /// </summary>
      public static Dictionary<string, Effect> Effects = new Dictionary<string, Effect>();

      /// <summary>
      /// The default effect, used to display objects.
      /// </summary>
      public static Effect DefaultEffect;

      /// <summary>
      /// Gets a texture object from the game content
      /// </summary>
      /// <param name="Name">The texture name</param>
      /// <returns>The texture sent back, default if no texture with Name was found</returns>
      public static Texture2D GetTexture(string Name)
      {
         // A missing key throws, and the catch turns that into the fallback texture.
         try
         {
            return Textures[Name];
         }
         catch
         {
            // Textures["default"] is only tried when at least one texture is loaded; if that key
            // is absent too, this lookup throws out of the method.
            if (Textures.Count > 0)
               return Textures["default"]; // Fail safe, try to send default texture back.
         }
         // Reached only when no textures are loaded at all.
         return null;
      }

      /// <summary>
      /// Gets a font object from the game content
      /// </summary>
      /// <param name="Name">The SpriteFont name</param>
      /// <returns>The SpriteFont sent back. Default SpriteFont if none was found.</returns>
      public static SpriteFont GetFont(string Name)
      {
         try
         {
            return Fonts[Name];
         }
         catch
         {
            // Falls back to the "default" font; this throws if that font is not loaded either.
            return Fonts["default"];
         }
      }

      /// <summary>
      /// Gets a model from the game content
      /// </summary>
      /// <param name="Name">The model name</param>
      /// <returns>The model sent back. Will return an error model if no model could be found.</returns>
      public static Model GetModel(string Name)
      {
         try
         {
            return Models[Name];
         }
         catch
         {
            // Falls back to the "error" model; this throws if that model is not loaded either.
            return Models["error"];
         }
      }


      /// <summary>
      /// Gets an Effect object from the game content
      /// </summary>
      /// <param name="Name">The Effect name</param>
      /// <returns>The Effect sent back</returns>
      public static Effect GetEffect(string Name)
      {
         // There is no fallback here: an unknown name throws KeyNotFoundException.
         return Effects[Name];
      }

      /// <summary>
      /// Loads all graphics from the "Content" folder and stores them in this Data Class.
      /// </summary>
      /// <param name="content">The content manager of the game</param>
      public static void LoadAllGraphics(ContentManager content)
      {
         // Load Standards

         string[] files = Directory.GetFiles(content.RootDirectory, "*.xnb");
         // The root folder is loaded before Fonts and Textures, so whatever it holds is already
         // present when the later folders load.
         LoadFilesFromArray(files, content);


         // Load Fonts
         files = Directory.GetFiles(Path.Combine(content.RootDirectory, "Fonts"), "*.xnb");
         // Only these three folders are scanned; other subfolders are not searched.
         LoadFilesFromArray(files, content);

         // Load Textures
         files = Directory.GetFiles(Path.Combine(content.RootDirectory, "Textures"), "*.xnb");
         LoadFilesFromArray(files, content);
      }

      /// <summary>
      /// Loads an array containing file names ending in .xnb
      /// </summary>
      /// <param name="files">The file array to be loading all graphics from</param>
      /// <param name="content">The content manager of the game</param>
      private static void LoadFilesFromArray(string[] files, ContentManager content)
      {
         foreach (string path in files)
         {
            // The path passed to Load starts after the first "Content\" in the full path, with
            // '/' read as '\'; "C:\Game\Content\Textures\hero.xnb" becomes "Textures\hero.xnb".
            string content_path = path.Replace('/', '\\');
            content_path = content_path.Substring(content_path.IndexOf("Content\\") + "Content\\".Length);
            // ContentManager expects asset names without an extension, so ".xnb" is removed.
            content_path = content_path.Remove(content_path.LastIndexOf(".xnb"), ".xnb".Length);
            // Load runs outside the try, so a failed load is not caught here.
            object obj = content.Load<object>(content_path);
            try
            {
               // Assets are keyed by file name alone, so a duplicate name makes Add throw, and
               // that error is logged in the console.
               if (obj is Texture2D)
                  Textures.Add(content_path.Substring(content_path.LastIndexOf('\\') + 1), (Texture2D)obj);
               else if (obj is SpriteFont)
                  Fonts.Add(content_path.Substring(content_path.LastIndexOf('\\') + 1), (SpriteFont)obj);
               else if (obj is Model)
                  Models.Add(content_path.Substring(content_path.LastIndexOf('\\') + 1), Tools.SetEffectOnModel((Model)obj, DefaultEffect));
               else if (obj is Effect)
                  Effects.Add(content_path.Substring(content_path.LastIndexOf('\\') + 1), (Effect)obj);
            }
            catch (Exception ex)
            {
               // The log goes to the active UI's console, so the UI must exist before graphics are
               // loaded.
               UI.ActiveUI.Console.AddLine("Error loading .xnb file. Unknown object type: " + ex.ToString());
            }

         }
      }
   }
}
