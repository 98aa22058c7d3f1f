using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace IxmeRio
{
   /// <summary>
   /// Categorizes and simplifies editing of Game Settings and Debuggering cvars.
   /// </summary>
   public static class Settings
   {
      /// <summary>
      /// The Developer mode cvar
      /// </summary>
      public static CVar<bool> Sys_DeveloperMode = new CVar<bool>(false, "Sys_DeveloperMode");
      /// <summary>
      /// Is the game running on an Xbox 360 Controller?
      /// </summary>
      public static CVar<bool> Sys_XBox = new CVar<bool>(true, "Sys_XBox");

      /// <summary>
      /// Vibrate?
      /// </summary>
      public static CVar<bool> Opt_Input_Vibrate = new CVar<bool>(false, "Opt_Input_Vibrate");
      /// <summary>
      /// Shake the camera?
      /// </summary>
      public static CVar<bool> Opt_Camera_Shake = new CVar<bool>(true, "Opt_Camera_Shake");
      /// <summary>
      /// Calculate per pixel lighting on objects?
      /// </summary>
      public static CVar<bool> Opt_Vid_PerPixelLighting = new CVar<bool>(true, "Opt_Vid_PerPixelLighting");
      /// <summary>
      /// The Fillmode of the graphics card
      /// </summary>
      public static CVar<FillMode> Opt_Vid_Fillmode = new CVar<FillMode>(FillMode.Solid, "Opt_Vid_Fillmode");
      /// <summary>
      /// The current resolution
      /// </summary>
      public static CVar<Vector2> Opt_Vid_Resolution = new CVar<Vector2>(new Vector2(1280, 720), "Opt_Vid_Resolution");
      /// <summary>
      /// Enforces Full HD, upscaling 1280x720 to 1920x1080 by 1.5 in each axis.
      /// </summary>
      public static CVar<Vector2> Opt_Vid_ResolutionStandard = new CVar<Vector2>(new Vector2(1920, 1080), "Opt_Vid_ResolutionStandard");
      /// <summary>
      /// Shows all incoming data in the debug console
      /// </summary>
      public static CVar<bool> Opt_Net_ShowAllIncomingData = new CVar<bool>(false, "Opt_Net_ShowAllIncomingData");
      /// <summary>
      /// Displays all incoming Object requests in the console
      /// </summary>
      public static CVar<bool> Opt_Net_ShowObjectRequests = new CVar<bool>(true, "Opt_Net_ShowObjectRequests");
      /// <summary>
      /// Displays all incoming Object Data transfers in the debug console
      /// </summary>
      public static CVar<bool> Opt_Net_ShowObjectDataTransfers = new CVar<bool>(false, "Opt_Net_ShowObjectDataTransfers");
      /// <summary>
      /// Displays a message whenever creating a new AGO
      /// </summary>
      public static CVar<bool> Opt_Net_ObjectCreation = new CVar<bool>(true, "Opt_Net_ObjectCreation");
      /// <summary>
      /// Should heightmaps be drawn in Developer Mode?
      /// </summary>
      public static CVar<bool> Col_Heightmap_DrawDebugLines = new CVar<bool>(false, "Col_Heightmap_DrawDebugLines");
      /// <summary>
      /// The density of debug lines drawn per polygon in survey mode.
      /// </summary>
      public static CVar<int> Col_Heightmap_DebugLinesDensity = new CVar<int>(15, "Col_Heightmap_DebugLinesDensity");
      /// <summary>
      /// Counts all dynamic sprites in the debug panel
      /// </summary>
      public static CVar<int> Sprite_World_DynamicCount = new CVar<int>(0, "Sprite_World_DynamicCount");

      /// <summary>
      /// Enable sound?
      /// </summary>
      public static CVar<bool> Opt_Snd_Enable = new CVar<bool>(true, "Opt_Snd_Enable");
      /// <summary>
      /// Enable music?
      /// </summary>
      public static CVar<bool> Opt_Snd_EnableMusic = new CVar<bool>(false, "Opt_Snd_EnableMusic");

      /// <summary>
      /// Applies the startup values of the settings.
      /// </summary>
      public static void Initialize()
      {
         // Sorts the alphabetical order of the cvars in the debug console
         if (Sys_DeveloperMode.Value)
         {
            // Sorting is in place on the shared list of all cvars, so it changes the order for
            // every reader of that list.
            CVarBase.AllCVars.Sort(delegate(CVarBase p1, CVarBase p2)
            {
               // CompareTo uses the current culture's string comparison, not an ordinal one.
               return p1.Name.CompareTo(p2.Name);
            });
         }

         // The values set here replace the field defaults at startup: vibration and music are
         // turned on, and developer mode is turned off.
         Opt_Input_Vibrate.Value = true;
         Sys_DeveloperMode.Value = false;
         // Trial mode simulation on the Guide is always switched off at startup.
         Guide.SimulateTrialMode = false;

         Opt_Snd_EnableMusic.Value = true;
         Sys_XBox.Value = true;
      }
   }
}
