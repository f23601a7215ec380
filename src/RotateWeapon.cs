/*
 * Weapon that shows and spins a Rotation motor while firing and hides it on stop, and fires a
 * symmetric fan of maxRays bullets around its own rotation. The fan width is a jittered
 * maxOpenAngle split into maxRays equal gaps, and the bullet sprite follows xDamageRatio.
 */
using UnityEngine;

public class RotateWeapon : Weapon
{
    public Rotation motor;

    public float rotateSpeed;

    public override void Fire()
    {
        motor.Rotate(rotateSpeed);
        base.Fire();
    }

    public override void StopFire()
    {
        motor.Stop();
        base.StopFire();
    }

    public void ChangeMotorSpeed(float speed)
    {
        // The speed is only stored; the motor picks it up on the next Fire.
        rotateSpeed = speed;
    }

    public override void SpawnBullet(Vector3 firePos)
    {
        float vibrateAngle = VibrateBeforeFire();

        float gapAngle = vibrateAngle / maxRays;
        int idx = 1;
        // This is an exact float compare: 1 gives Shot_0, 2 gives Shot_01, and every other ratio
        // gives Shot_02.
        if (xDamageRatio == 1)
        {
            bulletSpriteID = BulletSpriteID.Shot_0;
        }
        else if (xDamageRatio == 2)
        {
            bulletSpriteID = BulletSpriteID.Shot_01;
        }
        else
        {
            bulletSpriteID = BulletSpriteID.Shot_02;
        }

        // With an even count there is no centre bullet, so the innermost pair sits half a gap
        // either side of the axis and each later pair one gap further out.
        if (maxRays % 2 == 0)
        {
            // Example with maxRays 4 and gap g: i = 0 and 2 give offsets ±0.5g and ±1.5g, four
            // bullets in all.
            for (int i = 0; i < maxRays - 1; i += 2)
            {
                var q1 = mTransform.rotation;
                // The offset, in radians, is added straight to the quaternion's z component rather
                // than composed as an Euler rotation.
                q1.z += Mathf.Deg2Rad * -gapAngle * (idx - 0.5f);
                var q2 = mTransform.rotation;
                q2.z += Mathf.Deg2Rad * gapAngle * (idx - 0.5f);

                var bullet1 = TrashMan.spawn("Bullet", firePos, q1);
                var bullet2 = TrashMan.spawn("Bullet", firePos, q2);
                bullet1.GetComponent<Bullet>().Move(bulletSpeed, bulletSpriteID, weaponType, bulletColor);
                bullet2.GetComponent<Bullet>().Move(bulletSpeed, bulletSpriteID, weaponType, bulletColor);

                idx++;
            }
        }
        else
        {
            // Example with maxRays 5: i = 0 and 2 give pairs at ±g and ±2g, and bullet3 adds the
            // centre shot; with maxRays 1 only the centre bullet fires.
            for (int i = 0; i < maxRays - 2; i += 2)
            {
                var q1 = mTransform.rotation;
                q1.z += Mathf.Deg2Rad * -(gapAngle) * idx;
                var q2 = mTransform.rotation;
                q2.z += Mathf.Deg2Rad * (gapAngle) * idx;

                var bullet1 = TrashMan.spawn("Bullet", firePos, q1);
                var bullet2 = TrashMan.spawn("Bullet", firePos, q2);
                bullet1.GetComponent<Bullet>().Move(bulletSpeed, bulletSpriteID, weaponType, bulletColor);
                bullet2.GetComponent<Bullet>().Move(bulletSpeed, bulletSpriteID, weaponType, bulletColor);
                idx++;
            }
            var bullet3 = TrashMan.spawn("Bullet", firePos, mTransform.rotation);
            bullet3.GetComponent<Bullet>().Move(bulletSpeed, bulletSpriteID, weaponType, bulletColor);
        }
    }
}
