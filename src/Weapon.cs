/*
 * Base weapon: ChangeConfig sets its numbers, Fire and StopFire switch firing on and off, and
 * Update calls the virtual SpawnBullet at Player.Instance.FirePos once per fireRate seconds.
 * Subclasses override SpawnBullet to shape the volley and read mTransform, maxRays, maxOpenAngle
 * and the bullet fields set here.
 */
using UnityEngine;

public class Weapon : MonoBehaviour
{
    public WeaponType weaponType;

    public BulletSpriteID bulletSpriteID;

    protected Transform mTransform;

    protected bool enableFire;

    protected bool enableSFx;

    protected float lastFireTime;

    protected float slowdownTargetSpeed = 0;

    protected float lastFireSoundTime;

    protected float fireRateSound;

    public float startFireTime;

    public Color bulletColor = Color.white;

    public float xDamageRatio { get;  set; }

    public float fireRate { get; set; }

    public int maxRays { get; set; }

    public float fireTime { get; set; }

    public float bulletSpeed { get; set; }

    public float maxOpenAngle { get;  set; }

    void Awake()
    {
        mTransform = transform;
    }

    public void ChangeConfig(float fireTime, float bulletSpeed, float fireRate, float maxOpenAngle, int maxRays)
    {
        enableSFx = true;
        this.bulletSpeed = bulletSpeed;
        this.fireTime = fireTime;
        this.fireRate = fireRate;
        this.maxOpenAngle = maxOpenAngle;
        this.maxRays = maxRays;
        xDamageRatio = 1f;
        // Five times the fire interval, e.g. 0.1 s gives 0.5 s.
        this.fireRateSound = fireRate * 5f;
    }

    public void ChangeBulletColor(Color color)
    {
        bulletColor = color;
        bulletColor.a = 1f;
    }

    public void SlowdownTargetSpeedBy(float percentage)
    {
        this.slowdownTargetSpeed = percentage;
    }

    public bool IsIceBullet
    {
        get
        {
            // Any nonzero slowdown percentage marks the bullets as ice.
            return this.slowdownTargetSpeed != 0;
        }
    }

    public float SlowdownPercentage
    {
        get
        {
            return this.slowdownTargetSpeed;
        }
    }

    public void EnableSfx(bool value)
    {
        enableSFx = value;
    }

    public void ChangeBulletSpriteId(BulletSpriteID bulletSpriteID)
    {
        this.bulletSpriteID = bulletSpriteID;
    }

    public void SetXDamageRatio(float xDamageRatio)
    {
        this.xDamageRatio = xDamageRatio;
    }

    public void ChangeOpenAngle(float maxOpenAngle)
    {
        this.maxOpenAngle = maxOpenAngle;
    }

    public float VibrateBeforeFire()
    {
        // Jitters the fan width using bounds 2 degrees below and 2 degrees above maxOpenAngle.
        return Util.RandomSyncLockFloat(this.maxOpenAngle - 2, this.maxOpenAngle + 2);
    }

    public virtual void Fire()
    {
        enableFire = true;
        // Zero makes the first Update after Fire shoot at once, since the elapsed real time then
        // exceeds fireRate.
        lastFireTime = 0;

        startFireTime = Time.realtimeSinceStartup;
    }

    public virtual void StopFire()
    {
        enableFire = false;
    }

    private void Update()
    {
        if (enableFire)
        {
            // This uses real time, so the interval ignores timeScale; while timeScale is not 1 no
            // bullet spawns and lastFireTime stays put, so a shot fires on the first frame after
            // resuming.
            if (Time.realtimeSinceStartup - lastFireTime > fireRate)
            {
                if (Time.timeScale == 1)
                {
                    lastFireTime = Time.realtimeSinceStartup;
                    SpawnBullet(Player.Instance.FirePos);
                }
            }
        }
    }

    public virtual void SpawnBullet(Vector3 firePos)
    {

    }
}
