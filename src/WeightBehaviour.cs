/*
 * Weight item. While enabled, it is registered with PhysicHelper and provides its last velocity
 * and instance ID. It plays a random impact sound on hard collisions and flags
 * MissionsManager.SomeThingIsMoving while it moves or turns. Activate blocks dragging, and five
 * seconds later the weight is removed from the activable list.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeightBehaviour : BaseItemBehaviour, ICollisionHelper
{
    float lastRotation;

    [SerializeField] AudioClip[] sounds;

    public Vector2 LastVelocity { get; protected set; }

    public Vector2 GetLastVelocity()
    {
        return LastVelocity;
    }

    public int GetGameObjectInstanceID()
    {
        return gameObject.GetInstanceID();
    }

    protected override void Activate()
    {
        IsActivated = true;
        Invoke("UnActive", 5);
    }


    protected override void Awake()
    {
        base.Awake();
        rigidbody2D = GetComponent<Rigidbody2D>();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // Init for PHIXER
        PhysicHelper.ShareInfos(this);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // A squared relative velocity above 10 means a speed above about 3.16.
        if (collision.relativeVelocity.sqrMagnitude > 10)
        {
            SoundFXManager.PlayOneShot(sounds[Random.Range(0, sounds.Length)]);
        }
    }

    protected virtual void Update()
    {
        // Stored every frame so PhysicHelper can read the last velocity through GetLastVelocity.
        LastVelocity = rigidbody2D.velocity;

        // IF ITEM NOT STOP
        if (rigidbody2D.velocity.sqrMagnitude > GameConstantes.SQR_MINIMUM_VELOCITY || Mathf.Abs(Mathf.DeltaAngle(lastRotation, transform.eulerAngles.z)) > GameConstantes.MINIMUM_ROTATION_FOR_AWAKE)
        {
            // DeltaAngle handles wrap-around, so a turn from 359 to 1 degrees counts as 2 degrees.
            MissionsManager.SomeThingIsMoving = true;
        }

        lastRotation = transform.eulerAngles.z;

        // This is rewritten every frame, so dragging stays blocked for as long as the weight is
        // activated.
        DragItemBehaviour.IsDraggable = !IsActivated;
    }


    protected override void OnDisable()
    {
        base.OnDisable();
        // Init for PHIXER
        PhysicHelper.Remove(this);
    }
    void UnActive()
    {
        activableInScene.Remove(this);
    }


}
