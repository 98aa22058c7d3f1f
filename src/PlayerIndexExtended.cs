/*
 * Enumerates four individual player slots, then All and None, which name no single slot.
 */
namespace IxmeRio
{
    public enum PlayerIndexExtended
    {
        One,
        Two,
        Three,
        Four,
        All,
        None
    }
}
