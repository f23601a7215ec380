/// <summary>
/// One entry per circle, in spawn order: the delay before it, its speed, its CIRCLE_HP index, where
/// and how it falls, and its size.
/// </summary>
public class LevelData
{
    public float[] times;
    public float[] speeds;
    public int[] types;
    public Dir[] dirs;
    public float[] sizes;
}

/// <summary>
/// The orbit and the spawn cell: x across the screen, y down from the top (negative is above it).
/// </summary>
public class Dir
{
    public Orbit o;
    public float x;
    public float y;
}
