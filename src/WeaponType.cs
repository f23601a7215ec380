/// <summary>
/// Picks the tag a bullet carries, which tells a circle which weapon hit it.
/// </summary>
public enum WeaponType
{
    RandomRay,
    DevideRay,
    Rotate,
    Seek,
    Laser,
    MultiLaser
}
