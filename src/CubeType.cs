namespace SydaTia.Game
{
    /// <summary>
    /// Shapes of the cube-mode pieces; CubeItemDataFactory lays each out.
    /// </summary>
    public enum CubeType
    {
        _1x1,
        _1x2,
        _1x3,
        _1x4,
        _1x5,
        _2x2,
        _3x3,
        _2_2_corner,
        _2_3_corner,
        _3_3_corner,
        _Z,
        _T,
    }
}
