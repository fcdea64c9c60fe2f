/*
 * Two Redpack kinds, numbered 0 and 1 in declaration order.
 */
namespace SydaTia.Game
{
    public enum RedpackType
    {
        levelRedPack,
        powerRedPack,
    }
}
