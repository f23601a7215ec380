/*
 * Pooled shot that flies along its up axis with a color, sprite, weapon tag and hitbox set by
 * Move, and returns to the TrashMan pool on its first trigger contact or when it leaves view. The
 * exploded flag limits that despawn to once per use until OnDespawn clears it. OnDespawn also
 * turns back on the collider that DisableCollider switches off.
 */
using UnityEngine;

public class Bullet : PoolObject
{
    private Rigidbody2D mRigidbody2D;
    private Transform mTransform;
    private bool exploded;
    private tk2dSprite mSprite;
    private BoxCollider2D mBoxCollider2D;

    /// <summary>
    /// True from Move until the bullet first leaves view; OnDespawn does not reset it.
    /// </summary>
    private bool isVisible = false;

    private void Awake()
    {
        mTransform = transform;
        mRigidbody2D = GetComponent<Rigidbody2D>();
        mSprite = GetComponent<tk2dSprite>();
        mBoxCollider2D = GetComponent<BoxCollider2D>();



    }

    /// <summary>
    /// Any overlapping collider explodes the shot; Stay covers contacts that persist, and the flag
    /// stops repeats.
    /// </summary>
    public void OnTriggerEnter2D(Collider2D col)
    {
        if (exploded) return;
        Explosion();
    }

    public void OnTriggerStay2D(Collider2D col)
    {
        if (exploded) return;
        Explosion();
    }

    /// <summary>
    /// The guard also covers direct calls, so repeated calls despawn the shot only once.
    /// </summary>
    public void Explosion()
    {
        if (exploded) return;
        exploded = true;
        TrashMan.despawn(gameObject);


    }

    /// <summary>
    /// The collider stays off until OnDespawn turns it back on for the next use.
    /// </summary>
    public void DisableCollider()
    {

        mBoxCollider2D.enabled = false;
    }

    public void Move(float speed, BulletSpriteID bulletSpriteID, WeaponType weaponType, Color color)
    {
        mRigidbody2D.velocity = mTransform.up * speed;
        isVisible = true;
        mSprite.color = color;
        ChangeTag(weaponType);
        ChangeSprite(bulletSpriteID);
        // Runs after ChangeSprite so the box takes the new sprite's size.
        Resize();
    }

    /// <summary>
    /// Weapon types without a case leave the tag as it was, which on a pooled object may be the tag
    /// from its previous use, since OnDespawn does not reset it.
    /// </summary>
    void ChangeTag(WeaponType weaponType)
    {


        switch (weaponType)
        {
            case WeaponType.DevideRay:
                gameObject.tag = "WeaponDivide";
                break;
            case WeaponType.Laser:
                gameObject.tag = "WeaponLaser";
                break;
            case WeaponType.MultiLaser:
                gameObject.tag = "WeaponMutilLaser";
                break;
            case WeaponType.RandomRay:
                gameObject.tag = "WeaponRandomRays";
                break;
            case WeaponType.Rotate:
                gameObject.tag = "WeaponRotate";
                break;
            case WeaponType.Seek:
                gameObject.tag = "WeaponSeek";
                break;
        }
    }

    /// <summary>
    /// Stops motion but leaves the shot active and collidable.
    /// </summary>
    public void StopMove()
    {
        mRigidbody2D.velocity = Vector2.zero;
    }

    private void OnBecameInvisible()
    {
        isVisible = false;
        if(gameObject.activeSelf)
          TrashMan.despawn(gameObject);
    }

    /// <summary>
    /// Readies the pooled object for reuse: the collider goes back on, motion and position are
    /// cleared, and the explode guard is reset.
    /// </summary>
    public override void OnDespawn()
    {
        mBoxCollider2D.enabled = true;
        mRigidbody2D.velocity = Vector2.zero;
        mTransform.position = Vector3.zero;
        exploded = false;
    }

    /// <summary>
    /// Overload taking a bonus type, which Move does not use; Weapon and unlisted types get shot_1,
    /// and the three rotate bonuses share shot_0 with SeekBullet.
    /// </summary>
    public void ChangeSprite(BonusType bonusType)
    {
        string spriteName = "shot_1";
        switch (bonusType)
        {
            case BonusType.Weapon:
                spriteName = "shot_1";
                break;
            case BonusType.SeekBullet:
                spriteName = "shot_0";
                break;
            case BonusType.SuperFastBullet30:
                spriteName = "shot_6";
                break;
            case BonusType.SuperFastBullet180:
                spriteName = "shot_2";
                break;
            case BonusType.SuperFastBullet360:
                spriteName = "shot_5";
                break;
            case BonusType.Rocket:
                spriteName = "shot_4";
                break;
            case BonusType.RotateBulletX2:
            case BonusType.RotateBulletX3:
            case BonusType.RotateBulletX5:
                spriteName = "shot_0";
                break;
        }

        mSprite.SetSprite(spriteName);
    }
	/// <summary>
	/// IDs without a case fall back to shot_1.
	/// </summary>
	public void ChangeSprite(BulletSpriteID bulletSpriteID)
	{
		string spriteName = "shot_1";
		switch (bulletSpriteID)
		{
          case BulletSpriteID.Shot_0:
              spriteName = "shot_0";
              break;
          case BulletSpriteID.Shot_1:
              spriteName = "shot_1";
              break;
          case BulletSpriteID.Shot_2:
              spriteName = "shot_2";
              break;
		  case BulletSpriteID.Shot_3:
			  spriteName = "shot_3";
			  break;
		  case BulletSpriteID.Shot_4:
			  spriteName = "shot_4";
			  break;
		  case BulletSpriteID.Shot_5:
			  spriteName = "shot_5";
			  break;
		  case BulletSpriteID.Shot_6:
			  spriteName = "shot_6";
			  break;
		  case BulletSpriteID.Shot_01:
			  spriteName = "shot_01";
			  break;
		   case BulletSpriteID.Shot_02:
			  spriteName = "shot_02";
			  break;
		   case BulletSpriteID.Shot_8:
			  spriteName = "shot_8";
			  break;

		}

		mSprite.SetSprite(spriteName);
	}

    void Resize()
    {
        // Uses the sprite's local bounds, so the box matches whichever sprite is set whatever the
        // shot's rotation or scale.
        mBoxCollider2D.size = mSprite.GetBounds().size;
    }

    /// <summary>
    /// Reports the flag that Move sets and OnBecameInvisible clears.
    /// </summary>
    public bool IsVisible()
    {
        return isVisible;
    }
}
