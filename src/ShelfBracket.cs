/*
 * Holds a static bracket in place by welding its two connected pieces with a FixedJoint2D,
 * parenting itself to the first one and keeping its own colliders from hitting either piece. Awake
 * builds the joint and subscribes Broke to the break events of both pieces and of the bracket
 * itself. When a Wall holding a piece breaks, TriggerRefresh drops the joint, LateUpdate rebuilds
 * it, and FixedUpdate then re-applies the collision ignores. If the joint is gone at any other
 * time, LateUpdate breaks the bracket, and Broke tears everything down.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Destructible))]
public class ShelfBracket : MonoBehaviour {

	
	[SerializeField] private Destructible firstConnected;
	[SerializeField] private Destructible secondConnected;

	[HideInInspector] private Destructible myDestructible;
	private FixedJoint2D fixedJoint2D;
	private bool triggerRefresh = false;
	private bool collisionsIgnored = false;

	private Vector2 localPosition;

	private HashSet<Collider2D> ignoredColliders = new HashSet<Collider2D>();

	// Use this for initialization
	void Awake () {
		// A disabled bracket skips all setup, so it builds no joint and subscribes to no events.
		if (!enabled)
			return;

		myDestructible = GetComponent<Destructible> ();
		myDestructible.Rigidbody2D.bodyType = RigidbodyType2D.Static;
		// Children's colliders are included, and both IgnoreCollisions and ClearIgnoredCollisions
		// loop over this array.
		myDestructible.colliders2D = GetComponentsInChildren<Collider2D> ();

		CreateJoin ();

		// The offset recorded here is restored in LateUpdate each frame while the joint exists.
		transform.parent = firstConnected.transform;
		localPosition = transform.localPosition;

		firstConnected.onBrokeEvent += Broke;
		secondConnected.onBrokeEvent += Broke;
		myDestructible.onBrokeEvent += Broke;
	}

	/// <summary>
	/// Creates the joint.
	/// </summary>
	private void CreateJoin() {
		// Bricks inside a Wall have their collider disabled and their body kinematic, so the joint
		// is placed on the wall's body instead of the brick's.
		Wall w = firstConnected.GetComponentInParent<Wall> ();
		if (w != null) {
			fixedJoint2D = w.gameObject.AddComponent<FixedJoint2D> ();
			// A wall break regroups its bricks, so the joint has to be rebuilt against the new
			// bodies.
			w.onBrokeEvent += TriggerRefresh;
		}
		else {
			fixedJoint2D = firstConnected.gameObject.AddComponent<FixedJoint2D> ();
		}
		
		Wall w2 = secondConnected.GetComponentInParent<Wall> ();
		if (w2 != null) {
			fixedJoint2D.connectedBody = w2.Rigidbody2D;
			w2.onBrokeEvent += TriggerRefresh;
		} else {
			fixedJoint2D.connectedBody = secondConnected.Rigidbody2D;
		}
		
		
		// Anchors are each side's place in its body: the brick's local position inside a wall,
		// else the brick's own origin.
		fixedJoint2D.anchor = w != null ? (Vector2)firstConnected.transform.localPosition : Vector2.zero;
		fixedJoint2D.connectedAnchor = w2 != null ? (Vector2)secondConnected.transform.localPosition : Vector2.zero;
		// Turned off so the anchors set above are kept.
		fixedJoint2D.autoConfigureConnectedAnchor = false;
		
		fixedJoint2D.enableCollision = false;
		
		// Breakable brackets snap at the average of both pieces' limits; for example, torques of
		// 10 and 30 give 20.
		if (myDestructible.IsBreakable) {
			fixedJoint2D.breakTorque = (firstConnected.materialProperties.BreakTorque + secondConnected.materialProperties.BreakTorque) / 2;
			fixedJoint2D.breakForce = (firstConnected.materialProperties.BreakForce + secondConnected.materialProperties.BreakForce) / 2;
		} else {
			fixedJoint2D.breakTorque = float.MaxValue;
			fixedJoint2D.breakForce = float.MaxValue;
		}
	}

	private void IgnoreCollisions() {
		collisionsIgnored = true;

		// Earlier ignores are undone first, so pairs with colliders that are no longer connected
		// don't linger.
		ClearIgnoredCollisions ();

		//ignore collisions with blocks
		if (firstConnected != null && !firstConnected.IsBroked) {
			Wall w = firstConnected.GetComponentInParent<Wall>();
			if(w != null) {
				foreach (Collider2D my2d in myDestructible.colliders2D) {
					Physics2D.IgnoreCollision(my2d, w.BoxCollider2D);
					ignoredColliders.Add(w.BoxCollider2D);
				}
			} else {
				foreach (Collider2D my2d in myDestructible.colliders2D) {
					foreach (Collider2D c2d in firstConnected.colliders2D) {
						Physics2D.IgnoreCollision(my2d, c2d);
						ignoredColliders.Add(c2d);
					}
				}
			}
		}
		
		if (secondConnected != null && !secondConnected.IsBroked) {
			Wall w = secondConnected.GetComponentInParent<Wall>();
			if(w != null) {
				foreach (Collider2D my2d in myDestructible.colliders2D) {
					Physics2D.IgnoreCollision(my2d, w.BoxCollider2D);
					ignoredColliders.Add(w.BoxCollider2D);
				}
			} else {
				foreach (Collider2D my2d in myDestructible.colliders2D) {
					foreach (Collider2D c2d in secondConnected.colliders2D) {
						Physics2D.IgnoreCollision(my2d, c2d);
						ignoredColliders.Add(c2d);
					}
				}
			}
		}
	}

	private void ClearIgnoredCollisions() {
		foreach (Collider2D item in ignoredColliders) {
			foreach (Collider2D my2d in myDestructible.colliders2D) {
				Physics2D.IgnoreCollision(my2d, item, false);
			}
		}
		ignoredColliders.Clear ();
	}

	/// <summary>
	/// Runs IgnoreCollisions once after each reset of collisionsIgnored.
	/// </summary>
	void FixedUpdate() {
		if (!collisionsIgnored)
			IgnoreCollisions ();
	}

	void LateUpdate() {
		// Rebuilds the joint that TriggerRefresh destroyed, and FixedUpdate then re-applies the
		// ignores.
		if (triggerRefresh) {
			triggerRefresh = false;
			collisionsIgnored = false;
			CreateJoin();
		}

		// A missing joint, for example one that snapped, breaks the bracket; otherwise the bracket
		// is pinned back to the offset from Awake.
		if (fixedJoint2D == null)
			myDestructible.Broke ();
		else
			transform.localPosition = localPosition;
	}

	private void TriggerRefresh(Wall w) {
		// Does nothing once either piece is broken.
		if (firstConnected != null && firstConnected.IsBroked || secondConnected != null && secondConnected.IsBroked)
			return;

		triggerRefresh = true;
		collisionsIgnored = false;
		if (fixedJoint2D != null)
			Destroy (fixedJoint2D);

		if (firstConnected != null)
			firstConnected.TriggerWakeUp ();
		if (secondConnected != null)
			secondConnected.TriggerWakeUp ();
	}

	/// <summary>
	/// Runs on a break of either piece or of the bracket. It removes the joint and ignores, frees
	/// the bracket and unsubscribes all three handlers, so it runs only once.
	/// </summary>
	private void Broke(Destructible destructible) {
		Destroy (fixedJoint2D);
		ClearIgnoredCollisions ();

		transform.parent = null;
		// Setting this to false turns the static body dynamic, so the bracket can fall.
		myDestructible.Rigidbody2D.isKinematic = false;

		firstConnected.onBrokeEvent -= Broke;
		secondConnected.onBrokeEvent -= Broke;
		myDestructible.onBrokeEvent -= Broke;

		// A breakable bracket breaks, while an unbreakable one is only hidden.
		if (myDestructible.IsBreakable)
			myDestructible.Broke ();
		else
			gameObject.SetActive (false);
		

		if (firstConnected != null)
			firstConnected.TriggerWakeUp ();
		if (secondConnected != null)
			secondConnected.TriggerWakeUp ();
	}

	void OnDrawGizmos() {
		// A red sphere marks a bracket that has neither piece assigned.
		if (firstConnected == null && secondConnected == null) {
			Gizmos.color = Color.red;
			Gizmos.DrawSphere(transform.position, 0.25f);
		}
	}
}
