/*
 * Runs one pooled enemy circle from spawn to explosion. Config takes the spawner's speed, type,
 * orbit and size, reads hp from LevelGenerator.CIRCLE_HP, rolls a bonus, picks a colour and sets
 * the first velocity through MoveDown. Collisions count only after the circle has become visible
 * (isActive) and before it has exploded. Hits lower hp, recolour the sprite and explode the circle
 * at hp 1 or below. Explosion adds score, spawns effects and maybe a bonus, then returns the
 * object to the TrashMan pool, where OnDespawn resets its state for reuse.
 */
using System;
using UnityEngine;

public class Circle : PoolObject
{
    public tk2dTextMesh heathTextMesh;
    public ParticleSystem boundaryParticle;
    public Transform boundaryParticleTransform;
    public ParticleSystem centerParticle;
    public Transform centerParticleTransform;
    public ParticleSystem bonusParticle;
    public Transform bonusParticleTransform;

    public Color color { get; set; }
    public float hp;
    public float initHP;
    public float speed;
    /// <summary>
    /// Config stores the level's speed here. ResumeSpeed, SlowDownWithInitSpeed and ReturnInitSpeed
    /// measure against it, so temporary slowdowns never overwrite it.
    /// </summary>
    private float initSpeed;
    private float spawnRate = 0.5f;
    private float fireRateSound = 1f;
    private float lastSlowdownTime;
    public int typeByIndex;
    private BonusType bonusType;
    private RandomBonusType mRandomBonusType;

    private Rigidbody2D mRigidbody2D;
    private BoxCollider2D mBoxCollider2D;
    private tk2dSprite mSprite;
    private Transform mTransform;
    private MeshRenderer mMeshRenderer;
    /// <summary>
    /// isActive becomes true only in OnBecameVisible. exploded lets Explosion run once per spawn.
    /// OnDespawn clears both.
    /// </summary>
    private bool isActive, exploded, seeked;
    private float lastSpawnRate;
    private Orbit mOrbit;
    private bool fromLeftSide;
    private float lastHitSoundTime;
    private bool isLaserHit;
    private float size;
    private Vector2 zigzagVector;
    private Vector2 downLeftVector;
    private Vector2 downRightVector;

    private void Awake()
    {
        mTransform = transform;
        mRigidbody2D = GetComponent<Rigidbody2D>();
        mBoxCollider2D = GetComponent<BoxCollider2D>();
        mSprite = GetComponent<tk2dSprite>();
        mMeshRenderer = GetComponent<MeshRenderer>();
        bonusParticleTransform = bonusParticle.transform;
        boundaryParticleTransform = boundaryParticle.transform;
        centerParticleTransform = centerParticle.transform;
        // These directions follow the screen's aspect ratio. A 1080x1920 screen gives (0.49,
        // -0.87) here, used by Orbit.L.
        downLeftVector = new Vector2(Screen.width, - Screen.height).normalized;
        downRightVector = new Vector2(- Screen.width, - Screen.height).normalized;
    }

    /// <summary>
    /// Order matters here: size and type must be stored before RandomSize and RandomHP read them,
    /// hp must be set before ChangeColor, and the sprite scale must be set before ShowBonusEffect
    /// copies it. Orbit.ZR starts moving rightwards, as if from the left side. The tutorial circle
    /// always carries a guaranteed SuperFastBullet30 bonus.
    /// </summary>
    public void Config(float speed, int type, Orbit orbit, float size, bool tutorialCicle)
    {
        this.speed = speed;
        this.initSpeed = speed;
        this.typeByIndex = type;
        mOrbit = orbit;
        this.size = size;
        ChangeSortOrder();
        RandomHP();
        RandomSize();
        if (tutorialCicle)
        {
            mRandomBonusType = RandomBonusType.HaveRequired;
            bonusType = BonusType.SuperFastBullet30;
        }
        else RandomBonus();
        ChangeColor();

        MoveDown(orbit == Orbit.ZR);
    }

    private void RandomBonus()
    {
        bonusType = Bonus.RandomBonusType();
        // The integer Range returns 0..99, so this guaranteed-bonus case has a 4 in 100 chance and
        // is the only one that shows the bonus particle.
        if (UnityEngine.Random.Range(0, 100) <= 3)
        {
            mRandomBonusType = RandomBonusType.HaveRequired;
            ShowBonusEffect();
        }
        else
        {
            // A second roll: 0..10 is 11 of 100 values. Have only drops its bonus if the 10-second
            // rule in Explosion allows it.
            if (UnityEngine.Random.Range(0, 100) <= 10f) mRandomBonusType = RandomBonusType.Have;
            else mRandomBonusType = RandomBonusType.None;
        }
    }

    private void ShowBonusEffect()
    {
        bonusParticle.gameObject.SetActive(true);
        bonusParticleTransform.localScale = mSprite.scale * 2f;
        SetParticleColor(IntColor.parser(230, 255, 0));
    }

    /// <summary>
    /// Rebuilds the velocity from the current speed and orbit on every call. Every speed change
    /// goes through here, and so do the side-wall bounces.
    /// </summary>
    private void MoveDown(bool fromLeftSide)
    {
        this.fromLeftSide = fromLeftSide;
        switch (mOrbit)
        {
            case Orbit.D: mRigidbody2D.velocity = Vector2.down * speed; break;
            case Orbit.ZL:
            case Orbit.ZR:
                // Half the time the downward slope is random in 0.4..0.8, otherwise it is fixed at
                // 0.8. For example, from the left at 0.8 with speed 5: (1, -0.8) normalises to
                // (0.781, -0.625), and times 4.5 that gives (3.51, -2.81).
                if (UnityEngine.Random.Range(0, 100) < 50) zigzagVector = new Vector2(fromLeftSide ? 1 : -1, - UnityEngine.Random.Range(0.4f, 0.8f)).normalized;
                else zigzagVector = new Vector2(fromLeftSide ? 1 : -1, -0.8f).normalized;
                mRigidbody2D.velocity = zigzagVector * speed * 0.9f;
                            
                break;
            case Orbit.L:
                mRigidbody2D.velocity = downLeftVector * speed;
                break;
            case Orbit.R:
                mRigidbody2D.velocity = downRightVector * speed;
                break;
        }
    }

    /// <summary>
    /// The cut applies to the current speed, so repeated calls compound: 10 cut by 30% gives 7, and
    /// a second 30% cut gives 4.9.
    /// </summary>
    public void SlowDown(float percentage)
    {
        float updateSpeed = ((100 - percentage)/100) * speed;
        ChangeSpeed(updateSpeed);
    }

    public void SlowDownWithInitSpeed(float percentage)
    {
        float updateSpeed = ((100 - percentage) / 100) * initSpeed;
        ChangeSpeed(updateSpeed);
    }

    public void ChangeSpeed(float newSpeed)
    {
        speed = newSpeed;
        MoveDown(fromLeftSide);
    }

    public void ResumeSpeed()
    {
        speed = initSpeed;
        MoveDown(fromLeftSide);
    }

    /// <summary>
    /// Parking the circle off-screen at zero velocity and clearing the flags means a reused circle
    /// stays harmless until it becomes visible again.
    /// </summary>
    public override void OnDespawn()
    {
        SetLaserLight(false);
        centerParticle.gameObject.SetActive(false);
        bonusParticle.gameObject.SetActive(false);
        boundaryParticle.gameObject.SetActive(false);
        mTransform.position = new Vector3(0, -100, 0);
        mRigidbody2D.velocity = Vector2.zero;
        isActive = false;
        exploded = false;
        seeked = false;
        isLaserHit = false;
    }

    public void SetSeekState(bool state)
    {
        seeked = state;
    }

    public bool Seeked { get { return seeked; } }
    public void RandomSize()
    {
        mSprite.scale = new Vector3(size, size, size);
        // The collider takes the renderer's bounds after the new scale, so the hit area tracks the
        // drawn size.
        mBoxCollider2D.size = mMeshRenderer.bounds.size;
    }

    public void RandomHP()
    {
        // typeByIndex must be a valid index into CIRCLE_HP. initHP keeps the full value for damage
        // calculation.
        hp = LevelGenerator.CIRCLE_HP[typeByIndex];
        initHP = hp;
        UpdateHeathTextmesh();
    }

    private void UpdateHeathTextmesh()
    {
        // Fractional hp is shown rounded up: 3.2 displays as 4. The text is drawn one sorting
        // order above the sprite so it stays on top.
        heathTextMesh.text = string.Format("{0}", Mathf.CeilToInt(hp));
        heathTextMesh.SortingOrder = (int)mSprite.SortingOrder + 1;
    }

    /// <summary>
    /// hp range from 0 LevelGenerator.CIRCLE_HP.Length
    /// </summary>
    public void ChangeColor()
    {
        // Passes the rounded-up hp, and the table length as maxIndex.
        mSprite.color = GetColorByHPFourColorRange(Mathf.CeilToInt(hp), LevelGenerator.CIRCLE_HP.Length);
    }

    /// <summary>
    /// Splits 0..maxIndex into four bands, each moving one channel between 100 and 255. increment =
    /// 155*4/maxIndex.
    /// </summary>
    public static Color GetColorByHPFourColorRange(int hp, int maxIndex)
    {
        // Integer maths throughout, and maxIndex must be nonzero. With maxIndex 20 the increment
        // is 620/20 = 31. hp 3 gives (100, 255, 162). hp 12 falls in the third band, giving red
        // 100+31*2 = 162, green 100, blue 255.
        int min = 100;
        int max = 255;
        int missingValue = (max - min) * 4;
        int increment = missingValue / maxIndex;
        int red = min, green = max, blue = max;

        if (hp <= maxIndex/4)
        {
            red = min;
            green = max;
            blue = max - increment * hp;
        }
        else if (hp > maxIndex/4 && hp <= 2*maxIndex/4)
        {
            red = min + increment * (hp - maxIndex/4);
            green = max;
            blue = min;
        }
        else if (hp > 2*maxIndex/4 && hp <= 3 * maxIndex / 4)
        {
            red = min + increment * (hp -2*maxIndex/4);
            green = min;
            blue = max;
        }
        else
        {
            red = max;
            green = min;
            blue = max - increment * (hp - 3 * maxIndex / 4);
        }
        return ColorManager.IntColor.parser(red, green, blue);
    }

    /// <summary>
    /// Same scheme with three bands. With maxIndex 9 the increment is 465/9 = 51. hp 2 gives blue
    /// 255-102 = 153. hp 8 falls in the last band, giving (255, 153, 100).
    /// </summary>
    public static Color GetColorByHPThreeColorRange(int hp, int maxIndex)
    {
        int min = 100;
        int max = 255;
        int missingValue = (max - min) * 3;
        int increment = missingValue / maxIndex;
        int red = min, green = max, blue = max;

        if (hp <= maxIndex / 3)
        {
            red = min;
            green = max;
            blue = max - increment * hp;
        }
        else if (hp > maxIndex / 3 && hp <= 2 * maxIndex / 3)
        {
            red = min + increment * (hp - maxIndex / 3);
            green = max;
            blue = min;
        }
        else
        {
            red = max;
            green = max - increment * (hp - 2 * maxIndex / 3);
            blue = min;
        }
        return IntColor.parser(red, green, blue);
    }
    public void ChangeSortOrder()
    {
    }

    public void OnTriggerEnter2D(Collider2D col)
    {
        if (!isActive || exploded) return;
        CheckCollide(col);
    }

    /// <summary>
    /// Stay fires on every physics step while overlapping, so a weapon trigger keeps calling
    /// OnGetHit for as long as contact lasts.
    /// </summary>
    public void OnTriggerStay2D(Collider2D col)
    {
        if (!isActive || exploded) return;
        CheckCollide(col);
    }

    /// <summary>
    /// Any particle that collides with the circle explodes it and awards score.
    /// </summary>
    private void OnParticleCollision(GameObject other)
    {
        if (!isActive || exploded) return;
        Explosion(true);
    }

    private void CheckCollide(Collider2D col)
    {
        // The side tags restart the zigzag towards the opposite direction and re-roll its slope.
        // For the other orbits they just reapply the same velocity.
        if (col.CompareTag("Bomb")) Explosion(true);
        else if (col.CompareTag("LeftSide")) MoveDown(true);
        else if (col.CompareTag("WeaponRandomRays")) OnGetHit(Player.Instance.randomRayWeapon);
        else if (col.CompareTag("WeaponRotate")) OnGetHit(Player.Instance.rotateWeapon);
        else if (col.CompareTag("WeaponDivide")) OnGetHit(Player.Instance.divideRayWeapon);
        else if (col.CompareTag("RightSide")) MoveDown(false);
        else if (col.CompareTag("Player"))
        {
            // Without a shield the player loses this circle's hp. Score is awarded only if the
            // player survives the hit.
            if (!Player.Instance.IsSheilded)
            {
                bool alive = Player.Instance.HeathDown(hp, Color.green);
                if (!alive) Explosion(false);
                else
                {
                    Explosion(true);
                }
            }

            // While sawing, the circle also takes a random-ray hit and the player gains 3 health.
            if (Player.Instance.IsSawing)
            {

                OnGetHit(Player.Instance.randomRayWeapon);
                Player.Instance.HeathUp(3, Color.green);
            }
        }    
    }

    private void ReturnInitSpeed()
    {
        ChangeSpeed(initSpeed);
    }

    public void OnGetHit(Weapon weapon)
    {

        // A circle marked by LaserMutilRays ignores every other hit, because the laser explodes it
        // when its timer ends.
        if (isLaserHit) return;

        if (weapon.IsIceBullet)
        {
            // Ice bullets slow the circle but deal no damage. A slowdown is accepted at most once
            // per weapon.fireRate real seconds, and each accepted one restarts the 3-second timer
            // that restores the initial speed. SlowDown compounds on the current speed.
            if (Time.realtimeSinceStartup - lastSlowdownTime > weapon.fireRate)
            {
                lastSlowdownTime = Time.realtimeSinceStartup;
                SlowDown(weapon.SlowdownPercentage);
                CancelInvoke("ReturnInitSpeed");
                Invoke("ReturnInitSpeed", 3f);
            }
        }
        else {
            // Damage depends on initHP and the weapon's figures, not on the hp that remains.
            float damage = WeaponManager.CalculateDamagePerShot(initHP, weapon.fireTime, weapon.fireRate, weapon.maxRays, weapon.xDamageRatio);
            hp -= damage;
            ChangeColor();
            // Clamping to 1 keeps the displayed value at 1 rather than zero or negative.
            if (hp <= 1)
            {
                hp = 1;
                Explosion(true);
            }

            // The hit sound is throttled to the random-ray weapon's fire rate, whichever weapon
            // hit.
            if (Time.realtimeSinceStartup - lastHitSoundTime >= Player.Instance.randomRayWeapon.fireRate)
            {
                lastHitSoundTime = Time.realtimeSinceStartup;
                SoundManager.Instance.PlaySfx("bullet_hit");

            }

            UpdateHeathTextmesh();
        }

    }

    /// <summary>
    /// Laser, particles, the player and hp loss can all call this, and the exploded flag makes only
    /// the first call count.
    /// </summary>
    public void Explosion(bool addScore)
    {
        if (exploded) return;
        exploded = true;



        if (addScore)
        {
            Color addScoreColor = Color.white;
            float addScoreScale = 1;
            float lockTime = 0.5f;
            // Multipliers 2, 3 and 5 use laser colours 0 to 2, a larger popup and a longer lock
            // time. Any other value keeps a white popup at scale 1.
            switch (Player.Instance.GetAdditionScore)
            {
                case 2:
                    addScoreColor = Player.Instance.laserWeapon.colors[0];
                    addScoreScale = 1.2f;
                    lockTime = 1f;
                    break;
                case 3:
                    addScoreColor = Player.Instance.laserWeapon.colors[1];
                    addScoreScale = 1.3f;
                    lockTime = 1f;
                    break;
                case 5:
                    addScoreScale = 1.4f;
                    addScoreColor = Player.Instance.laserWeapon.colors[2];
                    lockTime = 1f;
                    break;
                default:
                    break;
            }
            Util.SpinUpNumber(string.Format("+{0}", Player.Instance.GetAdditionScore), addScoreScale, addScoreColor, mTransform.position, lockTime);
            GameManager.Instance.AddScore(Player.Instance.GetAdditionScore);
        }
        // The emission rate 200 and the sprite colour replace the defaults the particle set in
        // OnSpawn.
        GameObject particle = TrashMan.spawn("CircleParticle", mTransform.position, Quaternion.Euler(new Vector3(0, 180, 0)));
        particle.GetComponent<CirclePartical>().ChangeColor(200, mSprite.color);


        if (mRandomBonusType == RandomBonusType.HaveRequired)
        {
            // A guaranteed non-weapon bonus within 10 seconds of the last special bonus is turned
            // into a weapon bonus; one that still goes out starts the 10 seconds again.
            if (!(bonusType == BonusType.Weapon) && (Time.realtimeSinceStartup - GameManager.Instance.lastSpecialBonusSpawnTime < 10))
            {
                bonusType = BonusType.Weapon;
            }
            else if (bonusType != BonusType.Weapon)
            {
                GameManager.Instance.LastSpecialBonusSpawnTime = Time.realtimeSinceStartup;
            }
            SpawnBonus();
        }
        else if (mRandomBonusType == RandomBonusType.Have)
        {
            // Weapon bonuses always drop. Others drop only when 10 seconds have passed since the
            // last special bonus, and that time is then reset.
            if (bonusType == BonusType.Weapon)
                SpawnBonus();
            else if ((Time.realtimeSinceStartup - GameManager.Instance.lastSpecialBonusSpawnTime) >= 10)
            {
                GameManager.Instance.LastSpecialBonusSpawnTime = Time.realtimeSinceStartup;
                SpawnBonus();
            }
        }

        GameManager.Instance.ChangeBackgroundColor();
        SoundManager.Instance.PlaySfx("explosion_enemy");
        TrashMan.despawn(gameObject);

    }

    private void SpawnBonus()
    {
        // The first bonus after the tutorial flag is set becomes SuperFastBullet30, and the flag
        // is cleared so this happens only once.
        if (PopupSystem.Instance.isTutorialLevelBonus)
        {
            PopupSystem.Instance.isTutorialLevelBonus = false;
            bonusType = BonusType.SuperFastBullet30;
        }
        GameObject bonus = TrashMan.spawn("Bonus", mTransform.position);
        bonus.GetComponent<Bonus>().SetBonus(bonusType);
    }


    private void OnBecameInvisible()
    {
        // Leaving the view returns the circle to the pool, but only while its object is still
        // active.
        if (gameObject.activeSelf) TrashMan.despawn(gameObject);
    }

    private void OnBecameVisible()
    {
        // Collisions start counting only from here. The player's global slowdown is taken from
        // initSpeed, so it doesn't compound with earlier cuts: initSpeed 8 at 25% gives 6.
        isActive = true;
        SlowDownWithInitSpeed(Player.Instance.slowdownSpeedPercentage);
    }

    public Transform RefTrans { get { return mTransform; } }
    public bool IsActive { get { return isActive; } }

    public void SetLaserLight(bool active)
    {
        isLaserHit = active;
        // The laser particles are scaled to twice the sprite so they wrap the circle at any size.
        boundaryParticleTransform.localScale = mSprite.scale * 2;
        centerParticleTransform.localScale = mSprite.scale * 2;
        boundaryParticle.gameObject.SetActive(active);
        centerParticle.gameObject.SetActive(active);
        // The bonus particle keeps its own colour.
        Color bonusColor = bonusParticle.startColor;
        SetParticleColor(IntColor.parser(0, 192, 255));
        bonusParticle.startColor = bonusColor;
    }

    public void SetParticleColor(Color color)
    {
        bonusParticle.startColor = color;
        boundaryParticle.startColor = color;
        centerParticle.startColor = color;
    }

    public class IntColor
    {
        public static Color parser(int r, int g, int b)
        {
            return new Color(r / 255f, g / 255f, b / 255f);
        }
    }

    public float DistanceFrom(Transform origin)
    {
        // A signed vertical gap, not a distance: it is positive when the circle is above origin.
        return mTransform.position.y - origin.position.y;
    }
}
