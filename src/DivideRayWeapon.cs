/*
 * Fires a fan of maxRays bullets set symmetrically around 0 degrees. The spread angle comes from
 * VibrateBeforeFire and is divided by maxRays to get the step between bullets.
 */
using UnityEngine;

public class DivideRayWeapon : Weapon
{
    public override void SpawnBullet(Vector3 firePos)
    {
        float angleBetweenBullet = VibrateBeforeFire();
        // Example with 4 rays and a spread of 60: the step is 15 and the loop runs for z = 0 and
        // 2, giving ±7.5 and ±22.5. With 0 rays the loop never runs and nothing fires.
        float angleBetweenBulletMod = angleBetweenBullet / maxRays;
        int index = 1;
        // Even counts have no centre bullet: the first pair sits at ±half a step and each later
        // pair one step further out.
        if (maxRays % 2 == 0)
        {
            for (int z = 0; z < maxRays - 1; z += 2)
            {
                GameObject bullet1 = TrashMan.spawn("Bullet", firePos, Quaternion.Euler(0, 0, -angleBetweenBulletMod * (index - .5f)));
                GameObject bullet2 = TrashMan.spawn("Bullet", firePos, Quaternion.Euler(0, 0, angleBetweenBulletMod * (index - .5f)));
                bullet1.GetComponent<Bullet>().Move(bulletSpeed, bulletSpriteID, weaponType, bulletColor);
                bullet2.GetComponent<Bullet>().Move(bulletSpeed, bulletSpriteID, weaponType, bulletColor);
                index++;
            }
        }
        else
        {
            // Odd counts get a centre bullet plus pairs at ±step*index. With 5 rays and a spread
            // of 50 the step is 10, giving 0, ±10 and ±20. A single ray fires only the centre
            // bullet.
            for (int z = 0; z < maxRays - 2; z += 2)
            {
                GameObject bullet1 = TrashMan.spawn("Bullet", firePos, Quaternion.Euler(0, 0, -angleBetweenBulletMod * index));
                GameObject bullet2 = TrashMan.spawn("Bullet", firePos, Quaternion.Euler(0, 0, angleBetweenBulletMod * index));
                bullet1.GetComponent<Bullet>().Move(bulletSpeed, bulletSpriteID, weaponType, bulletColor);
                bullet2.GetComponent<Bullet>().Move(bulletSpeed, bulletSpriteID, weaponType, bulletColor);
                index++;
            }
            GameObject bullet3 = TrashMan.spawn("Bullet", firePos, Quaternion.Euler(0, 0, 0));
            bullet3.GetComponent<Bullet>().Move(bulletSpeed, bulletSpriteID, weaponType, bulletColor);
        }
        if (enableSFx) SoundManager.Instance.PlaySfx("machine_gun_shot_2");
    }
}
