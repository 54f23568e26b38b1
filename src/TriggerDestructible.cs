/*
 * Counts break events from a list of destructibles and calls its manager when the count reaches
 * zero; Init must run first.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TriggerDestructible {

	[SerializeField] private List<Destructible> triggerDestrcutibles;
	[SerializeField] private uint minimuCount;

	private ITriggerManager manager;

	public void Init(ITriggerManager manager) {
		this.manager = manager;

		foreach (Destructible d in triggerDestrcutibles) {
			d.onBrokeEvent += DestructibleBroke;
		}
	}
	
	private void DestructibleBroke(Destructible destructible) {
		Debug.Log ("DestructibleBroke");
		// minimuCount is a uint: starting from 2, the second break fires OnTrigger, and a third
		// break wraps it to uint.MaxValue.
		minimuCount--;
		if (minimuCount == 0) {
			manager.OnTrigger();
		}
	}
}
