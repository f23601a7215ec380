/*
 * Locks onto a set of circles and explodes them after a delay. Fire marks each circle laser-lit,
 * which makes it ignore other hits, colours the lines and schedules ExplodeTargets. Meanwhile
 * Update draws a line from the player's fire position to each target. StopFire cancels the pending
 * explosion and hides the lines.
 */
using System.Collections;
using UnityEngine;

public class LaserMutilRays : Weapon
{
    public LineRenderer[] lineRenderers;
    public Color color;
    private Circle[] circles;
    private ArrayList laserLight = new ArrayList();


    private Transform[] targets;
    private bool paint;
    private bool isEnableFire;

    public override void StopFire()
    {
        base.StopFire();
        isEnableFire = false;
        CancelInvoke("ExplodeTargets");
        for (int i = 0; i < lineRenderers.Length; i++)
        {
            lineRenderers[i].enabled = false;
        }
        SoundManager.Instance.StopSfx("laser_multiray");
    }

    public override void Fire()
    {
        base.Fire();

    }

    public void Fire(Circle[] circles, float time)
    {
        gameObject.SetActive(true);
        this.circles = circles;
        targets = new Transform[circles.Length];
        for (int i = 0; i < circles.Length; i++)
        {
            targets[i] = circles[i].RefTrans;
            // While marked, a circle's OnGetHit returns early, so only the laser explodes it.
            circles[i].SetLaserLight(true);
        }
        paint = true;

        for (int i = 0; i < lineRenderers.Length; i++)
        {
            lineRenderers[i].startColor = color;
            lineRenderers[i].endColor = color;
        }
        isEnableFire = true;
        // ExplodeTargets runs after time seconds unless StopFire cancels it first.
        Invoke("ExplodeTargets", time);
        SoundManager.Instance.PlaySfx("laser_multiray", true);
    }

    private void ExplodeTargets()
    {
        paint = false;
        // Every circle passed to Fire explodes here, including any that had more targets than
        // there are lines to draw.
        for (int i = 0; i < circles.Length; i++)
        {
            circles[i].Explosion(true);
        }
        targets = null;
        gameObject.SetActive(false);
        SoundManager.Instance.StopSfx("laser_multiray");
    }

    void Update()
    {
        // While paused or not firing, the lines are left exactly as they were.
        if (Time.timeScale != 1 || !isEnableFire) return;
        if (targets == null || !paint)
        {
            for (int i = 0; i < lineRenderers.Length; i++)
            {
                lineRenderers[i].enabled = false;
            }
            laserLight.Clear();
            return;
        }

        for (int i = 0; i < targets.Length; ++i)
        {
            // Targets beyond the number of line renderers get no line drawn.
            if (i < lineRenderers.Length)
            {
                lineRenderers[i].enabled = true;
                mTransform.position = Player.Instance.FirePos;
                lineRenderers[i].SetPosition(0, Player.Instance.FirePos);
                lineRenderers[i].SetPosition(1, targets[i].position);
            }
        }

        if (targets.Length < lineRenderers.Length)
        {
            for (int i = targets.Length; i < lineRenderers.Length; i++)
                lineRenderers[i].enabled = false;
        }
    }
}
