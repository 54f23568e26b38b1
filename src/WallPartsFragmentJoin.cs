/*
 * Hides this object at Start and shows it again when a neighbouring brick of its parent inside the
 * enclosing Wall breaks. The neighbour is found by the parent's sibling index: the first child
 * uses the second, the last uses the one before it, and a middle child uses the next or the
 * previous one depending on edgeTopIfMiddle.
 */
using UnityEngine;

public class WallPartsFragmentJoin : MonoBehaviour {

	public bool edgeTopIfMiddle = false;

	void Start () {
		Wall w = transform.GetComponentInParent<Wall> ();

		if (w != null) {
			if (transform.parent.GetSiblingIndex () == 0) {
				w.transform.GetChild (1).GetComponent<Destructible> ().onBrokeEvent += delegate (Destructible c) {
					gameObject.SetActive (true);
				};
			} else if (transform.parent.GetSiblingIndex () == w.transform.childCount - 1) {
				w.transform.GetChild (w.transform.childCount - 2).GetComponent<Destructible> ().onBrokeEvent += delegate (Destructible c) {
					gameObject.SetActive (true);
				};
			} else {
				// For example, with five children and the parent at index 2, true picks index 3
				// and false picks index 1.
				if (edgeTopIfMiddle) {
					w.transform.GetChild (transform.parent.GetSiblingIndex () + 1).GetComponent<Destructible> ().onBrokeEvent += delegate (Destructible c) {
						gameObject.SetActive (true);
					};
				}
				else {
					w.transform.GetChild (transform.parent.GetSiblingIndex () - 1).GetComponent<Destructible> ().onBrokeEvent += delegate (Destructible c) {
						gameObject.SetActive (true);
					};
				}
			}
		}
		// The renderer is enabled before hiding, so the object is visible when it is reactivated.
		GetComponent<SpriteRenderer> ().enabled = true;
		gameObject.SetActive (false);
	}
}
