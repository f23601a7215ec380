/*
 * Drives the player's ship: it holds hit points, keeps the base spray weapon matched to a bullet
 * level, and runs timed power-ups. ApplyBonus first calls StopBonus on the current bonusType, then
 * stores the new type and calls one Equip method. That method starts the effect and a cooldown
 * display, and usually a DOTween sequence whose end callback undoes the effect and sets bonusType
 * back to None. HeathDown and HeathUp change hp, then redraw text, colour and weapon level; a hit
 * that reaches zero calls Death, and Relive restores the hp held just before that hit. Shield, saw
 * and blink all set flags read by IsProtected, which blocks damage and death.
 */
using Lean.Touch;
using UnityEngine;
using DG.Tweening;

public class Player : MonoBehaviour
{
    /// <summary>
    /// Upper bound enforced by HeathUp; hits lower hp toward 0, which counts as death through
    /// IsDeath.
    /// </summary>
    public const int MAX_HP = 60;
    public const int HP_BONUS = 3;
    public const int START_HP = 1;
    /// <summary>
    /// Bonus currently running. StopBonus and every end callback set it back to None, and
    /// EquipSuperFastWeapon and EquipRotateWeapon read it to pick their variant.
    /// </summary>
    public BonusType bonusType;
    public BonusType testBonus;
    public WeaponManager weaponManager;
    public RandomRayWeapon randomRayWeapon;
    public DivideRayWeapon divideRayWeapon;
    public SeekWeapon seekWeapon;
    public RotateWeapon rotateWeapon;
    public LaserWeapon laserWeapon;
    public LaserMutilRays laserMutilRays;
    public CoolDown coolDown;
    public GameObject boundaryParticle;
    public tk2dTextMesh heathTextMesh;
    public GameObject protectRing;
    public GameObject saw;
    public Transform powerUpParticle;
    /// <summary>
    /// Base weapon level last passed to ChangeBaseWeaponLevel; ReturnBasicBullet reapplies it after
    /// a bonus, and HeathDown lowers it to ceil(hp / 3).
    /// </summary>
    public int currentBulletIndex;
    /// <summary>
    /// Kept as a float and shown rounded up with Mathf.CeilToInt, so 0.4 remaining still shows as
    /// 1.
    /// </summary>
    public float hp = START_HP;
    /// <summary>
    /// Vertical world distance from the player to the top of the screen minus the sprite height;
    /// set in CalculateDistanceFromPlayerToTopScreen and used as the divisor in
    /// GetCurrentOpenAngle.
    /// </summary>
    private float maxTargetDistance;
    private bool isSawBonus = false;
    private bool isProtected = false;
    private bool isBlink = false;
    private Transform mTransform;
    private MeshRenderer mMeshRenderer;
    private tk2dSprite mSprite;
    private Camera Camera;
    /// <summary>
    /// Score multiplier exposed by GetAdditionScore; set by EquipXPoint and put back to 1 by the
    /// X-point end callback, StopBonus and ReturnBasicBullet.
    /// </summary>
    private int Xpoint=1;
    /// <summary>
    /// Handles to the running bonus sequences, kept so StopBonus can kill one before its end
    /// callback runs; each stays null until its bonus is first equipped.
    /// </summary>
    private Sequence bombCircleSequence;
    private Sequence laserMultiRaySequence;
    private Sequence seekSequence;
    private Sequence superFastBulletSequence;
    private Sequence powerXDamageSequence;
    private Sequence laserWeaponSequence;
    private Sequence sawSequence;
    private Sequence rotateWeaponSequence;
    private Sequence protectRingSequence;
    private Sequence blinkSequence;
    private Sequence slowdownSpeedSequence;
    private Sequence superWeaponSequence;
    private Sequence iceWeaponSequence;
    private Sequence xPointWeaponSequence;
    private CircleCollider2D mCircleCollider2D;
    /// <summary>
    /// Collider radius captured in Awake, restored when the saw bonus ends or is stopped after
    /// EquipSaw has enlarged it.
    /// </summary>
    private float initRadius;
    /// <summary>
    /// Percentage of the active slow-down bonus, 30 or 60 while it runs and 0 once it ends or is
    /// stopped.
    /// </summary>
    public float slowdownSpeedPercentage;
   
    /// <summary>
    /// Caches components, the spawn position and the collider radius, which Start and the later
    /// methods rely on; Unity runs Awake before Start. The most recently awoken Player becomes
    /// Instance.
    /// </summary>
    private void Awake()
    {
        mInstance = this;
        mTransform = transform;
        mSprite = GetComponent<tk2dSprite>();
        mMeshRenderer = GetComponent<MeshRenderer>();
        mCircleCollider2D = GetComponent<CircleCollider2D>();
        UpdateHeathTextMesh();
        initPosition = mTransform.position;
        initRadius = mCircleCollider2D.radius;
    }

    private static Player mInstance;
    public static Player Instance
    {
        get { return mInstance; }
    }

    /// <summary>
    /// Order matters: ReturnBasicBullet reaches GetCurrentOpenAngle through ChangeBaseWeaponLevel,
    /// which divides by maxTargetDistance, so the distance must be measured first.
    /// </summary>
    void Start()
    {
        CalculateDistanceFromPlayerToTopScreen();
        Resize(true);
        ReturnBasicBullet();
        ChangeColor(hp);
    }

    /// <summary>
    /// Spread angle for the base weapon: the arctangent of sprite width over maxTargetDistance,
    /// scaled by ray count over 10 and the two constants. For width 1, distance 5 and 10 rays,
    /// Atan(0.2) is about 0.197, giving 0.197 × 114.6 × 1.5 ≈ 33.9; 5 rays gives half that.
    /// </summary>
    public float GetCurrentOpenAngle(int numrays)
    {
        return (numrays / 10f) * Mathf.Atan(mMeshRenderer.bounds.size.x / maxTargetDistance) * 114.6f * 1.5f;
    }

    /// <summary>
    /// Gets a camera through LeanTouch, converts the top edge of the screen to world space, and
    /// subtracts the player's y and the sprite height. It needs the renderer cached in Awake.
    /// </summary>
    public void CalculateDistanceFromPlayerToTopScreen()
    {
        LeanTouch.GetCamera(ref Camera, null);
        maxTargetDistance =  (Camera.ScreenToWorldPoint(new Vector3(0, Screen.height, 0)).y - mTransform.position.y) - mMeshRenderer.bounds.size.y;
    }

    /// <summary>
    /// Reads fire time, speed, fire rate and ray count for the level from weaponManager and
    /// reconfigures randomRayWeapon with them. It only configures; callers such as
    /// ReturnBasicBullet start the firing.
    /// </summary>
    public void ChangeBaseWeaponLevel(int bulletIndex)
    {
        currentBulletIndex = bulletIndex;
        var angle = GetCurrentOpenAngle(weaponManager.Rays(bulletIndex));
        randomRayWeapon.ChangeConfig(weaponManager.FireTime(bulletIndex), weaponManager.Speed(bulletIndex), weaponManager.FireRate(bulletIndex), angle, weaponManager.Rays(bulletIndex));
    }

    /// <summary>
    /// Returns circles that report IsActive, lie closer than 10 units to the player and have hp of
    /// at least minHeath; callers pass 0 to take every active circle in range. The result may be
    /// empty but is never null.
    /// </summary>
    public Circle[] FindActiveCircles(float minHeath)
    {
        Circle[] circles = FindObjectsOfType<Circle>();
        // An untyped list gathers matches first so the result array can be sized exactly; the
        // second loop casts each entry back to Circle.
        var list = new System.Collections.ArrayList();
        for (int i = 0; i < circles.Length; i++)
        {
            if (circles[i].IsActive && circles[i].DistanceFrom(mTransform) < 10 && circles[i].hp >= minHeath)
            {
                list.Add(circles[i]);
            }
        }
        Circle[] result = new Circle[list.Count];
        for (int i = 0; i < result.Length; i++)
        {
            result[i] = (Circle)list[i];
        }
        return result;
    }

    /// <summary>
    /// Shows the boundary particle for time seconds. Each call schedules its own hide, so
    /// overlapping calls end when the first timer expires.
    /// </summary>
    private void BlinkBoundary(float time)
    {
        boundaryParticle.SetActive(true);
        DOTween.Sequence().AppendInterval(time).AppendCallback(() =>
        {
            boundaryParticle.SetActive(false);
        });
    }
    /// <summary>
    /// Both spawners take an instance from the TrashMan pool by name and start its scale-up; they
    /// differ only in the prefab name.
    /// </summary>
    private void SpawnBombCircle(Vector3 atPos)
    {
        var go = TrashMan.spawn("BombCircle", atPos, new Quaternion());
        var circle = go.GetComponent<BombCircle>();
        circle.ScaleUp();
    }

    private void SpawnSmallBombCircle(Vector3 atPos)
    {
        var go = TrashMan.spawn("SmallBombCircle", atPos, new Quaternion());
        var circle = go.GetComponent<BombCircle>();
        circle.ScaleUp();
    }

    /// <summary>
    /// Undoes whatever the given bonus left running. It kills the bonus's sequence so the pending
    /// end callback never fires, stops its weapon and looping sounds, hides its visuals and resets
    /// shared state. Afterwards randomRayWeapon is fired again and bonusType becomes None for every
    /// type, including those that match no case.
    /// </summary>
    private void StopBonus(BonusType bonusType)
    {
        switch (bonusType)
        {
            case BonusType.Shield:
                isProtected = false;
                CheckToKillSequenceTween(protectRingSequence);
                protectRing.SetActive(false);
                coolDown.Stop();
                break;

            // Bloom keeps no sequence handle, so there is nothing here to cancel.
            case BonusType.Bloom:
                break;



            // Both slow-down strengths share one cleanup: the percentage is cleared and each
            // active circle in range gets ResumeSpeed.
            case BonusType.Slowdown30Percentage:
            case BonusType.Slowdown60Percentage:
                slowdownSpeedPercentage = 0;
                var circles = FindActiveCircles(0);
                for (int i = 0; i < circles.Length; i++)
                {
                     circles[i].ResumeSpeed();
                }
                coolDown.Stop();
                CheckToKillSequenceTween(slowdownSpeedSequence);
                break;
            // Saw cleanup also shrinks the collider back to initRadius, since EquipSaw enlarged
            // it.
            case BonusType.Saw:
                isSawBonus = false;
                CheckToKillSequenceTween(sawSequence);
                saw.SetActive(false);
                mCircleCollider2D.radius = initRadius;
                coolDown.Stop();
                SoundManager.Instance.StopSfx("saw");
                break;
            case BonusType.MagicCircle:
                CheckToKillSequenceTween(bombCircleSequence);
                coolDown.Stop();
                CameraShake.Instance.Vibrate(0.01f, 0.1f);
                break;
            case BonusType.Rocket:
                CameraShake.Instance.Vibrate(0.01f, 0.1f);
                break;
            case BonusType.Lightning:
                CheckToKillSequenceTween(laserMultiRaySequence);
                coolDown.Stop();
                SoundManager.Instance.StopSfx("laser_multiray");
                break;
            case BonusType.LaserBulletX2:
            case BonusType.LaserBulletX5:
            case BonusType.LaserBulletX10:
                CheckToKillSequenceTween(laserWeaponSequence);
                laserWeapon.StopFire();
                coolDown.Stop();
                SoundManager.Instance.StopSfx("laser_multiray");
                break;
            // Power bonuses only changed the damage ratio and tint of randomRayWeapon, so
            // ReturnBasicBullet is enough to undo them.
            case BonusType.X2Power:
            case BonusType.X5Power:
            case BonusType.X10Power:
                CheckToKillSequenceTween(powerXDamageSequence);
                powerUpParticle.gameObject.SetActive(false);
                coolDown.Stop();
                ReturnBasicBullet();
                break;
            case BonusType.SuperFastBullet30:
            case BonusType.SuperFastBullet180:
            case BonusType.SuperFastBullet360:
                CheckToKillSequenceTween(superFastBulletSequence);
                divideRayWeapon.StopFire();
                coolDown.Stop();
                break;
            case BonusType.SeekBullet:
                CheckToKillSequenceTween(seekSequence);
                seekWeapon.StopFire();
                coolDown.Stop();
                break;
            case BonusType.RotateBulletX2:
            case BonusType.RotateBulletX3:
            case BonusType.RotateBulletX5:
                CheckToKillSequenceTween(rotateWeaponSequence);
                coolDown.Stop();
                rotateWeapon.StopFire();
                SoundManager.Instance.StopSfx("machine_gun_wave_1");
                SoundManager.Instance.StopSfx("machine_gun_wave_2");
                break;
            case BonusType.SuperWeapon:
                CheckToKillSequenceTween(superWeaponSequence);
                coolDown.Stop();
                ReturnBasicBullet();
                break;
            // Ice cleanup turns divideRayWeapon's sound back on and sets its target slowdown to 0
            // before stopping it, undoing the settings EquipIceWeapon changed.
            case BonusType.IceWeapon:
                divideRayWeapon.EnableSfx(true);
                divideRayWeapon.SlowdownTargetSpeedBy(0);
                divideRayWeapon.StopFire();
                CheckToKillSequenceTween(iceWeaponSequence);
                coolDown.Stop();
                ReturnBasicBullet();
                break;

            case BonusType.X2Point:
            case BonusType.X3Point:
            case BonusType.X5Point:
                CheckToKillSequenceTween(xPointWeaponSequence);
                coolDown.Stop();
                Xpoint = 1;
                break;
        }
        // The base weapon restarts for every bonus type, since several Equip methods stopped it.
        randomRayWeapon.Fire();
        this.bonusType = BonusType.None;
    }

    /// <summary>
    /// Stops the current bonus before storing the new one. The assignment must come before the
    /// switch because EquipSuperFastWeapon and EquipRotateWeapon read bonusType to choose their
    /// variant. Weapon only resets to the base bullet.
    /// </summary>
    public void ApplyBonus(BonusType newBonusType)
    {
        StopBonus(bonusType);
        bonusType = newBonusType;
        switch (newBonusType)
        {
            case BonusType.Weapon:
                ReturnBasicBullet();
                break;
            case BonusType.Shield:
                // The numbers below are durations in seconds, or an interval and a repeat count
                // for MagicCircle, Lightning and SeekBullet.
                EquipSheild(8);
                break;
            case BonusType.Saw:
                EquipSaw(5);
                break;
            case BonusType.MagicCircle:
                EquipMagicCircle(3, 3);
                break;
            case BonusType.Rocket:
                EquipRocket(5f);
                break;
            case BonusType.Bloom:
                EquipBloom();
                break;
            case BonusType.Lightning:
                EquipLightning(1, 3);
                break;
            case BonusType.LaserBulletX2:
                // The third argument picks the laser colour index; the X-power cases below reuse
                // the same palette from laserWeapon.colors.
                EquipLaserWeapon(6, WeaponManager.LASER_X_2, 0);
                break;
            case BonusType.LaserBulletX5:
                EquipLaserWeapon(6, WeaponManager.LASER_X_5, 1);
                break;
            case BonusType.LaserBulletX10:
                EquipLaserWeapon(6, WeaponManager.LASER_X_10, 2);
                break;
            case BonusType.X2Power:
                EquipXPower(6, WeaponManager.POWER_X_2, laserWeapon.colors[0]);
                break;
            case BonusType.X5Power:
                EquipXPower(6, WeaponManager.POWER_X_5, laserWeapon.colors[1]);
                break;
            case BonusType.X10Power:
                EquipXPower(6, WeaponManager.POWER_X_10, laserWeapon.colors[2]);
                break;
            case BonusType.SuperFastBullet30:
                EquipSuperFastWeapon(6, WeaponManager.SUPER_X_5);
                break;
            case BonusType.SuperFastBullet180:
                EquipSuperFastWeapon(6, WeaponManager.SUPER_X_10);
                break;
            case BonusType.SuperFastBullet360:
                EquipSuperFastWeapon(6, WeaponManager.SUPER_X_15);
                break;
            case BonusType.SeekBullet:
                EquipSeekWeapon(3, 3);
                break;
            case BonusType.Slowdown30Percentage:
                EquipSlowDownSpeed(8, 30f);
                break;
            case BonusType.Slowdown60Percentage:
                EquipSlowDownSpeed(8, 60f);
                break;
            case BonusType.RotateBulletX2:
                EquipRotateWeapon(6, WeaponManager.ROTATE_WEAPON_X_2);
                break;
            case BonusType.RotateBulletX3:
                EquipRotateWeapon(6, WeaponManager.ROTATE_WEAPON_X_3);
                break;
            case BonusType.RotateBulletX5:
                EquipRotateWeapon(6, WeaponManager.ROTATE_WEAPON_X_5);
                break;
            case BonusType.SuperWeapon:
                EquipSuperWeapon(5, WeaponManager.SUPER_WEAPON_X_5);
                break;
            case BonusType.X2Point:
                EquipXPoint(10, WeaponManager.POINT_X2);
                break;
            case BonusType.X3Point:
                EquipXPoint(19, WeaponManager.POINT_X3);
                break;
            case BonusType.X5Point:
                EquipXPoint(10, WeaponManager.POINT_X5);
                break;
            case BonusType.IceWeapon:
                EquipIceWeapon(10, WeaponManager.ICE_WEAPON_D10);
                break;
            case BonusType.NuclearBomb:
                EquipNuclearBomb();
                break;
        }
    }

    /// <summary>
    /// Sets the shield flag that IsProtected reads, shows the ring, and clears both in the end
    /// callback after duration seconds (8 from ApplyBonus).
    /// </summary>
    private void EquipSheild(float duration)
    {
        isProtected = true;
        protectRing.SetActive(true);
        coolDown.StartCoolDown(duration);
        protectRingSequence = DOTween.Sequence().AppendInterval(duration).AppendCallback(() =>
        {
            SendBonusNoneEvent();
            isProtected = false;
            protectRing.SetActive(false);
            bonusType = BonusType.None;
        });
    }

    /// <summary>
    /// Spawns one small bomb circle at once; the looped sequence then spawns maxCount - 1 more,
    /// fireRate seconds apart. With (3, 3), circles appear at 0, 3 and 6 s, and OnComplete clears
    /// the bonus at 6 s, while the cooldown is set to 3 × 3 = 9 s.
    /// </summary>
    private void EquipMagicCircle(float fireRate, int maxCount)
    {
        CameraShake.Instance.Vibrate(60, 0.1f);
        var pos = mTransform.position;
        coolDown.StartCoolDown(fireRate * maxCount);
        BlinkBoundary(0.5f);
        SpawnSmallBombCircle(pos);
        bombCircleSequence = DOTween.Sequence().AppendInterval(fireRate).AppendCallback(() =>
        {
            // The position is read again on each loop, so each circle spawns where the player is
            // now rather than at the start point.
            pos = mTransform.position;
            BlinkBoundary(0.5f);
            SpawnSmallBombCircle(pos);
        }).SetLoops(maxCount - 1).OnComplete(() =>
        {
            SendBonusNoneEvent();
            bonusType = BonusType.None;
            CameraShake.Instance.Vibrate(fireRate + 1, 0.1f);
        });
    }

    /// <summary>
    /// Replaces the base spray with one straight laser. randomRayWeapon stops, and laserWeapon
    /// takes the level 19 fire time, top bullet speed, angle 0 and one ray, plus the damage ratio
    /// and palette colour. After duration the end callback stops the laser and restores the base
    /// bullet.
    /// </summary>
    private void EquipLaserWeapon(float duration, float xDamageRatio, int colorIndex)
    {
        randomRayWeapon.StopFire();
        laserWeapon.ChangeConfig(weaponManager.FireTime(19), WeaponManager.maxBulletSpeed, WeaponManager.fireRateForMaxSpeed, 0, 1);
        laserWeapon.SetXDamageRatio(xDamageRatio);
        laserWeapon.ChangeColor(colorIndex);
        laserWeapon.Fire();
        coolDown.StartCoolDown(duration);
        laserWeaponSequence = DOTween.Sequence().AppendInterval(duration).AppendCallback(() =>
        {
            bonusType = BonusType.None;
            laserWeapon.StopFire();
            ReturnBasicBullet();
            SendBonusNoneEvent();
            SoundManager.Instance.StopSfx("laser_multiray");
        });
    }

    /// <summary>
    /// Keeps the base weapon but raises its damage ratio and tints its bullets. Alpha is forced to
    /// 1 so the palette entry is drawn opaque whatever alpha it stores.
    /// </summary>
    private void EquipXPower(float duration, float xDamageRatio, Color color)
    {
        color.a = 1f;

        coolDown.StartCoolDown(duration);
        randomRayWeapon.SetXDamageRatio(xDamageRatio);
        randomRayWeapon.ChangeBulletColor(color);
        randomRayWeapon.Fire();
        powerXDamageSequence = DOTween.Sequence().AppendInterval(duration).AppendCallback(() =>
        {
            SendBonusNoneEvent();
            bonusType = BonusType.None;
            ReturnBasicBullet();
            coolDown.Stop();
        });
    }

    /// <summary>
    /// bonusType already holds the new type here, so it picks the pattern: 30 degrees and 5 rays by
    /// default, 180 and 10 for SuperFastBullet180, 360 and 20 for SuperFastBullet360, each with its
    /// own sprite. divideRayWeapon fires at the super speed and rate while randomRayWeapon is
    /// stopped.
    /// </summary>
    private void EquipSuperFastWeapon(float duration, float xDamageRatio)
    {
        var angle = 30;
        var numRays = 5;
        var spriteId = BulletSpriteID.Shot_6;
        if (bonusType == BonusType.SuperFastBullet180)
        {
            angle = 180;
            numRays = 10;
            spriteId = BulletSpriteID.Shot_2;
        }else if (bonusType == BonusType.SuperFastBullet360)
        {
            angle = 360;
            numRays = 20;
            spriteId = BulletSpriteID.Shot_5;
        }
        randomRayWeapon.StopFire();
        divideRayWeapon.ChangeConfig(weaponManager.FireTime(19), WeaponManager.superBulletSpeed, WeaponManager.fireRateForSuperBullet, angle, numRays);

        divideRayWeapon.SetXDamageRatio(xDamageRatio);
        divideRayWeapon.ChangeBulletSpriteId(spriteId);
        divideRayWeapon.Fire();
        coolDown.StartCoolDown(duration);
        superFastBulletSequence = DOTween.Sequence().AppendInterval(duration).AppendCallback(() =>
        {
            SendBonusNoneEvent();
            bonusType = BonusType.None;
            divideRayWeapon.StopFire();
            ReturnBasicBullet();
            coolDown.Stop();
        });
    }

    /// <summary>
    /// Reconfigures randomRayWeapon itself with level 19 rays in a 30 degree spread, super speed
    /// and a red tint; ReturnBasicBullet in the end callback puts the current level back.
    /// </summary>
    private void EquipSuperWeapon(float duration, float xDamageRatio)
    {
        
        coolDown.StartCoolDown(duration);
        randomRayWeapon.ChangeConfig(weaponManager.FireTime(19), WeaponManager.superBulletSpeed, WeaponManager.fireRateForSuperBullet, 30, weaponManager.Rays(19));
        randomRayWeapon.SetXDamageRatio(xDamageRatio);
        randomRayWeapon.ChangeBulletColor( Color.red);
        randomRayWeapon.Fire();
        superWeaponSequence = DOTween.Sequence().AppendInterval(duration).AppendCallback(() =>
        {
            SendBonusNoneEvent();
            bonusType = BonusType.None;
            randomRayWeapon.StopFire();
            ReturnBasicBullet();
            coolDown.Stop();
        });
    }

    /// <summary>
    /// The parameter shadows the field, hence this.Xpoint; GetAdditionScore returns the multiplier
    /// until the end callback resets it to 1.
    /// </summary>
    private void EquipXPoint(float duration,int Xpoint)
    {
        coolDown.StartCoolDown(duration);
        this.Xpoint = Xpoint;
        xPointWeaponSequence = DOTween.Sequence().AppendInterval(duration).AppendCallback(() =>
        {
            SendBonusNoneEvent();
            bonusType = BonusType.None;
            this.Xpoint = 1;
            coolDown.Stop();
        });
    }

    /// <summary>
    /// Strikes once now and then every 3 s for maxCount - 1 more loops; fireRate is passed to
    /// laserMutilRays as the strike time, not used as the interval. With (1, 3), strikes land at 0,
    /// 3 and 6 s, and the cooldown is 3 × 3 = 9 s.
    /// </summary>
    private void EquipLightning(float fireRate, int maxCount)
    {
        OnMutiRayLaser(fireRate);
        coolDown.StartCoolDown(maxCount * 3f);
        randomRayWeapon.Fire();
        laserMultiRaySequence = DOTween.Sequence().AppendInterval(3f).AppendCallback(() =>
         {
             OnMutiRayLaser(fireRate);
         }).SetLoops(maxCount - 1).OnComplete(() =>
         {
             SendBonusNoneEvent();
             coolDown.Stop();
             bonusType = BonusType.None;
         });
    }

    /// <summary>
    /// Launches a pooled bullet from FirePos with its collider off. After flyTime (1.5 s), if the
    /// bullet is still visible it halts and a bomb circle spawns where it stopped. Either way, at
    /// duration seconds in total (3.5 s later for 5), the bullet explodes and the bonus clears. The
    /// sequence is not stored, so StopBonus cannot cancel it.
    /// </summary>
    private void EquipRocket(float duration)
    {
        SoundManager.Instance.PlaySfx("rocket");
        var shot = TrashMan.spawn("Bullet", FirePos, new Quaternion());
        var bullet = shot.GetComponent<Bullet>();
        bullet.DisableCollider();
        bullet.Move(2f, BulletSpriteID.Shot_2, WeaponType.RandomRay, Color.white);
        var flyTime = 1.5f;
        DOTween.Sequence().AppendInterval(flyTime).AppendCallback(()=> {
            if (bullet.IsVisible())
            {
                bullet.StopMove();
                SpawnBombCircle(shot.transform.position);
                CameraShake.Instance.Vibrate(duration + 1, 0.1f);
            }
          }).AppendInterval(duration - flyTime).AppendCallback(()=> {
            SendBonusNoneEvent();
            bullet.Explosion();
            bonusType = BonusType.None;
          });
    }

    /// <summary>
    /// Spawns a bomb wave at the player; the bonus ends in the callback handed to wave.Move rather
    /// than in a sequence.
    /// </summary>
    private void EquipBloom()
    {
        var go = TrashMan.spawn("BombWave", mTransform.position, new Quaternion());
        var wave = go.GetComponent<BombWave>();
        CameraShake.Instance.Vibrate(1000, 0.1f);
        wave.Move(1.5f, 1, ()=> {
            SendBonusNoneEvent();
            bonusType = BonusType.None;
            CameraShake.Instance.Vibrate(0.1f, 0.1f);
        });
    }

    /// <summary>
    /// Calls Explosion(true) on every active circle in range at once. The sequence created first
    /// only clears bonusType after 6 s, so the bonus stays set while the effect plays.
    /// </summary>
    private void EquipNuclearBomb()
    {
        TrashMan.spawn("NuclearBomb", mTransform.position, new Quaternion());
        CameraShake.Instance.Vibrate(6, 0.1f);
        SoundManager.Instance.PlaySfx("explosion_player");
        DOTween.Sequence().AppendInterval(6).OnComplete(() =>
        {
            SendBonusNoneEvent();
            bonusType = BonusType.None;
        });
        var circles = FindActiveCircles(0);
        for (int i = 0; i < circles.Length; i++)
        {
          circles[i].Explosion(true);
        }
    }

    /// <summary>
    /// Turns divideRayWeapon into a single-ray stream: fire time 0, level 19 speed, rate 0.1, cyan
    /// Shot_8 bullets and sound muted, and it passes slowdownTargetPercentage to
    /// SlowdownTargetSpeedBy. The end callback undoes each of these settings and restores the base
    /// bullet.
    /// </summary>
    private void EquipIceWeapon(float duration,float slowdownTargetPercentage)
    {
        coolDown.StartCoolDown(duration);
        divideRayWeapon.ChangeConfig(0, weaponManager.Speed(19), 0.1f, 0, 1);
        divideRayWeapon.ChangeBulletColor(Color.cyan);
        divideRayWeapon.EnableSfx(false);
        divideRayWeapon.ChangeBulletSpriteId(BulletSpriteID.Shot_8);
        divideRayWeapon.SlowdownTargetSpeedBy(slowdownTargetPercentage);
        divideRayWeapon.Fire();
        iceWeaponSequence = DOTween.Sequence().AppendInterval(duration).AppendCallback(() =>
        {
            SendBonusNoneEvent();
            bonusType = BonusType.None;
            divideRayWeapon.EnableSfx(true);
            divideRayWeapon.StopFire();
            ReturnBasicBullet();

            divideRayWeapon.SlowdownTargetSpeedBy(0);
            coolDown.Stop();
        });
    }

    /// <summary>
    /// While the saw runs, isSawBonus makes IsProtected true, so HeathDown and Death ignore hits,
    /// and the collider is widened to 0.87. The end callback or StopBonus stops the looping saw
    /// sound and restores the radius.
    /// </summary>
    private void EquipSaw(float duration)
    {
        isSawBonus = true;
        mCircleCollider2D.radius = 0.87f;
        saw.SetActive(true);
        coolDown.StartCoolDown(duration);
        SoundManager.Instance.PlaySfx("saw", true);
        sawSequence = DOTween.Sequence().AppendInterval(duration).AppendCallback(() =>
        {
            SendBonusNoneEvent();
            bonusType = BonusType.None;
            isSawBonus = false;
            saw.SetActive(false);
            mCircleCollider2D.radius = initRadius;
            SoundManager.Instance.StopSfx("saw");
        });
    }

    /// <summary>
    /// Configures seekWeapon with a 180 degree spread of 15 rays at the minimum bullet speed, with
    /// fireRate as its rate.
    /// </summary>
    private void EquipSeekWeapon(float fireRate, int maxCount)
    {
        seekWeapon.ChangeConfig(weaponManager.FireTime(19), WeaponManager.minBulletSpeed, fireRate, 180, 15);
        seekWeapon.Fire();
        // With (3, 3) this is 6 s, the moment the last loop volley and OnComplete run.
        coolDown.StartCoolDown(fireRate * (maxCount-1));

        // One volley fires now and the loop fires maxCount - 1 more at fireRate intervals.
        seekSequence = DOTween.Sequence().AppendInterval(fireRate).AppendCallback(() =>
        {
            seekWeapon.Fire();

        }).SetLoops(maxCount - 1).OnComplete(() =>
        {
            SendBonusNoneEvent();
            bonusType = BonusType.None;
            seekWeapon.StopFire();
            coolDown.Stop();

        });
    }

    /// <summary>
    /// Slows only the circles that are active and in range at this moment. The end callback
    /// searches again and resumes whichever circles it finds then.
    /// </summary>
    private void EquipSlowDownSpeed(float duration, float slowDownPerentage)
    {
        slowdownSpeedPercentage = slowDownPerentage;
        var circles = FindActiveCircles(0);
        coolDown.StartCoolDown(duration);
        for (int i = 0; i < circles.Length; i++)
        {
            circles[i].SlowDownWithInitSpeed(slowDownPerentage);
        }
        slowdownSpeedSequence = DOTween.Sequence().AppendInterval(duration).AppendCallback(() =>
        {
            slowdownSpeedPercentage = 0;
            SendBonusNoneEvent();
            coolDown.Stop();
            bonusType = BonusType.None;
            circles = FindActiveCircles(0);
            for (int i = 0; i < circles.Length; i++)
            {
                circles[i].ResumeSpeed();
            }
        });
    }

    /// <summary>
    /// The defaults describe RotateBulletX2. bonusType, already set by ApplyBonus, switches to the
    /// X3 and X5 settings, which have more rays, a wider angle, a faster motor and a shorter fire
    /// interval.
    /// </summary>
    private void EquipRotateWeapon(float time, float xDamageRatio)
    {
        var angle = 0f;
        var numRays = 1;
        var fireRate = 0.05f;
        var fireMotorSpeed = 6f;
        var motorSpeed = 3f;
        var bulletColor = Color.white;
        coolDown.StartCoolDown(time);
        if (bonusType == BonusType.RotateBulletX3)
        {
            angle = 5;
            numRays = 2;
            motorSpeed =4;
            fireRate = 0.02f;
            fireMotorSpeed = 10;
        }
        else if (bonusType == BonusType.RotateBulletX5)
        {
      
            angle = 90;
            numRays = 3;
            motorSpeed =5;
            fireRate = 0.015f;
            fireMotorSpeed = 15;
        }
        rotateWeapon.ChangeConfig(weaponManager.FireTime(19), fireMotorSpeed, fireRate, angle, numRays);
        rotateWeapon.ChangeMotorSpeed(motorSpeed);
        rotateWeapon.ChangeBulletColor(bulletColor);
        rotateWeapon.SetXDamageRatio(xDamageRatio);
        rotateWeapon.Fire();
        // X2 plays one looping machine gun sound and X3 or X5 the other; every stop path stops
        // both, since either may be playing.
        if (bonusType == BonusType.RotateBulletX2)
        {
            SoundManager.Instance.PlaySfx("machine_gun_wave_1", true);
        } else
        {
            SoundManager.Instance.PlaySfx("machine_gun_wave_2", true);
        }
        
        rotateWeapon.Fire();
        rotateWeaponSequence = DOTween.Sequence().AppendInterval(time).AppendCallback(() =>
        {
            bonusType = BonusType.None;
            rotateWeapon.StopFire();
            coolDown.Stop();
            ReturnBasicBullet();
            SoundManager.Instance.StopSfx("machine_gun_wave_1");
            SoundManager.Instance.StopSfx("machine_gun_wave_2");
            SendBonusNoneEvent();
        });
    }

    /// <summary>
    /// Only in PvP: clears the bonus in the local shared data, raises BONUS_CHANGE through
    /// PhotonManager and updates the bonus UI. In other modes it does nothing.
    /// </summary>
    private void SendBonusNoneEvent()
    {
        if (PopupSystem.Instance.gameMode == GameMode.PvP)
        {
            PopupSystem.Instance.myData.bonusType = BonusType.None;
            PhotonManager.Instance.RaiseEvent(GEventCode.BONUS_CHANGE);
            PopupSystem.Instance.UpdateBonus(BonusType.None);
            
        }
    }

    /// <summary>
    /// Freezes every active circle in range by setting its speed to 0, then hands them to
    /// laserMutilRays with the given time. If no circles are found, nothing happens, not even the
    /// shake.
    /// </summary>
    private void OnMutiRayLaser(float time)
    {
        var circles = FindActiveCircles(0);
        if (circles.Length > 0)
        {
            CameraShake.Instance.Vibrate(3, 0.1f);
            for (int i = 0; i < circles.Length; i++)
            {
                circles[i].ChangeSpeed(0);
            }

            laserMutilRays.Fire(circles, time);
        }
    }

    /// <summary>
    /// Resets the base weapon to the current level with white Shot_1 bullets, fires it, and clears
    /// the score multiplier; the bonus end paths use it to return to normal play.
    /// </summary>
    private void ReturnBasicBullet()
    {
        ChangeBaseWeaponLevel(currentBulletIndex);
        randomRayWeapon.ChangeBulletColor(Color.white);
        randomRayWeapon.ChangeBulletSpriteId(BulletSpriteID.Shot_1);
        randomRayWeapon.Fire();
        Xpoint = 1;
    }

    /// <summary>
    /// Always returns 1 whatever up is, so Resize keeps the sprite at unit scale.
    /// </summary>
    public float GetSpriteScaleByHeath(bool up)
    {
        return 1f;
    }

    private Vector3 initPosition;
    public BoxCollider2D bonusBoundaryBox;

    /// <summary>
    /// Returns false when the player is dead or hp has reached MAX_HP, telling the caller to stop
    /// generating health; otherwise it returns true. For hp 58 and amount 5, hp is clamped to 60
    /// and false comes back.
    /// </summary>
    public bool HeathUp(float amount, Color color)
    {
        if (IsDeath)
        {
            return false;
        }
        hp += amount;
        var isContinueToGenerate = true;
        if (hp >= MAX_HP)
        {
            hp = MAX_HP;
            isContinueToGenerate = false;
        }
        Resize(true);
        UpdateHeathTextMesh();
        ChangeColor(hp);
        PopupSystem.Instance.UpdateHp(Mathf.CeilToInt(hp),false);
        return isContinueToGenerate;
    }

    private float beforeDeathHP;
    /// <summary>
    /// Returns true only when this hit kills. Hits are ignored while dead or while IsProtected,
    /// which covers shield, saw and blinking. beforeDeathHP keeps the hp from just before the hit
    /// for Relive.
    /// </summary>
    public bool HeathDown(float amount, Color color)
    {
        if (IsDeath || IsProtected)
        {
            return false;
        }
        var isDeath = false;
        beforeDeathHP = hp;
        hp -= amount;
     
        Resize(false);
        if (hp <= 0)
        {
            hp = 0;  
            isDeath = true;
            Death();
        }
        else
        {
            Blink(1);
            CameraShake.Instance.Vibrate(0.5f, 0.4f);
            // Weapon level follows remaining health: for hp 8, 8 / 3 = 2.67 rounds up to level 3.
            Instance.ChangeBaseWeaponLevel(Mathf.CeilToInt(hp / 3));
            // Firing restarts only when no bonus listed in IsSpecialBonusFiring is active.
            if (!IsSpecialBonusFiring())
            {
                Instance.randomRayWeapon.Fire();
            }
        }
        PopupSystem.Instance.UpdateHp(Mathf.CeilToInt(hp), false);
        UpdateHeathTextMesh();
        ChangeColor(hp);
        return isDeath;
    }

    /// <summary>
    /// Lists the laser, lightning, super-fast, super weapon and X-power bonuses; HeathDown checks
    /// it before restarting randomRayWeapon.
    /// </summary>
    public bool IsSpecialBonusFiring()
    {
        if (bonusType == BonusType.LaserBulletX2
            || bonusType == BonusType.LaserBulletX5
            || bonusType == BonusType.LaserBulletX10
            || bonusType == BonusType.Lightning
            || bonusType == BonusType.SuperFastBullet30
            || bonusType == BonusType.SuperFastBullet180
            || bonusType == BonusType.SuperFastBullet360
            || bonusType == BonusType.SuperWeapon
            || bonusType == BonusType.X5Power
            || bonusType == BonusType.X10Power
            || bonusType == BonusType.X2Power)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The colour comes from Circle's four-colour range helper, with hp rounded up and 50 passed as
    /// the second argument.
    /// </summary>
    private void ChangeColor(float hp)
    {
        mSprite.color = Circle.GetColorByHPFourColorRange(Mathf.CeilToInt(hp), 50);
       
    }		

    public bool IsDeath
    {
        get
        {
            return hp <= 0;
        }
    }

    /// <summary>
    /// Scales the sprite and the power-up particle alike; since GetSpriteScaleByHeath returns 1,
    /// the up flag has no effect on size.
    /// </summary>
    private void Resize(bool up)
    {
        float currentScale = GetSpriteScaleByHeath(up);
        mSprite.scale = new Vector3(currentScale, currentScale, currentScale);
        powerUpParticle.localScale = mSprite.scale;
    }

    /// <summary>
    /// Does nothing while protected. Otherwise it stops every weapon and looping sound, plays the
    /// explosion, reports game over to GameManager and deactivates the player, whose hp Relive can
    /// restore later.
    /// </summary>
    public void Death()
    {
        if (IsProtected)
        {
            return;
        }
        StopAllWeapon();
        CameraShake.Instance.Vibrate(2.5f, 0.4f);
        TrashMan.spawn("PlayerParticleExplosion", mTransform.position, new Quaternion());
        GameManager.Instance.GameOver();
        gameObject.SetActive(false);
        SoundManager.Instance.PlaySfx("explosion_player");
    }

    /// <summary>
    /// Stops all six weapons and each looping sound name the bonuses use; in PvP it also clears the
    /// shared bonus.
    /// </summary>
    private void StopAllWeapon()
    {
        randomRayWeapon.StopFire();
        rotateWeapon.StopFire();
        seekWeapon.StopFire();
        laserMutilRays.StopFire();
        divideRayWeapon.StopFire();
        laserWeapon.StopFire();
        if (PopupSystem.Instance.gameMode == GameMode.PvP)
        {
            PopupSystem.Instance.UpdateBonus(BonusType.None);
            SendBonusNoneEvent();
        }
        SoundManager.Instance.StopSfx("saw");
        SoundManager.Instance.StopSfx("machine_gun_wave_1");
        SoundManager.Instance.StopSfx("machine_gun_wave_2");
        SoundManager.Instance.StopSfx("laser_multiray");
        SoundManager.Instance.StopSfx("laser_multiray");
    }

    public Color GetColor
    {
        get
        {
            return mSprite.color;
        }
    }

    public void UpdateHeathTextMesh()
    {
        heathTextMesh.text = string.Format("{0}", Mathf.CeilToInt(hp));
    }

    public bool IsSawing
    {
        get
        {
            return isSawBonus;
        }
    }

    /// <summary>
    /// Reads only isProtected, which Blink also sets, so it is true during a blink as well as under
    /// the shield.
    /// </summary>
    public bool IsSheilded
    {
        get
        {
            return isProtected;
        }
    }

    /// <summary>
    /// True under shield, saw or blink; HeathDown and Death both check it.
    /// </summary>
    public bool IsProtected
    {
        get
        {
            return isProtected || isSawBonus;
        }
    }

    public float High
    {
        get
        {
            return mMeshRenderer.bounds.size.y;
        }
    }

    /// <summary>
    /// Spawn point for the rocket: half the renderer height above the transform position.
    /// </summary>
    public Vector3 FirePos
    {
        get
        {
            var pos = mTransform.position;
            pos.y += High * 0.5f;
            return pos;
        }
    }

    /// <summary>
    /// Sequence fields stay null until their bonus is first equipped, so the null check is needed
    /// before Kill.
    /// </summary>
    private void CheckToKillSequenceTween(Sequence seq)
    {
        if (seq != null)
        {
            seq.Kill();
        }
    }

    public void StopFireEndGame()
    {
        StopAllWeapon();
        DisableAllCollision();
    }

    /// <summary>
    /// Reactivates at the Awake position with the hp held before the fatal hit, then blinks for 3 s
    /// so the player is briefly immune.
    /// </summary>
    public void Relive()
    {
        gameObject.SetActive(true);
        mTransform.position = initPosition;
        this.hp = beforeDeathHP;
        UpdateHeathTextMesh();
        PopupSystem.Instance.UpdateHp(Mathf.CeilToInt(hp), false);
        ChangeColor(hp);
        Blink(3);
    }

    /// <summary>
    /// Ignored while a blink is already running. It hides the renderer, then toggles it every 0.1 s
    /// for Mathf.CeilToInt(time / 0.1) loops, about 10 for one second. On completion it shows the
    /// renderer and clears isProtected and isBlink, so IsProtected stays true throughout.
    /// </summary>
    public void Blink(float time)
    {
        if (isBlink)
        {
            return;
        }
        isProtected = true;
        isBlink = true;
        mMeshRenderer.enabled = false;
        var delayTimeInterval = 0.1f;
        CheckToKillSequenceTween(blinkSequence);
        blinkSequence = DOTween.Sequence().AppendInterval(delayTimeInterval).AppendCallback(()=> {
            mMeshRenderer.enabled = !mMeshRenderer.enabled;
        }).SetLoops(Mathf.CeilToInt( time /  delayTimeInterval)).OnComplete(() => {
            isBlink = false;
            isProtected = false;
            mMeshRenderer.enabled = true;
            });
    }

    /// <summary>
    /// Turns off the player's own collider and the bonus boundary box; StopFireEndGame uses it when
    /// the game ends.
    /// </summary>
    public void DisableAllCollision()
    {
        mCircleCollider2D.enabled = false;
        bonusBoundaryBox.enabled = false;
    }

    /// <summary>
    /// Score multiplier for the caller: 1 normally, or the EquipXPoint value while an X-point bonus
    /// runs.
    /// </summary>
    public int GetAdditionScore
    {
        get
        {
            return Xpoint;
        }
    }
}
