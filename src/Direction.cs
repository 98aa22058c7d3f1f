/*
 * Names four cardinal and four diagonal directions plus All and None.
 */
namespace IxmeRio
{
    public enum Direction
    {
        West,
        East,
        North,
        South,
        All,
        None,
        NorthWest,
        NorthEast,
        SouthWest,
        SouthEast
    }
}
