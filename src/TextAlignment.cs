/*
 * Enumerates three horizontal text alignments: Left, Center and Right.
 */
namespace IxmeRio
{
    public enum TextAlignment
    {
        Left,
        Center,
        Right
    }
}
