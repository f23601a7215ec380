using UnityEngine;

public class Test : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Only logs which object the particles hit.
    /// </summary>
    void OnParticleCollision(GameObject other)
    {
        Debug.Log("OnParticleCollision: " + other.name);
    }
}
