/*
 * Arms a trigger at Start and, once it fires, detonates every AdditionalExplosion on this object
 * or its children.
 */
using UnityEngine;

[System.Serializable]
public class AdditionalExplosionManager : MonoBehaviour, ITriggerManager {
	[SerializeField] private TriggerDestructible triggerDestructible;

	private AdditionalExplosion[] explosions;

	void Start() {
		triggerDestructible.Init (this);
		// Gathered when Start runs, so explosions added later are not included.
		explosions = GetComponentsInChildren<AdditionalExplosion> ();
	}

	public void OnTrigger() {
		foreach (AdditionalExplosion e in explosions) {
			e.Explode();
		}
	}
}
