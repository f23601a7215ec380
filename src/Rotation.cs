/*
 * Spins its object about z while enabled: Rotate sets the speed, enables the spin and shows the
 * object, and Stop disables the spin and hides it.
 */
using UnityEngine;

public class Rotation : MonoBehaviour
{
    public bool rotationEnable;

    public float speed { get; set; }

    private Vector3 rotation;

    private Quaternion quaternion;
    private Transform mTransform;

    private MeshRenderer mMeshRenderer;
    void Awake()
    {
        mTransform = transform;
        mMeshRenderer = GetComponent<MeshRenderer>();
    }


    private void Update()
    {
        if (rotationEnable && Time.timeScale == 1)
        {
            // Speed is degrees per frame, not per second, and the rotation pauses entirely
            // whenever timeScale is not exactly 1.
            rotation.z -= speed;
            quaternion.eulerAngles = rotation;
            mTransform.localRotation = quaternion;
        }
    }

    public float Width
    {
        get
        {
            // World-space bounds width, read from the MeshRenderer cached in Awake.
            return mMeshRenderer.bounds.size.x;
        }
    }

    public void Rotate(float speed)
    { 
        this.speed = speed;
        rotationEnable = true;
        gameObject.SetActive(true);
    }

    public void Stop()
    {
        rotationEnable = false;
        gameObject.SetActive(false);
    }
}
