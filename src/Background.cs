/*
 * A background piece that exposes its vertical position, moves only along y, and tells
 * ScreenMovement its index when it leaves every camera's view.
 */
using UnityEngine;

public class Background : MonoBehaviour
{
	private ScreenMovement screenMovement = null;

    private Transform mTransfrom = null;
	public int index { get; set; }
	void Awake ()
	{
		mTransfrom = transform;
		screenMovement = FindObjectOfType<ScreenMovement>();
	}

	public void RePosition(float YPos) {
		var pos = mTransfrom.position;
		pos.y = YPos;
		mTransfrom.position = pos;
	}

	private void OnBecameInvisible() {
		screenMovement.OnBackgroundInvisible(index);
	}

	public float YPos
	{
		get
		{
			return mTransfrom.position.y;
		}
	}
}
