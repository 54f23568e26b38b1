/*
 * Destroys the game object once its particle system stops playing; without one it stays.
 */
using UnityEngine;

public class DestroyAtEnd : MonoBehaviour {

    ParticleSystem ps;

    void Awake(){
        ps = GetComponent<ParticleSystem>();
    }

    void Update () {
        if (ps != null && !ps.isPlaying) {
            Destroy(gameObject);
        }
	}
}
