/// <summary>
/// None is the player's default. Weapon is the level-up pickup; the rest are the 27 special bonuses.
/// </summary>
public enum BonusType
{
    None,
    Weapon,
    SuperFastBullet30,
    SuperFastBullet180,
    SuperFastBullet360,
    SeekBullet,
    Saw,
    Shield,
    Lightning,
    MagicCircle,
    Rocket,
    Bloom,
    X2Power,
    X5Power,
    X10Power,
    LaserBulletX2,
    LaserBulletX5,
    LaserBulletX10,
    RotateBulletX2,
    RotateBulletX3,
    RotateBulletX5,
    SuperWeapon,
    Slowdown30Percentage,
    Slowdown60Percentage,
    X2Point,
    X3Point,
    X5Point,
    IceWeapon,
    NuclearBomb
}
