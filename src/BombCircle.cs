/*
 * Grows a circle collider's radius toward the object's x scale and drops it back to a tiny radius
 * each time it gets there; ScaleUp starts this after delayTunning seconds.
 */
using UnityEngine;

public class BombCircle : MonoBehaviour
{
    private CircleCollider2D mCircleCollider2D;
    private ParticleSystem mParticleSystem;
    private bool scaleUp;
    private float speed;
    private float targetRadius;
    public float delayTunning;
    public float lifeTimeMutiTunning;
	private Transform mTransform;

    private void Awake()
    {
		mTransform=transform;
        mCircleCollider2D = GetComponent<CircleCollider2D>();
        mParticleSystem = GetComponent<ParticleSystem>();

       
    }

    public void StartScaleUp()
    {
		targetRadius = mTransform.localScale.x;
        // Scale 2, lifetime 1 and multiplier 0.5 give 4 units per second, so each grow from the
        // tiny radius takes about 0.5 seconds.
        speed = targetRadius / (lifeTimeMutiTunning * mParticleSystem.startLifetime);
        scaleUp = true;
    }

    public void ScaleUp()
    {
        Invoke("StartScaleUp", delayTunning);

    }

    void Update()
    {
        if(scaleUp)
        {

            mCircleCollider2D.radius += Time.deltaTime * speed;
            if(mCircleCollider2D.radius >= targetRadius)
            {
                mCircleCollider2D.radius = 0.0001f;
            }

        }
    }


}
