/*
 * Pooled homing bullet armed by Seek. When lookAround is false it faces its target and flies to
 * it, exploding the target's Circle and itself on arrival; when true it orbits the target at
 * degreesPerSecond and keeps its collider on. Explosion and OnBecameInvisible despawn it, and
 * OnDespawn resets its state for the next spawn.
 */
using UnityEngine;



public class SeekBullet : PoolObject
{
    private Transform lookAtTarget;
    private Transform mTransform;
    private Vector3 direction;
    private bool mExploded;
    private bool mEnableSeek;
    private bool lookAround;
    private float speed = 10;
    private BoxCollider2D mBoxCollider2D;
    private tk2dSprite mSprite;
    public float degreesPerSecond = -65;
    public Transform center;
    Vector3 v = new Vector3();

    public LineRenderer lineRenderer;

    void Awake()
    {
        mTransform = transform;
        mBoxCollider2D = GetComponent<BoxCollider2D>();
        mSprite = GetComponent<tk2dSprite>();
    }

    public void Seek(Transform target, float speed, bool lookAround)
    {
        this.speed = speed;
        lookAtTarget = target;
        mEnableSeek = true;
        this.lookAround = lookAround;
        center = target;
        // Offset from the target, rotated each frame in orbit mode.
        v = mTransform.position - center.position;
        mBoxCollider2D.enabled = lookAround;
        ChangeSprite();
        ChangeColor();
    }

    private void ChangeSprite()
    {
    }

    private void ChangeColor()
    {
        mSprite.color = Color.white;
    }

    void Update()
    {
        // A deactivated target is dropped; direction then keeps its last value, so the bullet
        // flies straight on.
        if (lookAtTarget != null && !lookAtTarget.gameObject.activeSelf)
            lookAtTarget = null;

        if (!mEnableSeek || Time.timeScale != 1f)
        {
            return;
        }

        if (lookAtTarget != null)
        {
            direction = lookAtTarget.position - mTransform.position;
        }

        direction.Normalize();

        var angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;

        // Atan2 measures from +x, so subtracting 90 points the object's local +y along direction.
        mTransform.rotation = Quaternion.Euler(0f, 0f, angle - 90);

        if (!lookAround)
        {

            var target = mTransform.position + 10 * direction;
            if (lookAtTarget != null)
            {
                target = lookAtTarget.position;
            }
            // MoveTowards returns the target exactly once the bullet is within speed × deltaTime
            // of it, which is why the equality check below can succeed.
            mTransform.position =
                Vector3.MoveTowards(mTransform.position, target,
                    Time.deltaTime * speed);
            if (lookAtTarget != null && mTransform.position == lookAtTarget.position)
            {
                mEnableSeek = false;
                // The target must carry a Circle component.
                lookAtTarget.GetComponent<Circle>().Explosion(true);
                this.Explosion();
            }
        }
        else
        {
            // A negative degreesPerSecond, like the default -65, turns the offset clockwise about
            // z.
            v = Quaternion.AngleAxis(degreesPerSecond * Time.deltaTime, Vector3.forward) * v;
            mTransform.position = center.position + v;
        }
    }

    public void Explosion()
    {
        // This guard makes the bullet despawn only once per spawn.
        if (mExploded)
            return;

        mEnableSeek = false;
        mExploded = true;

        lookAtTarget = null;

        TrashMan.despawn(gameObject);
    }

    private void OnBecameInvisible()
    {
        if (gameObject.activeSelf)
            TrashMan.despawn(gameObject);
    }

    public override void OnDespawn()
    {
        lookAtTarget = null;
        mEnableSeek = false;

        mTransform.position = Vector3.zero;

        mExploded = false;
    }
}
