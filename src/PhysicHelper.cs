/*
 * Collision helpers: a static map keyed by GameObject instance ID lets registered ICollisionHelper
 * objects supply a body's last velocity, which the collision force formula prefers over the
 * current one. A scene singleton behaviour wakes queued rigidbodies on two consecutive frames,
 * then drops them.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Physic helper.
/// </summary>
public class PhysicHelper
{
	public class WakeUpBehavior : SceneSingleton<PhysicHelper.WakeUpBehavior> {

		class Trigger {
			private Rigidbody2D r;
			public short count;
			public Trigger(Rigidbody2D r) {
				this.r = r;
				// Each trigger wakes its body on two Update calls before removal; a destroyed body
				// still counts down.
				this.count = 2;
			}

			public void Update() {
				if (r != null) {
					r.WakeUp ();
				}
				count--;
			}
		}

		private List<Trigger> triggers = new List<Trigger>();
		private List<Trigger> finishedTriggers = new List<Trigger> ();
		public WakeUpBehavior() {}

		public void AddTrigger(Rigidbody2D r) {
			triggers.Add (new Trigger(r));
		}

		void Update() {
			finishedTriggers.Clear ();
			for (int i = 0; i < triggers.Count; i++) {
				triggers [i].Update ();
				if (triggers [i].count == 0) {
					finishedTriggers.Add (triggers [i]);
				}
			}

			// Removal happens after the loop so the list isn't changed while being indexed.
			for (int i = 0; i < finishedTriggers.Count; i++) {
				triggers.Remove (finishedTriggers [i]);
			}
		}
	}


	private static Dictionary<int, ICollisionHelper> map = new Dictionary<int, ICollisionHelper> ();

	public PhysicHelper ()
	{
	}

	public static float CalculateCollisionForce(Collision2D collision, Vector2 lastVelocity, Rigidbody2D rigidbody2D) {
		float force = 0f;

		if (collision.rigidbody != null) {
			float collissionLastVelocity = GetLastVelocity(collision.rigidbody).magnitude;
			// The other body's term counts only at last speed 1 or more: mass 2, relative speed 3,
			// last speed 1.5 give 9, plus mass 1 * 3 * last speed 2 = 6, so 15 * 0.005 = 0.075.
			if (collissionLastVelocity >= 1f) {
				force = collision.rigidbody.mass * collision.relativeVelocity.magnitude * collissionLastVelocity;
			}
                
			force += rigidbody2D.mass * collision.relativeVelocity.magnitude * lastVelocity.magnitude;
		} else {
			force = rigidbody2D.mass * collision.relativeVelocity.magnitude * collision.relativeVelocity.magnitude;
		}

		return force * 0.005f;
	}

	public static Vector2 GetLastVelocity(Rigidbody2D rigidbody2D) {
		if (map.ContainsKey(rigidbody2D.gameObject.GetInstanceID())) {
			return map[rigidbody2D.gameObject.GetInstanceID()].GetLastVelocity();
		}
		return rigidbody2D.velocity;
	}

	public static void ShareInfos(ICollisionHelper iCollisionHelper) {
		// Dictionary.Add throws if the same GameObject is registered twice, so Remove must come
		// before registering again.
		map.Add(iCollisionHelper.GetGameObjectInstanceID(), iCollisionHelper);
	}

	public static void Remove(ICollisionHelper iCollisionHelper) {
		map.Remove (iCollisionHelper.GetGameObjectInstanceID ());
	}

	public static void TriggerWakeUp(Rigidbody2D rigidbody2D) {
		rigidbody2D.WakeUp();
	}
}
