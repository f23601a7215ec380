/*
 * Switches between drag and touch control. The choice lives in
 * PopupSystem.Instance.useTouchControl, is saved through GamePrefrence on each change, and is
 * mirrored in two sprites and two colliders.
 */
using UnityEngine;

public class ControlToggle : MonoBehaviour
{
    public UISprite ControlDrag;
    public UISprite ControlTouch;

    public BoxCollider ControlDragCol;
    public BoxCollider ControlTouchCol;

    private bool useDrag;

    private void Start()
    {
        useDrag = !PopupSystem.Instance.useTouchControl;
        UpdaeUI();
    }

    public void OnDragSelect()
    {
        useDrag = true;
        StateChange();
    }

    public void OnTouchSelect()
    {
        useDrag = false;
        StateChange();
    }

    private void StateChange()
    {
        PopupSystem.Instance.useTouchControl = !useDrag;
        GamePrefrence.SetBool(PreKey.UseTouchControl, PopupSystem.Instance.useTouchControl);
        UpdaeUI();
    }

    private void UpdaeUI()
    {
        ControlDrag.spriteName = string.Format("control_drag_{0}", (useDrag ? "act" : "dis"));
        ControlTouch.spriteName = string.Format("control_touch_{0}", (useDrag ? "dis" : "act"));
        // The selected option's collider is turned off and the other's on, so only the unselected
        // button can be pressed.
        ControlDragCol.enabled = !useDrag;
        ControlTouchCol.enabled = useDrag;
    }
}
