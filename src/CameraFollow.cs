/*
 * Moves the attached camera after a target transform in 2D. Each frame, on each axis separately,
 * it eases toward the target only when the gap exceeds that axis's margin, then clamps the result
 * into the box from minXAndY to maxXAndY. The target is found by the "Player" tag in Awake and can
 * be swapped with ChangeTarget, while z keeps the camera's starting depth.
 */
using UnityEngine;
using JetBrains.Annotations;
public class CameraFollow : MonoBehaviour
{
    public Vector2 maxXAndY;
    public Vector2 minXAndY;
    public float xMargin = 1f;
    public float yMargin = 1f;
    public float xSmooth = 8f;
    public float ySmooth = 8f;

    private Transform playerTransform;

    private Transform camTransform;

    private float targetX;

    private float targetY;

    private Vector3 cameraPos;

    private Vector3 playerPos;

    private Vector3 updatedPos = Vector3.zero;

    private float distance;

    void Awake()
    {
        // An object tagged "Player" must exist when Awake runs, or reading .transform fails.
        playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
        camTransform = transform;
        updatedPos.z = camTransform.position.z;
    }

    public void ChangeTarget(Transform newTarget)
    {
        playerTransform = newTarget;
    }

    bool CheckXMargin()
    {
        return Mathf.Abs(camTransform.position.x - playerTransform.position.x) > xMargin;
    }
    bool CheckYMargin()
    {
        return Mathf.Abs(camTransform.position.y - playerTransform.position.y) > yMargin;
    }

    void Update()
    {
        {
            cameraPos = camTransform.position;
            playerPos = playerTransform.position;

            targetX = cameraPos.x;
            targetY = cameraPos.y;

            distance = (cameraPos.x - playerPos.x);

            // This is the same test as |distance| > xMargin, so inside the margin the camera holds
            // still on that axis. The Lerp factor is xSmooth × deltaTime, e.g. 8 × 0.016 ≈ 0.13 of
            // the gap per frame, and Mathf.Lerp clamps it at 1.
            if (distance > 0 ? distance > xMargin : distance < -xMargin)
            {
                targetX = Mathf.Lerp(cameraPos.x, playerPos.x, xSmooth * Time.deltaTime);
            }

            distance = (cameraPos.y - playerPos.y);
            if (distance > 0 ? distance > yMargin : distance < -yMargin)
            {
                targetY = Mathf.Lerp(cameraPos.y, playerPos.y, ySmooth * Time.deltaTime);
            }

            targetX = targetX < minXAndY.x ? minXAndY.x : targetX > maxXAndY.x ? maxXAndY.x : targetX;
            targetY = targetY < minXAndY.y ? minXAndY.y : targetY > maxXAndY.y ? maxXAndY.y : targetY;

            updatedPos.x = targetX;
            updatedPos.y = targetY;
        }

        camTransform.position = updatedPos;
    }
}
