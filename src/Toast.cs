/*
 * Shows floating text, optionally with an icon, at a world position and drifts it across the
 * in-game UI while it fades out. Pop takes an instance from the shared pool, resets its per-use
 * state and parents it to the UI container. Each frame, Update moves the stored world position by
 * the velocity, converts it to screen space and lowers the alpha. When the time runs out, the
 * object deactivates itself.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Toast : MonoBehaviour {
	static Vector2 textRectTransformPosition = new Vector2( 30, 25 );
	static Vector2 textRectTransformPositionWithoutImage = new Vector2( 0, 25 );

	TextMeshProUGUI text;
	Image image;
	/// <summary>
	/// Loaded from Resources on the first Pop and then shared by every later call.
	/// </summary>
	static GameObject prefab;
	[SerializeField] Vector2 velocity = Vector2.up;

	float alphaFading;
	RectTransform rectTransform;
	Color textColor;
	Color outlineColor;
	Color imageColor;
	bool init;

	Vector2 startingPosition;
	float fadingTime;
	float progressFadingTime;

	void Awake(){
		if( !init ){
			Init();
		}
	}

	void OnEnable(){
		text.outlineColor = Color.black;
	}

	void Update(){
		// startingPosition is kept in world space and advanced each frame, so the toast follows
		// the world through camera movement.
		transform.position = RectTransformUtility.WorldToScreenPoint( Camera.main, startingPosition += velocity * Time.deltaTime );

		progressFadingTime -= Time.deltaTime;
		
		UpdateColors();

		if( progressFadingTime <= 0 ){
			gameObject.SetActive( false );
		}	
	}

	public static Toast Pop( Vector2 position, float fadingTime, string text, Color color ){
		// Returns null here, so callers must handle a missing toast.
		if( LevelContainer.Instance.IsOutOfBounds( position ) ){
			return null;
		}

		if( prefab == null ){
			prefab = Resources.Load<GameObject>( "Toast" );
		}

		Toast toast = GameSingleton<SimplePoolManager>.Instance.Spawn( prefab ).GetComponent<Toast>();
		// Pooled instances are reused, so every field below is reset on each Pop. Init itself runs
		// only once per instance.
		toast.Init();

		toast.gameObject.SetActive( true );
		toast.text.text = text;
		// Text is centred while the image is hidden. The sprite overload shifts it 30 units right
		// to make room for the icon.
		toast.text.rectTransform.anchoredPosition = textRectTransformPositionWithoutImage;
		toast.text.color = color;
		toast.transform.SetAsLastSibling();
		toast.startingPosition = position;
		toast.rectTransform.anchoredPosition = RectTransformUtility.WorldToScreenPoint( Camera.main, position );
		toast.image.gameObject.SetActive( false );
		toast.alphaFading = 1;
		toast.textColor = color;
		toast.outlineColor = Color.black;

		toast.fadingTime = fadingTime;
		toast.progressFadingTime = fadingTime;

		toast.transform.SetParent( LevelUIManager.Instance.InGameUiContainer , false );
		toast.transform.localScale = Vector3.one;
		
		return toast;
	}

	public static void Pop( Vector2 position, float fadingTime, string text, Color color, Sprite sprite ){
		Toast toast = Pop( position, fadingTime, text, color );
		if( toast == null ){
			return;
		}

		toast.imageColor = Color.white;
		toast.image.gameObject.SetActive( true );
		toast.image.sprite = sprite;
		toast.text.rectTransform.anchoredPosition = textRectTransformPosition;
	}

	void UpdateColors(){
		// Remaining time divided by total time: with fadingTime 2 and 0.5 s left, alpha is 0.25.
		alphaFading = ( progressFadingTime / fadingTime );
		
		textColor.a = alphaFading;
		outlineColor.a = alphaFading;
		imageColor.a = alphaFading;

		this.text.color = textColor;
		this.text.outlineColor = outlineColor;
		this.image.color = imageColor;
	}

	void Init(){
		if( init ){
			return;
		}
		text = GetComponentInChildren<TextMeshProUGUI>();
		image = GetComponentInChildren<Image>();
		rectTransform = GetComponent<RectTransform>();
		// Randomizes vertical speed by ±20% once per instance, so a speed of 1 becomes a value
		// between 0.8 and 1.2.
		velocity.y = Random.Range( velocity.y * 0.8f, velocity.y * 1.2f );
		init = true;
	}
}
