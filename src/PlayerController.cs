using UnityEngine;

/// <summary>
/// Moves the player sideways by the control saved with ControlToggle: drag moves it by the finger's
/// movement, touch sends it toward the touched point. It stays on screen. On a first-run game the
/// first input hides the drag hand and starts the game. Input is ignored while the 2D Toolkit UI
/// camera is off, as it is under the pause popup.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public float touchSpeed = 15f;

    private Transform mTransform;
    private MeshRenderer mMeshRenderer;
    private Camera mCamera;
    private tk2dUICamera uiCamera;
    private float lastPointerX;

    private void Awake()
    {
        mTransform = transform;
        mMeshRenderer = GetComponent<MeshRenderer>();
    }

    private void Start()
    {
        Lean.Touch.LeanTouch.GetCamera(ref mCamera);
        uiCamera = FindObjectOfType<tk2dUICamera>();
    }

    private void Update()
    {
        if (!Input.GetMouseButton(0) || (uiCamera != null && !uiCamera.enabled))
        {
            return;
        }
        if (PopupSystem.Instance.isTutorialTouch)
        {
            PopupSystem.Instance.isTutorialTouch = false;
            PopupSystem.Instance.HideDragHand();
            PopupSystem.Instance.EnableGame();
        }
        float pointerX = mCamera.ScreenToWorldPoint(Input.mousePosition).x;
        Vector3 pos = mTransform.position;
        if (PopupSystem.Instance.useTouchControl)
        {
            pos.x = Mathf.MoveTowards(pos.x, pointerX, touchSpeed * Time.unscaledDeltaTime);
        }
        else if (!Input.GetMouseButtonDown(0))
        {
            pos.x += pointerX - lastPointerX;
        }
        lastPointerX = pointerX;
        float halfView = mCamera.orthographicSize * mCamera.aspect - mMeshRenderer.bounds.size.x * 0.5f;
        float center = mCamera.transform.position.x;
        pos.x = Mathf.Clamp(pos.x, center - halfView, center + halfView);
        mTransform.position = pos;
    }
}
