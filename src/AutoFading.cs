/*
 * Fades a sprite out and then deactivates it, once its body settles or a time limit passes;
 * leaving the camera's view deactivates it at once.
 */
using UnityEngine;

public class AutoFading : MonoBehaviour {

  public float speed;
  public SpriteRenderer spriteRenderer;

  private Rigidbody2D rigidbody2D;
  private bool fade;
  private Color color;

  private float timeFromEnable = 1;

  void Awake() {
    color = spriteRenderer.color;

    rigidbody2D = GetComponent<Rigidbody2D>();
  }

  void OnEnable() {
    color.a = 1;
    spriteRenderer.color = color;
    fade = false;
    timeFromEnable = 1;
  }

  void Update() {
    // Fading latches on with no Rigidbody2D, after 6 s, or when the body sleeps or moves slower
    // than about 0.32 units per second after the first second. Alpha then drops by 1/speed per
    // second, so with speed 2 it reaches 0.1 after 1.8 s.
    fade = (fade || (rigidbody2D == null || timeFromEnable <= -5) || ((rigidbody2D.IsSleeping() || rigidbody2D.velocity.sqrMagnitude < 0.1f) && timeFromEnable <= 0));

    if (fade) {
      color.a -= Time.deltaTime / speed;
      spriteRenderer.color = color;
      if (color.a < 0.1f) {
        gameObject.SetActive(false);
      }
    } else {
      timeFromEnable -= Time.deltaTime;
    }
  }
  void OnBecameInvisible() {
    gameObject.SetActive(false);
  }

}
