using UnityEngine;

/// <summary>
/// A straight beam: each shot hits the nearest active circle in line above the player. colors holds
/// the cyan, yellow and red tiers, which the laser and point bonuses pick by index 0..2.
/// </summary>
public class LaserWeapon : Weapon
{
    public Color[] colors = { Color.cyan, Color.yellow, Color.red };

    public void ChangeColor(int index)
    {
        ChangeBulletColor(colors[index]);
    }

    public override void SpawnBullet(Vector3 firePos)
    {
        Circle target = null;
        Circle[] circles = Player.Instance.FindActiveCircles(0);
        for (int i = 0; i < circles.Length; i++)
        {
            Vector3 pos = circles[i].RefTrans.position;
            float halfWidth = circles[i].GetComponent<MeshRenderer>().bounds.size.x * 0.5f;
            if (pos.y > firePos.y && Mathf.Abs(pos.x - firePos.x) <= halfWidth
                && (target == null || pos.y < target.RefTrans.position.y))
            {
                target = circles[i];
            }
        }
        if (target != null)
        {
            target.OnGetHit(this);
        }
        if (enableSFx)
        {
            SoundManager.Instance.PlaySfx("laser_multiray", true);
        }
    }
}
