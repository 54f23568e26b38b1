/*
 * Shows a tutorial hand pointing at Button and switches it between the open and pressing sprites,
 * each with its own rotation, every time the timer fires. Clicking the button destroys both the
 * hand and this object. Any drag started meanwhile is stocked back into the inventory.
 */
using UnityEngine;
using UnityEngine.UI;

public class TouchButtonInstruction : MonoBehaviour
{
	public Button Button;

	private GameObject touch;

	private Image image;

	private SimpleTimer timer = new SimpleTimer(2);

	private void Awake()
	{
		this.touch = GameObject.Instantiate<GameObject>(TutoConstantes.TouchPrefab);
		this.touch.transform.SetParent(GameObject.Find("LevelUI").transform, false);

		image = this.touch.GetComponentInChildren<Image>();
		image.sprite = TutoConstantes.HandSprite;

	}

	private void OnEnable()
	{
		// Puts the hand on the button's top-left corner: half the width left of its local x and
		// half the height above its local y.
		this.touch.transform.localPosition = new Vector2(this.Button.transform.localPosition.x - this.Button.GetComponent<RectTransform>().rect.width / 2 , this.Button.transform.localPosition.y+ this.Button.GetComponent<RectTransform>().rect.height / 2 );
		this.touch.transform.localRotation = Quaternion.Euler(0, 0, -130);
		this.touch.SetActive(true);
		// The listener is added on enable and removed on disable, so repeated activations do not
		// stack it.
		this.Button.onClick.AddListener(CLick);
	}

	private void OnDisable()
	{
		this.Button.onClick.RemoveListener(CLick);
		this.touch.SetActive(false);
	}

	private void Update()
	{
		if (timer.IsTime())
		{
			SwapSprite();
		}

		if (DragItemBehaviour.CurrentDrag != null)
		{
			Inventory.Stock(DragItemBehaviour.CurrentDrag);
		}
	}

	private void SwapSprite()
	{
		// The current sprite decides the next pose, so each call flips between the two.
		if (image.sprite == TutoConstantes.HandSprite)
		{
			touch.transform.localRotation = Quaternion.Euler(0, 0, -105);
			image.sprite = TutoConstantes.HandTouchSprite;
		}
		else
		{
			touch.transform.localRotation = Quaternion.Euler(0, 0, -130);
			image.sprite = TutoConstantes.HandSprite;
		}
	}

	private void CLick()
	{
		this.gameObject.SetActive(false);
		Destroy(this.touch);
		Destroy(this.gameObject);
	}
}
