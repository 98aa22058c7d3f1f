/*
 * Enumerates whether an asset is updated, drawn, both, neither, or removed.
 */
namespace IxmeRio
{
    public enum AssetState
    {
        UpdateAndDraw,
        UpdateOnly,
        DrawOnly,
        DontDrawOrUpdate,
        RemoveMe
    }
}
