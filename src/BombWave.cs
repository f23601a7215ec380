/*
 * Pooled wave that flies along its up axis at the given speed with a fixed sprite; when it leaves
 * view it runs the caller's callback and returns to the TrashMan pool.
 */
using System;
using UnityEngine;

public class BombWave : PoolObject
{

    private Rigidbody2D mRigidbody2D;
    private Transform mTransform;
    private tk2dSprite mSprite;
    private Action callback;

    private void Awake()
    {
        mTransform = transform;
        mRigidbody2D = GetComponent<Rigidbody2D>();
        mSprite = GetComponent<tk2dSprite>();
    }
    public void Move(float speed, int bombType, Action callback)
    {

        this.callback = callback;
        mRigidbody2D.velocity = mTransform.up * speed;
        ChangeSprite(bombType);
        ChangeColor(Player.Instance.GetColor);
    }

    void ChangeColor(Color color)
    {
    }

    /// <summary>
    /// The callback runs each time the renderer becomes invisible, before the despawn.
    /// </summary>
    private void OnBecameInvisible()
    {
        if (callback != null)
        {
            callback();
        }
        if(gameObject.activeSelf)
          TrashMan.despawn(gameObject);
    }

    /// <summary>
    /// Clears motion and position so a reused wave stays still until Move is called.
    /// </summary>
    public override void OnDespawn()
    {
        mRigidbody2D.velocity = Vector2.zero;
        mTransform.position = Vector3.zero;
    }

    public void ChangeSprite(int type)
    {
        string spriteName = "bomb_forward";
        mSprite.SetSprite(spriteName);
    }


 
}
