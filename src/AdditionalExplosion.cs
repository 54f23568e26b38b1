/*
 * When Explode is called, waits the configured delay, then spawns the pooled explosion effect and
 * applies radial damage and a shock wave at this object's position.
 */
using UnityEngine;

[System.Serializable]
public class AdditionalExplosion : MonoBehaviour {

	[SerializeField] private PhysicDamageRadius physicDamageRadius;
	[SerializeField] private ShockWave shockWave;
	[SerializeField] private GameObject explosionEffect;
	[SerializeField] private float delay;

	public void Explode() {
		// Apply is looked up by name, so renaming it breaks this call.
		Invoke("Apply", delay);
	}

	void Apply() {
		GameSingleton<SimplePoolManager>.Instance.Spawn(explosionEffect, transform.position);
		physicDamageRadius.Apply(transform.position, null);
		shockWave.Apply(transform.position);
	}
}
