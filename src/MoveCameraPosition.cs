/*
 * Slides the main camera to x = 10 or x = -10, keeping the y and z it had in Awake, once a button
 * method sets the matching flag.
 */
using UnityEngine;


public class MoveCameraPosition : MonoBehaviour {

	Vector3 positionRight;
	Vector3 positionLeft;

	public float speed;

	bool moveRight, moveLeft;
    public void MoveToPositionRight() {

		moveRight = true;
	}
	public void MoveToPositionLeft() {

		moveLeft = true;
	}
	public void Awake () {

		positionRight = new Vector3(10.0f, Camera.main.transform.position.y, Camera.main.transform.position.z);
		positionLeft = new Vector3(-10.0f, Camera.main.transform.position.y, Camera.main.transform.position.z);

		moveRight = false;
		moveLeft = false;

	}
	
	// Update is called once per frame
	void Update () {

		if (moveRight)
            {
			// Lerping toward 1.3 times the goal lets the camera pass the goal in finite time, then
			// it snaps exactly onto it. With goal 10, the lerp aims at 13 and stops as soon as x
			// reaches 10.
			Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position,
					new Vector3(positionRight.x * 1.3f, positionRight.y, positionRight.z), Time.deltaTime * speed);
			if (Camera.main.transform.position.x >= positionRight.x)
				{
				Camera.main.transform.position = positionRight;
				moveRight = false;
				}

		}
		if (moveLeft)
            {
			Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position,
					new Vector3(positionLeft.x * 1.3f, positionLeft.y, positionLeft.z), Time.deltaTime * speed);
            if (Camera.main.transform.position.x <= positionLeft.x)
				{
				Camera.main.transform.position = positionLeft;
				moveLeft = false;
				}

		}

	}

}
