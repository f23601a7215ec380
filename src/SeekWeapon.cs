/*
 * Sends one seek bullet at each active circle that is not already seeked, marking it so later
 * volleys skip it; bullet speed is the circle's speed clamped to 6–10. The sound plays even when
 * no bullet spawns.
 */
using UnityEngine;

public class SeekWeapon : Weapon
{
    public override void SpawnBullet(Vector3 firePos)
    {
        var circles = Player.Instance.FindActiveCircles(0f);

        for (int i = 0; i < circles.Length; i++)
        {
            if (!circles[i].Seeked)
            {
                circles[i].SetSeekState(true);
                var bullet = TrashMan.spawn("SeekBullet", firePos,
                    Quaternion.Euler(0f, 0f, 0f));

                bullet.GetComponent<SeekBullet>().Seek(circles[i].RefTrans, Mathf.Clamp(circles[i].speed, WeaponManager.minBulletSpeed, WeaponManager.maxBulletSpeed), false);
            }
        }

        SoundManager.Instance.PlaySfx(Const.SFX_WEAPON_SEEK);
    }
}
