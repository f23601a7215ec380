/*
 * Destroys its object lifeTime seconds, in scaled time, after Start begins.
 */
using UnityEngine;
using System.Collections;

public class DecalDestroyer : MonoBehaviour
{
    public float lifeTime = 5f;

    IEnumerator Start()
    {
        yield return new WaitForSeconds(lifeTime);

        Destroy(gameObject);
    }
}
