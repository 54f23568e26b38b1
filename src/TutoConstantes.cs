/*
 * Loads the two hand sprites and the touch prefab from Resources the first time each is asked for,
 * and caches them in static fields shared by every instruction. A cached value that compares equal
 * to null is loaded again.
 */
using UnityEngine;

public class TutoConstantes
{
	private static Sprite handSprite;

	private static Sprite handTouchSprite;
	
	private static GameObject touchPrefab;

	public static Sprite HandSprite
	{
		get
		{
			if (handSprite == null)
			{
				handSprite = Resources.Load<Sprite>("Hand");
			}
			return handSprite;
		}
	}

	public static Sprite HandTouchSprite
	{
		get
		{
			if (handTouchSprite == null)
			{
				handTouchSprite = Resources.Load<Sprite>("HandTouch");
			}
			return handTouchSprite;
		}
	}

	public static GameObject TouchPrefab
	{
		get
		{
			if (touchPrefab == null)
			{
				touchPrefab = Resources.Load<GameObject>("TouchPrefab");
			}
			return touchPrefab;
		}
	}
}
