/*
 * Base for draggable items that run an abstract Activate when their chosen trigger happens: a
 * global explosion button, a successful drop, the attached Destructible breaking, or straight away
 * on enable. OnEnable subscribes to the trigger picked by ItemActivationEnum and registers the
 * item in two static lists. OnDisable undoes both and clears IsActivated, so a re-enabled item can
 * fire again. Awake must run first, because it caches the components that the handlers use.
 */
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public abstract class BaseItemBehaviour : MonoBehaviour
{
    public static List<BaseItemBehaviour> ItemInScene { get { return itemInScene; } }
    public static List<BaseItemBehaviour> ActivableInScene { get { return activableInScene; } }
    /// <summary>
    /// Shared by every item type. Entries are added and removed here in OnEnable and OnDisable, and
    /// subclasses can also edit activableInScene because it is protected.
    /// </summary>
    private static List<BaseItemBehaviour> itemInScene = new List<BaseItemBehaviour>();
    protected static List<BaseItemBehaviour> activableInScene = new List<BaseItemBehaviour>();


    [SerializeField]
    private ItemActivationEnum itemActivationEnum;
    public ItemActivationEnum ItemActivationEnum
    {
        get { return itemActivationEnum; }
        protected set { itemActivationEnum = value; }
    }
    public bool IsActivated { get; protected set; }

    protected Destructible component2D;
    protected Rigidbody2D rigidbody2D;
    public DragItemBehaviour DragItemBehaviour { get; protected set; }


    protected virtual void Awake()
    {
        DragItemBehaviour = GetComponent<DragItemBehaviour>();
        component2D = GetComponent<Destructible>();
        rigidbody2D = GetComponent<Rigidbody2D>();
        // Every drop, successful or not, reaches OnDrop whatever the activation mode.
        DragItemBehaviour.onDrop += OnDrop;
    }



    protected virtual void OnDisable()
    {
        switch (ItemActivationEnum)
        {
            case ItemActivationEnum.EXPLOSION_BUTTON:
                ExplosionButton.OnClick -= Activate;
                break;
            case ItemActivationEnum.ON_DROP:
                DragItemBehaviour.onDrop -= Activate;
                break;
            case ItemActivationEnum.ON_BROKE:
                component2D.onBrokeEvent -= Activate;
                break;
        }
        itemInScene.Remove(this);
        if (activableInScene.Contains(this))
        {
            activableInScene.Remove(this);
        }
        IsActivated = false;
    }
    protected virtual void OnEnable()
    {

        switch (ItemActivationEnum)
        {
            case ItemActivationEnum.EXPLOSION_BUTTON:
                ExplosionButton.OnClick += Activate;
                break;
            case ItemActivationEnum.ON_DROP:
                if (DragItemBehaviour == null)
                {
                    DragItemBehaviour = GetComponent<DragItemBehaviour>();
                }
                DragItemBehaviour.onDrop += Activate;
                break;
            case ItemActivationEnum.ON_BROKE:
                component2D.onBrokeEvent += Activate;
                break;
            // Fires once per enable, so there is nothing to unsubscribe later.
            case ItemActivationEnum.ON_START:
                Activate();
                break;
        }
        itemInScene.Add(this);
        activableInScene.Add(this);
    }
    protected abstract void Activate();

    /// <summary>
    /// These adapters let Activate match the event signatures: a broken Destructible counts as
    /// success, and a drop activates only when its flag is true.
    /// </summary>
    private void Activate(Destructible src)
    {
        Activate(true);
    }
    private void Activate(bool isSuccess)
    {
        if (isSuccess)
            Activate();
    }
    private void OnDrop(bool isSuccess)
    {
        // Keeps the body awake for 2 s after any drop, then restores StartAwake. If several drops
        // happen within 2 s, the first pending AllowSleep call ends it.
        rigidbody2D.sleepMode = RigidbodySleepMode2D.NeverSleep;
        Invoke("AllowSleep", 2f);
    }
    private void AllowSleep()
    {
        rigidbody2D.sleepMode = RigidbodySleepMode2D.StartAwake;
    }
}
