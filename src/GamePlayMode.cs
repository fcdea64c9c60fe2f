/*
 * Which mode GameWorldMgr sends home and play calls to.
 */
namespace SydaTia.Game
{
    public enum GamePlayMode
    {
        ClassicMode,
        CubeMode,
    }
}
