/*
 * Drop-failure marker that pops up over a world point and fades out in one second. Pop stores the
 * point, and OnEnable resets the color to opaque. LateUpdate then fades the image and keeps it
 * over the stored point each frame, even if the camera moves.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemDropFailBehaviour : MonoBehaviour
{
    private Image image;
    static Vector2 wolrdPosition;

    Color invisible = new Color(1, 1, 1, 0);
    float fadeDuration = 1f;

    public static ItemDropFailBehaviour Instance { get; private set; }

    void Awake()
    {
        image = GetComponent<Image>();
        Instance = this;
        // The marker starts hidden, and Pop shows it.
        gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        image.color = Color.white;
        fadeDuration = 1f;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    void LateUpdate()
    {
        if (Instance == null) return;

        // fadeDuration counts down from 1 to 0, so alpha falls from 1 to 0. At 0.5 seconds the
        // alpha is 0.5.
        image.color = Color.Lerp(invisible, Color.white, fadeDuration);
        fadeDuration -= Time.deltaTime;

        if (fadeDuration <= 0f)
        {
            gameObject.SetActive(false);
        }

        transform.position = Camera.main.WorldToScreenPoint(wolrdPosition);
    }

    public void Pop(Vector2 position)
    {
        wolrdPosition = position;
        fadeDuration = 1f;
        gameObject.SetActive(true);
        gameObject.transform.position = Camera.main.WorldToScreenPoint(position);
    }
}
