/*
 * Plays a looping tutorial hand that shows the player how to drag Item from its inventory slot
 * onto TargetPosition, and finishes once the player drops the item inside the target area. Update
 * advances a small state machine whenever the timer fires, moving the hand through press, slide
 * and release poses before starting over. While the player drags this item, the hand is hidden and
 * the highlight shows whether the item is over the target. CheckDrop is hooked to the drag's
 * onDrop event and decides whether to finish or to stock the item back. Any other item being
 * dragged is returned to the inventory.
 */
using UnityEngine;
using UnityEngine.UI;

public class DragItemInstruction : MonoBehaviour
{
    /// <summary>
    /// Each timer tick runs the step for the current state, and that step sets the next one: INIT
    /// to PUSH to TRANSLATE, which repeats until the hand arrives, then DROP to REPEAT and back to
    /// INIT.
    /// </summary>
    private enum STATE
    {
        INIT,
        PUSH,
        TRANSLATE,
        DROP,
        REPEAT
    }
	/// <summary>
	/// Target position where item has to arrive
	/// </summary>
	public GameObject TargetPosition;

	/// <summary>
	/// Draggable objet
	/// </summary>
	public GameObject Item;

    public bool AddItemToIventory;

    /// <summary>
    /// Its DragId is how Update tells this item's drag apart from drags of any other item.
    /// </summary>
    private DragItemBehaviour dib;

    /// <summary>
    /// This is set while the player drags this item. If it is still set when no drag is in
    /// progress, the player has let go, and Update calls Repeat.
    /// </summary>
    private DragItemBehaviour lastDrag;

    private SimpleTimer timer = new SimpleTimer();

    private GameObject touch;

    private bool init;

    /// <summary>
    /// This stays true while CheckDrop is subscribed to the current drag's onDrop, so the handler
    /// is not added again every frame of the same drag.
    /// </summary>
    private bool triggerDrop;

    private bool isFinish;

    private STATE currentState;

    /// <summary>
    /// This is set when the hand reaches the target. Update then re-pins the hand to the target's
    /// screen point every frame, so it follows camera movement.
    /// </summary>
    private bool fixDropPosition;

    private void Awake()
    {
        dib = this.Item.GetComponent<DragItemBehaviour>();

    }

    /// <summary>
    /// The hand object is created only once and reused on later cycles. Each cycle puts it back at
    /// the Item's inventory slot with the open-hand sprite.
    /// </summary>
    private void Init()
    {
        //  create touch
        if (touch == null)
        {
            touch = GameObject.Instantiate<GameObject>(TutoConstantes.TouchPrefab);
        }
        touch.GetComponentInChildren<Image>(true).sprite = TutoConstantes.HandSprite;
        touch.transform.SetParent(GameObject.Find("LevelUI").transform, false);
        touch.transform.position = Inventory.Instance.GetSlotPosition(this.Item);
        touch.transform.rotation = Quaternion.Euler(0, 0, 20);
        touch.gameObject.SetActive(true);
        init = true;

        timer.Delay = 0.5f;
        currentState = STATE.PUSH;
    }

    /// <summary>
    /// Each activation restarts the cycle from INIT, so the hand appears after the first timer
    /// delay.
    /// </summary>
    private void OnEnable()
    {
        currentState = STATE.INIT;
        timer.Delay = 0.5f;
        timer.Enable = true;

        init = false;
        triggerDrop = false;
        lastDrag = null;
        fixDropPosition = false;
    }

    private void OnDisable()
    {

    }

    private void Update()
    {
        // This adds the item a single time, once an inventory exists, and then clears the flag.
        if (AddItemToIventory && Inventory.HasInstance)
        {
            AddItemToIventory = false;
            Inventory.AddItems(Item, 1);
        }

        if (this.fixDropPosition && touch != null && touch.activeInHierarchy)
        {
            this.touch.transform.position = Camera.main.WorldToScreenPoint(this.TargetPosition.transform.position);
        }


        if (isFinish)
        {
            return;
        }

        // Any other item being dragged is stocked straight back, so only the tutorial item can be
        // placed.
        if (DragItemBehaviour.CurrentDrag != null && DragItemBehaviour.CurrentDrag.DragId != this.dib.DragId)
        {
            Inventory.Stock(DragItemBehaviour.CurrentDrag);
        }

        HighlightUtil.Instance.MonoHighLight.Target = TargetPosition;

        // The target area is centred on TargetPosition and reaches 0.5 × localScale on each side.
        // For example, a target at x=2 with scale 1 accepts x values from 1.5 to 2.5.
        if (DragItemBehaviour.CurrentDrag != null && DragItemBehaviour.CurrentDrag.DragId == this.dib.DragId)
        {
            if (!triggerDrop)
            {
                triggerDrop = true;
                DragItemBehaviour.CurrentDrag.onDrop += CheckDrop;
            }
            this.lastDrag = DragItemBehaviour.CurrentDrag;

            bool valide = false;
            if (DragItemBehaviour.CurrentDrag.IsPositionValide)
            {
                if (this.lastDrag.transform.position.x >= this.TargetPosition.transform.position.x - 0.5f * TargetPosition.transform.localScale.x)
                {
                    if (this.lastDrag.transform.position.x <= this.TargetPosition.transform.position.x + 0.5f * TargetPosition.transform.localScale.x)
                    {
                        if (this.lastDrag.transform.position.y >= this.TargetPosition.transform.position.y - 0.5f * TargetPosition.transform.localScale.y)
                        {
                            if (this.lastDrag.transform.position.y <= this.TargetPosition.transform.position.y + 0.5f * TargetPosition.transform.localScale.y)
                            {
                                valide = true;
                            }
                        }
                    }
                }
            }
            HighlightUtil.Instance.MonoHighLight.SetValideState(valide);

            if (touch != null)
                this.touch.SetActive(false);
            return;
        }

        // The player released the item without it being accepted, so the demonstration restarts
        // from INIT.
        if (this.lastDrag != null && DragItemBehaviour.CurrentDrag == null)
        {
            Repeat();
        }

        if (this.timer.IsTime())
        {
            switch (currentState)
            {
                case STATE.INIT:
                    Init();
                    break;
                case STATE.PUSH:
                    Push();
                    break;
                case STATE.TRANSLATE:
                    Translate();
                    break;
                case STATE.DROP:
                    Drop();
                    break;
                case STATE.REPEAT:
                    Repeat();
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Each step moves the hand at most 1.5% of the screen width toward the target's screen point,
    /// for example 28.8 pixels on a 1920-wide screen. Arriving within 5 pixels switches the state
    /// to DROP.
    /// </summary>
    private void Translate()
    {
        if (!touch.activeInHierarchy || !init)
            return;

        this.touch.transform.SetAsLastSibling();
        // The delay is set to one frame's time so the sliding step repeats about every frame
        // instead of every half second.
        this.timer.Delay = Time.deltaTime;

        touch.transform.position = Vector2.MoveTowards(touch.transform.position, Camera.main.WorldToScreenPoint(TargetPosition.transform.position), Screen.width * 0.015f);

        if (GameUtil.Distance2D(touch.transform.position, Camera.main.WorldToScreenPoint(TargetPosition.transform.position)) < 5f)
        {
            this.timer.Delay = 0.5f;
            this.timer.Enable = true;
            this.currentState = STATE.DROP;
            this.fixDropPosition = true;
        }
        else
        {
            this.fixDropPosition = false;
        }

    }

    /// <summary>
    /// Switches to the pressing-hand sprite and a 45° tilt before the slide starts.
    /// </summary>
    private void Push()
    {
        if (!touch.activeInHierarchy || !init)
            return;

        touch.GetComponentInChildren<Image>().sprite = TutoConstantes.HandTouchSprite;
        touch.transform.rotation = Quaternion.Euler(0, 0, 45);
        timer.Delay = 0.5f;
        currentState = STATE.TRANSLATE;
    }

    private void Drop()
    {
        if (!touch.activeInHierarchy || !init)
            return;

        touch.GetComponentInChildren<Image>().sprite = TutoConstantes.HandSprite;
        touch.transform.rotation = Quaternion.Euler(0, 0, 20);
        timer.Delay = 0.5f;
        currentState = STATE.REPEAT;
    }

    /// <summary>
    /// Hides the hand and clears the per-cycle flags. The next Init places the hand back at the
    /// slot.
    /// </summary>
    private void Repeat()
    {
        this.fixDropPosition = false;
        lastDrag = null;
        init = false;
        this.touch.SetActive(false);
        this.timer.Delay = 0.5f;
        currentState = STATE.INIT;
    }

    /// <summary>
    /// This runs when a drag of this item ends. On failure it unsubscribes and clears triggerDrop
    /// so the next drag subscribes again. On success it applies the same target-area test as
    /// Update. A drop inside the area finishes the tutorial step. A drop outside stocks the item,
    /// shows the fail pop at the drop point and re-arms like a failure.
    /// </summary>
    private void CheckDrop(bool isSuccess)
    {
        print("CheckDrop " + isSuccess);
        if (!isSuccess)
        {
            isFinish = false;
            triggerDrop = false;
            this.lastDrag.onDrop -= CheckDrop;
            this.gameObject.SetActive(true);
        }
        else
        {
            if (this.lastDrag.transform.position.x >= this.TargetPosition.transform.position.x - 0.5f * TargetPosition.transform.localScale.x)
            {
                if (this.lastDrag.transform.position.x <= this.TargetPosition.transform.position.x + 0.5f * TargetPosition.transform.localScale.x)
                {
                    if (this.lastDrag.transform.position.y >= this.TargetPosition.transform.position.y - 0.5f * TargetPosition.transform.localScale.y)
                    {
                        if (this.lastDrag.transform.position.y <= this.TargetPosition.transform.position.y + 0.5f * TargetPosition.transform.localScale.y)
                        {
                            isFinish = true;

                            this.lastDrag.IsDraggable = false;
                            this.lastDrag.onDrop -= CheckDrop;
                            HighlightUtil.Instance.MonoHighLight.Target = null;
                            this.touch.SetActive(false);
                            // Deactivating stops Update. isFinish also makes Update skip the drag
                            // logic if the object is enabled again.
                            this.gameObject.SetActive(false);

                            this.lastDrag.IsDraggable = false;
                            return;
                        }
                    }
                }
            }

            Inventory.Stock(this.lastDrag);
            ItemDropFailBehaviour.Instance.Pop(lastDrag.transform.position);

            isFinish = false;
            triggerDrop = false;
            this.lastDrag.onDrop -= CheckDrop;
            this.gameObject.SetActive(true);
        }
    }
}
