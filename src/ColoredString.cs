/*
 * Pairs a string with a draw colour, white unless one is given, and an integer tag that both
 * constructors set to zero.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace IxmeRio
{
    public class ColoredString
    {
        public string Value = "";
        public Color Color = Color.White;
        public int IntTag;

        public ColoredString(string value)
        {
            Value = value;
            Color = Color.White;
            IntTag = 0;
        }

        public ColoredString(string value, Color color)
        {
            Value = value;
            Color = color;
            IntTag = 0;
        }
    }
}
