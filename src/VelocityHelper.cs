/*
 * Caps a non-kinematic body's speed each physics step and wakes it if it falls asleep after
 * leaving a contact.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class VelocityHelper : MonoBehaviour
{
	/// <summary>
	/// Comparing squared lengths avoids a square root.
	/// </summary>
	const float sqrMaxSpeed = GameConstantes.MAXIMUM_VELOCITY * GameConstantes.MAXIMUM_VELOCITY;
	private Rigidbody2D rigidbody2D;
	private bool wakeUp = false;

	void Awake() {
		rigidbody2D = GetComponent<Rigidbody2D>();
	}

	void FixedUpdate() {
		if (rigidbody2D.isKinematic)
			return;

		if (rigidbody2D.velocity.sqrMagnitude > sqrMaxSpeed) {
			// Keeps the direction and scales the length down to MAXIMUM_VELOCITY.
			rigidbody2D.velocity = rigidbody2D.velocity.normalized * GameConstantes.MAXIMUM_VELOCITY;
		}
	}

	void Update() {
		if (rigidbody2D.isKinematic)
			return;

		// The flag set on collision exit waits until the body is seen sleeping, then is used once.
		if (rigidbody2D.IsSleeping () && wakeUp) {
			rigidbody2D.WakeUp();
			wakeUp = false;
		}
	}

	void OnCollisionExit2D(Collision2D collision) {
		wakeUp = true;
	}
}
