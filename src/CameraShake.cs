using UnityEngine;

/// <summary>
/// Shakes the camera it sits on around its resting local position, by up to magnitude units, for
/// duration seconds of game time, holding still while time is frozen. A new call replaces the
/// running shake.
/// </summary>
public class CameraShake : MonoBehaviour
{
    private static CameraShake mInstance;
    private Transform mTransform;
    private Vector3 restPosition;
    private float remainTime;
    private float magnitude;

    public static CameraShake Instance
    {
        get { return mInstance; }
    }

    private void Awake()
    {
        mInstance = this;
        mTransform = transform;
        restPosition = mTransform.localPosition;
    }

    public void Vibrate(float duration, float magnitude)
    {
        remainTime = duration;
        this.magnitude = magnitude;
    }

    private void Update()
    {
        if (remainTime <= 0 || Time.deltaTime == 0)
        {
            return;
        }
        remainTime -= Time.deltaTime;
        if (remainTime <= 0)
        {
            mTransform.localPosition = restPosition;
            return;
        }
        mTransform.localPosition = restPosition + new Vector3(Random.Range(-magnitude, magnitude), Random.Range(-magnitude, magnitude), 0);
    }
}
