/*
 * Empty behaviour: its Start and Update do no work.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionUI : MonoBehaviour {
    
	void Start () 
	{
        
	}
	
	void Update () 
	{
	
	}
}
