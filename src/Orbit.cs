/// <summary>
/// How a circle falls: straight down, zigzag starting left or right, or along the screen diagonal.
/// </summary>
public enum Orbit
{
    D,
    ZL,
    ZR,
    L,
    R
}
