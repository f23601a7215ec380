/*
 * Flashes a GameObject on and off with DOTween for about a given time, ending with it shown.
 */
using DG.Tweening;
using UnityEngine;

public class Blinker : MonoBehaviour
{

    public static void Blink(GameObject go, float time, float blinkSpeed)
    {
        go.SetActive(false);
        // time 1 with blinkSpeed 0.3 gives ceil(3.33) = 4 toggles, and OnComplete then shows the
        // object.
        DOTween.Sequence().AppendInterval(blinkSpeed).AppendCallback(delegate ()
        {
            go.SetActive(!go.activeSelf);
        }).OnComplete(delegate () {
            go.SetActive(true);
        }).SetLoops(Mathf.CeilToInt(time / blinkSpeed));
    }

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}


}
