using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace IxmeRio
{
   /// <summary>
   /// Represents a GUI Console Window.
   /// </summary>
   public class ConsoleWindow : Sprite
   {
      /// <summary>
      /// The Window Border
      /// </summary>
      const int iBorder = 8;
      /// <summary>
      /// The distance between lines
      /// </summary>
      const int iLineDistance = 14;

      /// <summary>
      /// A List containing all lines displayed in the window
      /// </summary>
      List<ColoredString> lLines = new List<ColoredString>();
      /// <summary>
      /// The Text used to display the lines
      /// </summary>
      Text tText;

      /// <summary>
      /// List of all Lines
      /// </summary>
      public List<ColoredString> Lines
      {
         get { return lLines; }
         set { lLines = value; }
      }

      /// <summary>
      /// The Text displaying the lines
      /// </summary>
      public Text Text
      {
         get { return tText; }
         set { tText = value; }
      }
      /// <summary>
      /// The width of the border of the window
      /// </summary>
      public int Border
      {
         // The base border of 8 is divided by the horizontal resolution scale, so the on-screen
         // border stays the same size as the resolution changes.
         get { return (int)(iBorder / ScreenAsset.ScaleRes.X); }
      }

      /// <summary>
      /// The distance between lines
      /// </summary>
      public int LineDistance
      {
         // The base distance of 14 is divided by the vertical resolution scale, so a scale of 2
         // gives 7.
         get { return (int)(iLineDistance / ScreenAsset.ScaleRes.Y); }
      }

      /// <summary>
      /// Instantiates a new Console Window Sprite
      /// </summary>
      /// <param name="backgroundTexture">The Background Texture of the window</param>
      public ConsoleWindow(Microsoft.Xna.Framework.Graphics.Texture2D backgroundTexture)
         : base(backgroundTexture, false)
      { }

      /// <summary>
      /// Instantiates a new Console Window Sprite
      /// </summary>
      /// <param name="backgroundTexture">The Background Texture of the window</param>
      /// <param name="position">The position of the window</param>
      public ConsoleWindow(Microsoft.Xna.Framework.Graphics.Texture2D backgroundTexture, Vector2 position, int Width, int Height)
         : base(backgroundTexture, false, position, Width, Height)
      { }

      /// <summary>
      /// Initializes the window and adds a console text
      /// </summary>
      public override void Initialize()
      {
         // The font is looked up by the name "console"; if it is missing, Data.GetFont falls back
         // to the "default" font.
         tText = new Text("", Vector2.Zero, Data.GetFont("console"));
         tText.Alignment = TextAlignment.Left;
         tText.Depth = 0.94f;
         // The window sits at depth 0.95 and its text at 0.94, so with BackToFront sorting the text
         // is always layered just in front of the background.
         this.Depth = 0.95f;
         tText.Initialize();
         base.Initialize();
      }
      /// <summary>
      /// Updates the text
      /// </summary>
      /// <param name="gameTime"></param>
      public override void Update(GameTime gameTime)
      {
         tText.Update(gameTime);
         base.Update(gameTime);
      }

      /// <summary>
      /// Draws all lines of the Console Window.
      /// </summary>
      /// <param name="gameTime"></param>
      public override void Draw(GameTime gameTime)
      {
         if (lLines.Count > 0)
         {
            // One Text object is reused for every line: each pass moves it, changes its string and
            // colour, and draws it before the next line.
            for (int i = 0; i < lLines.Count; i++)
            {
               // The first line starts two borders down and each further line steps down by
               // LineDistance; with Border 8 and LineDistance 14, line 2 sits at Y + 16 + 28.
               tText.Position = new Vector2(this.Position.X + Border, (this.Position.Y + Border * 2) + (i * LineDistance));
               // A null line value is drawn as an empty line, so it still takes up its slot.
               if (lLines[i].Value != null)
                  tText.DisplayText = lLines[i].Value;
               else
                  tText.DisplayText = "";
               tText.Color = lLines[i].Color;
               tText.Draw(gameTime);
            }
         }
         base.Draw(gameTime);
      }
      /// <summary>
      /// Gets the number of lines the console window can fit
      /// </summary>
      /// <returns></returns>
      public int FitCount()
      {
         // The result is the inner height divided by the line pitch, rounded down; a height of 100
         // with Border 8 and LineDistance 14 fits (100 - 16) / 14 = 6 lines.
         return (this.Height - 2 * Border) / LineDistance;
      }

      /// <summary>
      /// Recalculates the window size to enclose all lines
      /// </summary>
      public void Autosize()
      {
         // The border term is multiplied by the vertical scale here, while the Border property
         // itself divides by that scale.
         this.Height = (int)(lLines.Count * LineDistance + 2 * Border * ScreenAsset.ScaleRes.Y);
         // The window is never narrower than 10 characters, even when every line is shorter or the
         // list is empty.
         int iMaxChars = 10;
         foreach (ColoredString s in lLines)
         {
            if (s.Value != null && s.Value.Length > iMaxChars)
               iMaxChars = s.Value.Length;
         }
         // The width is estimated from the width of "M" times the longest line length, which
         // treats every character as being as wide as "M".
         this.Width = (int)(tText.SpriteFont.MeasureString("M").X * iMaxChars / ScreenAsset.ScaleRes.X + 2 * Border);
      }
   }
}
