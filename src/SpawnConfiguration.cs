/*
 * Holds what is needed to spawn a prefab: the object, a 2D local position, a z rotation and a
 * pool.
 */
using UnityEngine;

[System.Serializable]
public class SpawnConfiguration {
	public GameObject gameObject;
	public Vector2 localPosition = Vector2.zero;
	public float zRotation;
	public SimplePoolManager.Pool ThePool;

	public SpawnConfiguration(GameObject gameObject) {
		this.gameObject = gameObject;
	}

	public SpawnConfiguration(GameObject gameObject, Transform transform) {
		this.gameObject = gameObject;
		// The second constructor copies these from a transform, keeping only the local x and y and
		// the z Euler angle.
		this.localPosition = new Vector2 (transform.localPosition.x, transform.localPosition.y);
		this.zRotation = transform.localRotation.eulerAngles.z;
	}
}
