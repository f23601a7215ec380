/*
 * Pooled pickup that falls at a fixed speed once SetBonus gives it a type, and is consumed on its
 * first trigger contact or returned to the pool when it leaves view. A Weapon pickup raises the
 * player's bullet level, heals, refreshes the base weapon and may fire the random ray weapon. Any
 * other type shows its name, updates the popup and is applied through Player.ApplyBonus.
 * RandomBonusType draws a type with Weapon about 70% of the time, and sprite and display names
 * come from per-type switches.
 */
using System;
using UnityEngine;

public class Bonus : PoolObject
{
    private Transform mTransform;
    private tk2dSprite mSprite;
    private Rigidbody2D mRigidbody2D;
    /// <summary>
    /// Fall speed in units per second that Move applies straight down.
    /// </summary>
    private const float moveSpeed = 2f;
    BonusType bonusType;
    BulletType bulletType;
    private float xDamageRatio;
    /// <summary>
    /// Set at the start of GetBonus and cleared only in OnDespawn, so an Enter and a Stay in the
    /// same contact apply the bonus once.
    /// </summary>
    private bool isBonusGot;


    private void Awake()
    {
        mTransform = transform;
        mSprite = GetComponent<tk2dSprite>();
        mRigidbody2D = GetComponent<Rigidbody2D>();
    }


    /// <summary>
    /// Clears the pickup flag so the pooled object can be collected again after its next spawn.
    /// </summary>
    public override void OnDespawn()
    {
        isBonusGot = false;
    }
    /// <summary>
    /// Any overlapping collider counts as a pickup; no tag or layer is checked here.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        if(isBonusGot) {return;}
        GetBonus(col);
    }
    /// <summary>
    /// Stay repeats the check so an overlap that persists still leads to a pickup, and the flag
    /// makes every repeat after the first return early.
    /// </summary>
    private void OnTriggerStay2D(Collider2D col)
    {
        if (isBonusGot) { return; }
        GetBonus(col);
    }

    void Move()
    {
        mRigidbody2D.velocity = Vector2.down * moveSpeed;
    }

    private void GetBonus(Collider2D col)
    {
        // Set first, before the effects, so later trigger calls on this object return early.
        isBonusGot = true;

        switch (bonusType)
        {
            case BonusType.Weapon:
                // The bullet level steps from 0 straight to 2, otherwise by one, and is capped at
                // 19: 0 gives 2, 5 gives 6, and 19 gives 20, which is then cut back to 19.
                if (bulletType == BulletType.NormalBullet)
                {
                    // tiến thêm một cấp đạn
                    if (Player.Instance.currentBulletIndex == 0)
                        Player.Instance.currentBulletIndex = 2;
                    else
                        Player.Instance.currentBulletIndex++;

                    if (Player.Instance.currentBulletIndex >= 20)
                        Player.Instance.currentBulletIndex = 19;
                }

                //nhận item máu hoặc super power
                if(!GameManager.Instance.PowerUp(1))
                {
                    // When GameManager.PowerUp(1) returns false, the HP text appears only if
                    // HeathUp reports true.
                    if (Player.Instance.HeathUp(Player.HP_BONUS, Color.green))
                        Util.SpinUpText(Player.Instance.FirePos, string.Format("+{0}HP", Player.HP_BONUS));
                }
                else
                {
                    // When PowerUp(1) returns true, health is still raised but no HP text is
                    // shown.
                    Player.Instance.HeathUp(Player.HP_BONUS, Color.green);
                }
                // update lại súng đạn thường

                if(Player.Instance.bonusType!=BonusType.SuperWeapon)
                    Player.Instance.ChangeBaseWeaponLevel(Player.Instance.currentBulletIndex);

                // The random ray weapon fires on pickup only while no special bonus is firing.
                if(!Player.Instance.IsSpecialBonusFiring())
                Player.Instance.randomRayWeapon.Fire();

                break;
            // Every type other than Weapon shows its GetName text over the fire position, updates
            // the popup and hands the type to Player.ApplyBonus; Weapon never reaches GetName,
            // which has no entry for it.
            default:
                Util.SpinUpText(Player.Instance.FirePos, GetName(), 2);
                PopupSystem.Instance.UpdateBonus(bonusType);
                Player.Instance.ApplyBonus(bonusType);
                break;
        }

        // Both paths refresh the sprite and play the pickup sound before the object goes back to
        // the pool.
        ChangeSprite();
        SoundManager.Instance.PlaySfx("get_bonus");

        // Despawns only while active, so an object already returned to the pool is not handed back
        // again.
        if (gameObject.activeSelf)
            TrashMan.despawn(gameObject);

    }





    public void ChangeSprite()
    {
        mSprite.SetSprite(GetBonusSprite(bonusType));
    }

    /// <summary>
    /// Maps each bonus type to a sprite name, and several types share one: all three laser levels
    /// use b_laser_bullet, and SuperWeapon shares the x-damage sprite with X2, X5 and X10 Power.
    /// </summary>
    public static string GetBonusSprite(BonusType bonusType)
    {
        switch (bonusType)
        {
            case BonusType.MagicCircle:
                return "b_bomb_circle";
            case BonusType.Rocket:
                return "b_bomb_circle_move_up";
            case BonusType.Bloom:
                return "b_bomb_wave";
            case BonusType.LaserBulletX10:
                return "b_laser_bullet";
            case BonusType.LaserBulletX2:
                return "b_laser_bullet";
            case BonusType.LaserBulletX5:
                return "b_laser_bullet";
            case BonusType.Lightning:
                return "b_laser_multi_ray";
            case BonusType.X5Power:
                return "b_power_x_damage";
            case BonusType.X10Power:
                return "b_power_x_damage";
            case BonusType.X2Power:
                return "b_power_x_damage";
            case BonusType.Shield:
                return "b_protect_ring";
            case BonusType.RotateBulletX2:
                return "b_rotate_bullet";
            case BonusType.RotateBulletX3:
                return "b_rotate_bullet";
            case BonusType.RotateBulletX5:
                return "b_rotate_bullet";
            case BonusType.Saw:
                return "b_saw";
            case BonusType.SeekBullet:
                return "b_seek_bullet";
            case BonusType.Slowdown30Percentage:
                return "b_slow_down_speed";
            case BonusType.Slowdown60Percentage:
                return "b_slow_down_speed";
            case BonusType.SuperFastBullet180:
                return "b_super_fast_bullet_180";
            case BonusType.SuperFastBullet30:
                return "b_super_fast_bullet_30";
            case BonusType.SuperFastBullet360:
                return "b_super_fast_bullet_360";
            case BonusType.Weapon:
                return "b_power_up";
            case BonusType.SuperWeapon:
                return "b_power_x_damage";
            case BonusType.X2Point:
            case BonusType.X3Point:
            case BonusType.X5Point:
                return "b_power_x_point";
            case BonusType.NuclearBomb:
                return "b_power_nuclear_bomb";
            case BonusType.IceWeapon:
                return "b_power_ice_weapon";
            // Any type without a case gets the placeholder sprite name.
            default:
                return "b_bonus_none";
        }
    }

    /// <summary>
    /// A bonus that falls out of view without being collected goes back to the pool.
    /// </summary>
    private void OnBecameInvisible()
    {
        if(gameObject.activeSelf)
            TrashMan.despawn(gameObject);
    }

    /// <summary>
    /// Builds the weighted table again on every call and draws one slot from it with equal odds.
    /// </summary>
    public static BonusType RandomBonusType()
    {
        // The list holds 27 types, so weaponBonusCount is ceil(27 × 70 / 30) = 63 and the table
        // has 90 slots: Weapon comes up 63 times in 90 (70%) and each special type 1 in 90. Adding
        // a type here changes both counts.
        BonusType[] specialBonusTypes =
        {
            // đạn bay nhanh, tốc độ đạt 30 
             BonusType.SuperFastBullet30,
            // đạn bay nhanh,tốc độ đạt 180
             BonusType.SuperFastBullet180,
             // đạn bay nhanh,tốc độ đạt 360
             BonusType.SuperFastBullet360,
            // đạn thông minh
             BonusType.SeekBullet,
            // cưa máy
             BonusType.Saw,
            // lá chắn
             BonusType.Shield,
            // tia đa phương hướng
             BonusType.Lightning,
            // circle đạn
             BonusType.MagicCircle,
            // rocket
             BonusType.Rocket,
            // bloom nổ đạn về phía trước
             BonusType.Bloom,
            // x5 damage
             BonusType.X5Power,
            // x10 damage
             BonusType.X10Power,
            // x2 damage
             BonusType.X2Power,
            // tia laser
             BonusType.LaserBulletX2,
             BonusType.LaserBulletX5,
             BonusType.LaserBulletX10,
            // đạn xoáy
             BonusType.RotateBulletX2,
             BonusType.RotateBulletX3,
             BonusType.RotateBulletX5,
            // súng mạnh, không bị ảnh hưởng bởi bullet
             BonusType.SuperWeapon,
            // chậm
             BonusType.Slowdown30Percentage,
             BonusType.Slowdown60Percentage,
            // x2,x3,x5 point
             BonusType.X2Point,
             BonusType.X3Point,
             BonusType.X5Point,
            // freeze
             BonusType.IceWeapon,
            // nuclear bomb
             BonusType.NuclearBomb,

        };


        // convert danh sách bonus thành mảng tỉ lệ phần trăm

        // 30% là tỉ lệ lượm bonus specialBonusTypes
        // 70% là tỉ lệ lượm Weapon, một loại bonus đặc biệt hỗ trợ người chơi trở nên mạnh hơn.
        int weaponBonusCount = Mathf.CeilToInt(specialBonusTypes.Length * 70.0f / 30.0f);

        // tạo mảng
        BonusType[] startBonusTypes = new BonusType[weaponBonusCount + specialBonusTypes.Length];

        // fill data trên mảng
        for (int i = 0; i < startBonusTypes.Length; i++)
        {

            //30% là data của specialBonusTypes
            //70% là loại bonus weapon
            if (i < specialBonusTypes.Length)
                startBonusTypes[i] = specialBonusTypes[i];
            else
                startBonusTypes[i] = BonusType.Weapon;

        }



        // random ra loại bonus
        // Random.Range with int bounds excludes the upper bound, so every slot is reachable and
        // none is out of range.
        return startBonusTypes[UnityEngine.Random.Range(0, startBonusTypes.Length)];
    }


    /// <summary>
    /// Sets the type and sprite and starts the fall, so it must be called after each spawn to give
    /// the pickup its look and motion.
    /// </summary>
    public void SetBonus(BonusType bonusType)
    {
        this.bonusType = bonusType;
        ChangeSprite();
        Move();
    }

    /// <summary>
    /// Display name shown on pickup; types with no case, Weapon among them, give an empty string.
    /// </summary>
    public string GetName()
    {
        switch (bonusType)
        {
            case BonusType.MagicCircle:
                return "Magic Circle";
            case BonusType.Bloom:
                return "Bloom";
            case BonusType.Rocket:
                return "Rocket";
            case BonusType.LaserBulletX2:
                return "Cyan Laser";
            case BonusType.LaserBulletX5:
                return "Yellow Laser";
            case BonusType.LaserBulletX10:
                return "Red Laser";
            case BonusType.Lightning:
                return "Lightning";
            case BonusType.RotateBulletX2:
                return "Cyan Rotation";
            case BonusType.RotateBulletX3:
                return "Yellow Rotation";
            case BonusType.RotateBulletX5:
                return "Red Rotation";
            case BonusType.Saw:
                return "Saw Blades";
            case BonusType.SeekBullet:
                return "Seeker";
            case BonusType.Slowdown30Percentage:
                return "Slow Down 30%";
            case BonusType.Slowdown60Percentage:
                return "Slow Down 60%";
            case BonusType.SuperWeapon:
                return "Super Power";
            case BonusType.SuperFastBullet30:
                return "Night Devil";
            case BonusType.SuperFastBullet180:
                return "Green Arrow";
            case BonusType.SuperFastBullet360:
                return "Terminator";
            case BonusType.X2Power:
                return "X2 Power";
            case BonusType.X5Power:
                return "X5 Power";
            case BonusType.X10Power:
                return "X10 Power";
            case BonusType.IceWeapon:
                return "Freeze";
            case BonusType.X2Point:
                return "X2 Point";
            case BonusType.X3Point:
                return "X3 Point";
            case BonusType.X5Point:
                return "X5 Point";
            case BonusType.NuclearBomb:
                return "Nuclear Bomb";
            case BonusType.Shield:
                return "Shield";
            default:
                return string.Empty;

        }
    }

}
