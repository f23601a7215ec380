/// <summary>
/// NormalBullet comes first because Bonus never sets its bulletType.
/// </summary>
public enum BulletType
{
    NormalBullet
}
