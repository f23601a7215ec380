/*
 * Pooled floating text: SpinUp sets the text and moves it up one local unit over duration, then
 * fades its alpha to 0 over 0.4 s and despawns it after the same 0.4 s.
 */
using DG.Tweening;
using UnityEngine;

public class SpinNumber : PoolObject
{
    private tk2dTextMesh text;

    private Color initColor;
    private Transform mTransform;
    void Awake()
    {
        mTransform = transform;
        text = GetComponent<tk2dTextMesh>();
        initColor = text.color;
    }

    public void SpinUp(string content, float size, Color color, float duration)
    {
        // Alpha is forced to 1 whatever color is passed in.
        color.a = 1f;
        text.color = color;
        text.scale = new Vector3(size, size, size);
        SpinUp(content, duration);
    }
    public void SpinUp(string content, float duration)
    {
        text.text = content;
        DOTween.Sequence().Append(
            mTransform.DOLocalMoveY(mTransform.localPosition.y + 1f, duration))
            .AppendCallback(() =>
            {
                Color col = text.color;
                col.a = 0;
                float t = 0.4f;
                DOTween.To(() => text.color, color => text.color = color, col, t);
                if (gameObject.activeSelf)
                    TrashMan.despawnAfterDelay(gameObject, t);
            });
    }

    public override void OnDespawn()
    {
        // Restores the colour captured in Awake so the faded alpha does not carry into the next
        // spawn.
        text.color = initColor;
    }


}
