/*
 * Purple orb item. A successful drop makes it physical and locks dragging. Activate freezes the
 * orb in place, hides its sprite, turns on the black hole effector and applies each damage radius.
 * It then runs the damage each frame until its timer deactivates the orb. When the second timer
 * fires, DisableCenter clears nearby pieces. OnEnable resets this state for pool reuse, and
 * OnDisable unsubscribes from drops and restores dragging.
 */
using System.Collections.Generic;
using UnityEngine;

public class PurpleOrbBehaviour : BaseItemBehaviour
{
    [SerializeField] float durration;
    [SerializeField] GameObject blackHoleEffect;
    [SerializeField] SimpleDamageRadiusOverSeconds[] damageRadiusOverSeconds;
    [SerializeField] Collider2D collider2D;

    GameObject orbEffects;
    GameObject blackHoleEffector;
    SpriteRenderer spriteRenderer;

    SimpleTimer autoDisableTimer;
    SimpleTimer disableCenterTimer;
    bool isActivated = false;
    List<Destructible> component2DList = new List<Destructible>();

    protected override void Awake()
    {
        base.Awake();

        spriteRenderer = GetComponent<SpriteRenderer>();
        orbEffects = transform.Find("OrbEffects").gameObject;
        blackHoleEffector = transform.Find("BlackHoleEffector").gameObject;
    }



    protected override void OnEnable()
    {
        base.OnEnable();

        // Subscribes in OnEnable and unsubscribes in OnDisable, so each pooled orb is registered
        // only while it is active.
        DragItemBehaviour.onDrop += Drop;

        orbEffects.SetActive(false);
        blackHoleEffector.SetActive(false);
        spriteRenderer.enabled = true;
        isActivated = false;
        // Timers are created only in Activate, so Update reads them only after isActivated is set.
        autoDisableTimer = null;
        disableCenterTimer = null;
    }

    private void Update()
    {
        // The glow shows while an item has been dropped and the orb is not yet active.
        if (DragItemBehaviour.IsDrop && !isActivated)
        {
            // EFFET LUMINESCANCE GLOW ORB PURPLE
            orbEffects.SetActive(true);

        }
        else if (isActivated)
        {
            for (int i = 0; i < damageRadiusOverSeconds.Length; i++)
            {
                damageRadiusOverSeconds[i].Update();
            }

            // Once the orb deactivates, OnDisable removes the drop handler and makes items
            // draggable again.
            if (autoDisableTimer.IsTime())
            {
                gameObject.SetActive(false);
            }

            if (disableCenterTimer.IsTime())
            {
                DisableCenter();
            }


        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        DragItemBehaviour.onDrop -= Drop;
        // Restores dragging, which Drop and Activate turn off.
        DragItemBehaviour.IsDraggable = true;
    }

    protected override void Activate()
    {
        // Detaching from the button means one press activates this orb only once.
        ExplosionButton.OnClick -= Activate;
        if (!activableInScene.Contains(this))
        {
            activableInScene.Add(this);
        }

        DragItemBehaviour.IsDraggable = false;
        // Kinematic with zero velocity keeps the orb fixed at its activation point.
        rigidbody2D.isKinematic = true;
        spriteRenderer.enabled = false;

        isActivated = true;
        IsActivated = true;
        rigidbody2D.velocity = Vector2.zero;

        // ON ACTIVE
        blackHoleEffector.SetActive(true);

        // ON FAIT DISPARAITRE OrbEffetc
        orbEffects.SetActive(false);

        // ON CONJURE LES DEGATS -> DEBUFF
        for (int i = 0; i < damageRadiusOverSeconds.Length; i++)
        {
            damageRadiusOverSeconds[i].Apply(transform.position, true);
        }

        autoDisableTimer = new SimpleTimer(1 / durration);
        disableCenterTimer = new SimpleTimer(10);

        // The orb's own collider goes off, leaving the effector and the timed center sweep to act
        // on its surroundings.
        collider2D.enabled = false;
        GameSingleton<SimplePoolManager>.Instance.Spawn(blackHoleEffect, transform.position);
    }

    // SUPRESSION DES ITEM.
    void OnCollisionEnter2D(Collision2D coll)
    {
        if (!isActivated) return;

        // While active, any touching object tagged as a drag item is deactivated.
        if (coll.gameObject.tag == DragItemBehaviour.Tag)
        {
            coll.gameObject.SetActive(false);
        }
    }

    void Drop(bool isSucces)
    {
        // A failed drop changes nothing.
        if (isSucces)
        {
            collider2D.enabled = true;
            rigidbody2D.isKinematic = false;
            orbEffects.SetActive(true);
            DragItemBehaviour.IsDraggable = false;
            // It is taken out of the activable list until Activate adds it back.
            if (activableInScene.Contains(this)) activableInScene.Remove(this);
        }
    }

    void Stop()
    {
        gameObject.SetActive(false);
    }

    // DETRUIT LES DESTRUCTIBLES EN FAIBLE RADIUS > CALCUL EN MEMOIRE
    // DETRUIT LES DUEST EN RADIUS GLOBAL > CALCUL EN MEMOIRE
    // DESACTIVE LES ITEM EN FAIBLE RADIUS
    void DisableCenter()
    {
        // The three sweeps use different radii: 0.5 breaks destructibles, 1.5 deactivates dust,
        // and 1 deactivates other items.
        component2DList = GameUtil.FindDestructibleInRadius(transform.position, 0.5f, true);
        for (int i = 0; i < component2DList.Count; i++)
        {
            component2DList[i].Broke();
        }

        // DESTRUCTION DES DUSTE
        component2DList = GameUtil.FindDestructibleInRadius(transform.position, 1.5f, false, Component2DType.DUST);
        for (int i = 0; i < component2DList.Count; i++)
        {
            component2DList[i].gameObject.SetActive(false);
        }

        // DISPARITION DES ITEMS TOUT PETIT PROCHE. IL RESTE TOUJOURS VISUELLEMENT AU CENTRE
        for (int i = 0; i < BaseItemBehaviour.ItemInScene.Count; i++)
        {
            // Skips itself so the orb stays active.
            if (BaseItemBehaviour.ItemInScene[i] != this && GameUtil.Distance2D(transform.position, BaseItemBehaviour.ItemInScene[i].transform.position) <= 1f)
            {
                BaseItemBehaviour.ItemInScene[i].gameObject.SetActive(false);
            }
        }

    }
}
