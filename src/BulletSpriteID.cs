/// <summary>
/// Identifiers for bullet sprites; the values run from 0 to 9 in the order they are declared.
/// </summary>
public enum BulletSpriteID
{
    Shot_0,
    Shot_1,
    Shot_2,
    Shot_3,
    Shot_4,
    Shot_5,
    Shot_6,
    Shot_8,
    Shot_01,
    Shot_02
}
