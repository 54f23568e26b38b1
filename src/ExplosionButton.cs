/*
 * Button that is clickable only while nothing is being dragged and some item in the scene waits
 * for user input and is not yet activated. Clicking raises a static event for listeners. Its image
 * starts hidden and is shown the first time the button becomes usable.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExplosionButton : MonoBehaviour {

    public delegate void OnClickEvent();
    /// <summary>
    /// Static, so listeners subscribe without a reference to the button; Click does nothing when
    /// none are registered.
    /// </summary>
    public static event OnClickEvent OnClick;

    public static ExplosionButton Instance { get; protected set; }

    Button button;
    Image image;

    Color baseColor;
    Color disableColor;

    bool enable;

    // Use this for initialization
    void Awake () {
        this.button = GetComponent<Button>();
        this.image = GetComponent<Image>();

        this.baseColor = this.image.color;
        this.disableColor = this.image.color;
        disableColor.a = 0.5f;

        this.image.enabled = false;
        ExplosionButton.Instance = this;
    }

    private void Update()
    {
        if (BaseItemBehaviour.ItemInScene.Count>0 && DragItemBehaviour.CurrentDrag == null)
        {
            this.enable = false;
            for (int i = 0; i < BaseItemBehaviour.ItemInScene.Count; i++)
            {
                if ((BaseItemBehaviour.ItemInScene[i].ItemActivationEnum == ItemActivationEnum.USER_INPUT) && !BaseItemBehaviour.ItemInScene[i].IsActivated)
                {
                    this.enable = true;
                    // Nothing in this class hides the image again; afterwards the disabled state
                    // is shown by half alpha instead.
                    this.image.enabled = true;
                    break;
                }
            }
        } else
        {
            this.enable = false;
        }

        this.button.enabled = this.enable;

        if (this.enable)
        {
            this.image.color = this.baseColor;
        } else
        {
            this.image.color = this.disableColor;
        }
    }

    public void Click()
    {
        if (ExplosionButton.OnClick != null)
        {
            ExplosionButton.OnClick();
        }
    }
}
