/*
 * When the scene starts, asks the first UIManager found to load the menu.
 */
using UnityEngine;

public class InitScene : MonoBehaviour {
	void Start () {
        FindObjectOfType<UIManager>().LoadMenu();
    }
}
