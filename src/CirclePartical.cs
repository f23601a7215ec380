/*
 * Explosion effect taken from a pool. OnSpawn applies emission 10 and the player's colour, and
 * Circle.Explosion then calls ChangeColor with its own rate and colour.
 */
using UnityEngine;

public class CirclePartical : PoolObject {
	public ParticleSystem shockWaveParticleSystem;

    private ParticleSystem mParticleSystem;

    private void Awake()
    {
        mParticleSystem = GetComponent<ParticleSystem>();
    }

    public void ChangeColor(int rate, Color color)
    {
        mParticleSystem.startColor = color;
        shockWaveParticleSystem.startColor = color;
        mParticleSystem.emissionRate = rate;
    }

    public override void OnSpawn()
    {
        ChangeColor(10, Player.Instance.GetColor);
    }
	
}
