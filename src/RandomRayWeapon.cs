/*
 * Fires maxRays pooled bullets per shot, each at a random world z angle within ±maxOpenAngle/2
 * that ignores the weapon's own rotation, then plays one shot sound.
 */
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class RandomRayWeapon : Weapon
{
    public override void SpawnBullet(Vector3 firePos)
    {
        for (var i = 0; i < maxRays; i++)
        {
            var bullet = TrashMan.spawn("Bullet", firePos,
                Quaternion.Euler(0f, 0f, Random.Range(-maxOpenAngle / 2f, maxOpenAngle / 2f)));

            bullet.GetComponent<Bullet>().Move(bulletSpeed, bulletSpriteID, weaponType, bulletColor);
        }

        SoundManager.Instance.PlaySfx("machine_gun_shot_1");
    }
}
