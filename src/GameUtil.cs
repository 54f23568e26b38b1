/*
 * Static helpers for 2D physics gameplay: impact and explosion force formulas, kinetic energy, and
 * radius searches that scan the game's registered destructible and fireable lists by Euclidean
 * distance. The single-type destructible search writes into one shared static list, so each call
 * overwrites the previous result, and the multi-type overload copies every pass into a fresh list
 * to combine them.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game util.
/// Any unique and stateless function should be a static here.
/// </summary>
public static class GameUtil
{
	private static List<Destructible> destructibleList = new List<Destructible> ();
	/// <summary>
	/// Returned by the single-type search and cleared at its start, so a caller that keeps the
	/// result must copy it before the next search.
	/// </summary>
	private static List<Destructible> destructiblesInRadius = new List<Destructible> (); 

	public static float CalculImpactForce (Collision2D collision, Rigidbody2D rigidbody2d)
	{
		float force = 0f;

		if (collision.rigidbody != null) {
			// Since 0.01 * 100 cancels, the other body's share of the total mass scales the
			// squared relative speed: masses 1 and 1 at speed 2 give 0.5 * 4 = 2.
			force = 0.01f * (100f * collision.rigidbody.mass / (collision.rigidbody.mass + rigidbody2d.mass)) * collision.relativeVelocity.sqrMagnitude; 
		} else {
			// A collider without a rigidbody uses this body's own mass instead: mass 2 at speed 10
			// gives 0.0265 * 2 * 100 = 5.3.
			force = 0.0265f * rigidbody2d.mass * collision.relativeVelocity.sqrMagnitude;
		}

		return force;
	}

	public static float KineticEnergy (Rigidbody2D rb) {
		return 0.5f * rb.mass * rb.velocity.sqrMagnitude;
	}

	public static List<Destructible> FindDestructibleInRadius (Vector2 center, float radius, bool ignoreUnbreakable)
	{
		return FindDestructibleInRadius (center, radius, ignoreUnbreakable, Component2DType.DEFAULT);
	}

	public static List<Destructible> FindDestructibleInRadius (Vector2 center, float radius, bool ignoreUnbreakable, Component2DType type)
	{
		destructiblesInRadius.Clear ();
		switch (type) {
		case Component2DType.DEFAULT:
			destructibleList = Destructible.DefaultInGame;
			break;
		case Component2DType.DUST:
			destructibleList = Destructible.DustInGame;
			break;
		default:
			// Any type other than DEFAULT or DUST yields the cleared, empty list.
			return destructiblesInRadius;
		}


		if (destructibleList != null) {
			for (int i = 0; i < destructibleList.Count; i++) {
				if (ignoreUnbreakable && !destructibleList [i].IsBreakable) {
					continue;
				}

				if (Distance2D (center, destructibleList [i].transform.position) <= radius) {
					destructiblesInRadius.Add (destructibleList [i]);
				}
			}
		}
		return destructiblesInRadius;
	}

	public static List<Destructible> FindDestructibleInRadius (Vector2 center, float radius, bool ignoreUnbreakable, params Component2DType[] types)
	{
		List<Destructible> destructibles = new List<Destructible>();
		for (int i = 0; i < types.Length; i++) {
			// AddRange copies each pass out of the shared list before the next call clears it.
			destructibles.AddRange(FindDestructibleInRadius (center, radius, ignoreUnbreakable, types[i]));
		}
		return destructibles;
	}


	public static List<IFireable> FindFireableInRadius (Vector2 center, float radius)
	{
		List<IFireable> list = FireUtil.Fireables;
		List<IFireable> fireablesInRadius = new List<IFireable> ();

		for (int i = 0; i < list.Count; i++) {
			if (Distance2D (center, list [i].GetTransform ().position) <= radius) {
				fireablesInRadius.Add (list [i]);
			}
		}
		return fireablesInRadius;
	}

	public static float CalculateExplosionForce (Vector2 otherPosition, float expForce, Vector2 expPosition, float expRadius)
	{
		Vector2 dist = otherPosition - expPosition;
		// Falls off with squared distance: radius 4 and distance 2 give 1 - 4/16 = 0.75 of
		// expForce.
		float calculatedForce = 1.0f - dist.sqrMagnitude / (expRadius * expRadius);
		if (calculatedForce <= 0)
			calculatedForce = 0; // value if beyond the radius of explosion
		return expForce * calculatedForce;
	}

	public static void AddExplosionForce (Rigidbody2D body, float expForce, Vector2 expPosition, float expRadius)
	{
		if (body == null) {
			return;
		}


		Vector2 explosionDir = (Vector2)body.transform.position - expPosition;
		float calculatedForce = 1.0f - explosionDir.sqrMagnitude / (expRadius * expRadius);
		if (calculatedForce <= 0.0f)
			calculatedForce = 0.0f; // value if beyond the radius of explosion

		// The impulse points from the explosion toward the body; a body at the explosion point
		// gets a zero direction from normalized and so no push.
		body.AddForce (explosionDir.normalized * expForce * calculatedForce, ForceMode2D.Impulse);
	}

	public static float Distance2D (Vector2 from, Vector2 to)
	{
		float dx = from.x - to.x;
		float dy = from.y - to.y;
		return Mathf.Sqrt (dx * dx + dy * dy);
	}
}
