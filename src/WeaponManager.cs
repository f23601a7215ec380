/*
 * Builds four 20-level tables in Start (total damage, fire time, bullet speed and fire interval)
 * from the last entry of LevelGenerator.CIRCLE_HP, and serves them by a level index clamped to
 * 0–19. Rays derives a ray count per level, and CalculateDamagePerShot turns those figures into
 * damage per bullet.
 */
using UnityEngine;

public class WeaponManager : MonoBehaviour
{
    public const float LASER_X_2 = 0.5f;
    public const float LASER_X_5 = 1f;
    public const float LASER_X_10 = 2f;

    public const float POWER_X_2 = 2f;
    public const float POWER_X_5 = 5f;
    public const float POWER_X_10 = 10f;

    public const float SUPER_X_5 = 5f;
    public const float SUPER_X_10 = 10f;
    public const float SUPER_X_15 = 15f;

    public const float SUPER_WEAPON_X_5 = 5f;

    public const float ROTATE_WEAPON_X_2 = 1f;
    public const float ROTATE_WEAPON_X_3 = 2f;
    public const float ROTATE_WEAPON_X_5 = 4f;

    public const int POINT_X2 = 2;
    public const int POINT_X3 = 3;
    public const int POINT_X5 = 5;
    
    public const float ICE_WEAPON_D10 = 10f;
    public const float ICE_WEAPON_D50 = 50f;
    public const float ICE_WEAPON_D100 = 100f;

    public const float SAW_X_DAMGE = 10f;
    public const int MAX_WEAPON = 20;

    public const float fireRateForSuperBullet = 0.05f;
    public const float fireRateForMaxSpeed = 0.08f;
    public const float fireRateForMinSpeed = 0.25f;
    public const float superBulletSpeed = 15f;
    public const float maxBulletSpeed = 10f;
    public const float minBulletSpeed = 6f;
    public const float fireTImeForMinDamage = 15f;
    /// <summary>
    /// Read from LevelGenerator once, when the class is first used; it must be nonzero for the
    /// divisions below.
    /// </summary>
    public static float maxCircleHP = LevelGenerator.CIRCLE_HP[LevelGenerator.CIRCLE_HP.Length - 1];
    public const float MaxMutiplieDamage = 15;

    private float[] fireRates;
    private float[] fireTimes;
    private float[] bulletSpeeds;
    private float[] totalDamages;

    void Start()
    {
        fireRates = new float[MAX_WEAPON];
        fireTimes = new float[MAX_WEAPON];
        bulletSpeeds = new float[MAX_WEAPON];
        totalDamages = new float[MAX_WEAPON];

        var minDamage = maxCircleHP / fireTImeForMinDamage;
        // minDamage × 15 is maxCircleHP itself, H, so damage spans H/15 to H.
        var maxDamage = minDamage * fireTImeForMinDamage;

        var deltaDamage = (maxDamage - minDamage) / MAX_WEAPON;

        var deltaSpeed = (fireRateForMinSpeed - fireRateForMaxSpeed) / MAX_WEAPON;
        for (int i = 1; i <= MAX_WEAPON; i++)
        {
            // Level 20 reaches exactly H, giving a fire time of 1; level 1 is 34H/300, giving a
            // fire time of about 8.82 for any H.
            totalDamages[i - 1] = minDamage + i * (deltaDamage);
            fireTimes[i-1] = maxCircleHP / totalDamages[i-1];
            // Speed climbs 0.2 per level: 6.2 at level 1 and 10 at level 20.
            bulletSpeeds[i - 1] = minBulletSpeed + i * ((maxBulletSpeed - minBulletSpeed) / MAX_WEAPON);

            // The interval falls 0.0085 s per level: 0.2415 at level 1 and 0.08 at level 20.
            fireRates[i - 1] = fireRateForMaxSpeed + (deltaSpeed * ( MAX_WEAPON - i)) ;

        }

        ExportData();
    }

    public void ExportData()
    {
        for (int i = 0; i < MAX_WEAPON; i++)
        {
            // Needs CIRCLE_HP to hold at least 50 entries.
            CalculateDamagePerShot(LevelGenerator.CIRCLE_HP[49], FireTime(i), FireRate(i), Rays(i), 1);
        }

    }
    public float FireRate(int bulletIndex)
    {
         // The arrays exist only after Start; an index below 0 reads level 0 and one above 19
         // reads level 19.
         if (bulletIndex < MAX_WEAPON && bulletIndex >= 0)
             return fireRates[bulletIndex];
         else if (bulletIndex < 0)
         {
             return fireRates[0];
         }
         else
         return fireRates[19];
    }


    public float FireTime(int bulletIndex)
    {
        if (bulletIndex < MAX_WEAPON && bulletIndex >= 0)
            return fireTimes[bulletIndex];
        else if (bulletIndex < 0)
        {
            return fireTimes[0];
        }
        else
            return fireTimes[19];
    }
    public float Speed(int bulletIndex)
    {
        if (bulletIndex < MAX_WEAPON && bulletIndex >= 0)
            return bulletSpeeds[bulletIndex];
        else if (bulletIndex < 0)
        {
            return bulletSpeeds[0];
        }
        else
        return bulletSpeeds[19];
    }

    public int Rays(int bulletIndex)
    {
        if (bulletIndex >= 19)
            bulletIndex = 19;
        if (bulletIndex < 0)
            bulletIndex = 0;
        
        // With integer division, index 0 gives 1 ray, 3 gives 4 and 18 gives 15; index 19 would
        // give 16 and is set to 15.
        var rays = ((bulletIndex + 1) * 15) / MAX_WEAPON + 1;
            
        if (bulletIndex == 19)
            rays = 15;
         return rays;
    }

    public static float CalculateDamagePerShot(float hp, float fireTime, float fireRate, int maxRays, float xDamage)
    {
        // hp cancels out, so for nonzero hp the result equals maxCircleHP × xDamage × fireRate /
        // (maxRays × fireTime). The top level (fire time 1, interval 0.08, 15 rays, xDamage 1)
        // gives about 0.0053 × maxCircleHP per bullet.
        var circleHp = fireTime * hp / WeaponManager.maxCircleHP;
        float damageRatio = circleHp / xDamage;

        var minFireRate = damageRatio / fireRate;
        var allBulletHit = maxRays * minFireRate;
    
        return hp / allBulletHit;
    }
}
/// <summary>
/// Plain data holder with no behaviour of its own.
/// </summary>
public class WeaponPara
{
    public int damage;
    public float fireRate;
    public float maxRays;
    public float bulletSpeed;
}
