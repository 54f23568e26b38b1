/*
 * Deactivates the object once its ParticleSystem stops playing; without one, it never deactivates
 * itself.
 */
using UnityEngine;

public class AutoDisable : MonoBehaviour {

  private ParticleSystem ps;

  void Awake() {
    ps = GetComponent<ParticleSystem>();
  }

  void Update() {
    if (ps != null && !ps.isPlaying) {
      gameObject.SetActive(false);
    }
  }
}
