/*
 * Models a 2D physics body that loses resistance when hit and breaks once that resistance reaches
 * zero. Awake sets collider densities from the material and creates four shared static lists, and
 * OnEnable and OnDisable file the instance into the list matching its component2DType and register
 * it with PhysicHelper. Collisions and other scripts call ApplyDamage, which subtracts from
 * currentResistance and calls Broke at zero or below. Broke raises onBrokeEvent once, so companion
 * components can disable, explode, spawn or burn. Update and FixedUpdate keep LastVelocity, taken
 * from a body or from position changes when kinematic.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class Destructible : MonoBehaviour, ICollisionHelper
{
    /// <summary>
    /// Picks which static list OnEnable files this instance into.
    /// </summary>
    [SerializeField]
    private Component2DType component2DType;

    [SerializeField]
    public bool IsBreakable = false;

    [SerializeField]
    private bool isClampable;

    /// <summary>
    /// Multiplier on the material's Resistance: Resistance 10 with 0.5 starts currentResistance at
    /// 5.
    /// </summary>
    [SerializeField]
    [Range(0.001f, 1)]
    public float initialResistance = 1.0f;

    /// <summary>
    /// Damage is divided by this before it is subtracted, so 0.5 doubles every hit: damage 4
    /// removes 8.
    /// </summary>
    [SerializeField]
    [Range(0.001f, 1)]
    public float resistanceFactor = 1.0f;

    /// <summary>
    /// Hits not above currentResistance times this are ignored unless ignoreMinimumDamage is set;
    /// with resistance 5 and 0.1, damage must exceed 0.5.
    /// </summary>
    [SerializeField]
    [Range(0f, 1f)]
    public float minimumDamageFactor = 0.1f;

    /// <summary>
    /// Shared by every instance, created by the first Awake and kept current by OnEnable and
    /// OnDisable; InstantiateGameObjectOnBroke reads DustInGame.Count.
    /// </summary>
    public static List<Destructible> DefaultInGame { get; protected set; }
    public static List<Destructible> DustInGame { get; protected set; }
    public static List<Destructible> StructureStuffInGame { get; protected set; }
    public static List<Destructible> ItemInGame { get; protected set; }

    public Component2DType Component2DType
    {
        get { return this.component2DType; }
    }

    public bool IsClampable
    {
        get { return this.isClampable; }
    }

    private Rigidbody2D rigidbody2D;

    public const string Tag = "Destructible";

    [HideInInspector] public Rigidbody2D parentRigidbody2D;

    /// <summary>
    /// Position at the previous FixedUpdate, used to derive LastVelocity for kinematic bodies.
    /// </summary>
    private Vector2 lastPosition;

    public MaterialProperties materialProperties;
    public delegate void OnBrokeEvent(Destructible me);

    public event OnBrokeEvent onBrokeEvent;

    public bool DEBUG;

    public bool PlayBrokeParticle = true;

    public float initResistance { get; set; }
    public bool IsBroked { get; protected set; }
    public float currentResistance { get; protected set; }

	public Vector2 GetLastVelocity()
	{
		return this.LastVelocity;
	}

	public int GetGameObjectInstanceID()
	{
		return gameObject.GetInstanceID();
	}


	public Vector2 LastVelocity { get; protected set; }

    public Collider2D[] colliders2D;

    public Collider2D collider2D
    {
        // The first collider stands for the whole object; null when the array is null or empty.
        get { return colliders2D != null && colliders2D.Length > 0 ? colliders2D[0] : null;}
    }

	[ExecuteInEditMode]
    public void Awake ()
    {
        if (rigidbody2D == null)
        {
            this.rigidbody2D = GetComponent<Rigidbody2D>();
        }

        if (materialProperties != null)
        {
            if (rigidbody2D != null && rigidbody2D.useAutoMass)
            {
                // Density is split by the full collider count, disabled ones included even though
                // they are skipped: density 3 over 3 colliders gives 1 each.
                var colliderCount = colliders2D.Length;
                for (ushort i = 0; i < colliderCount; i++)
                {if (!colliders2D[i].enabled)
                    {
                        continue;
                    }
                    colliders2D[i].density = materialProperties.Density / colliderCount;
                    if (colliders2D[i] is BoxCollider2D boxcollider2D)
                    {
                        // A rounded box is scaled by outer over inner area: size 2x1 with
                        // edgeRadius 0.5 gives (3*2)/(2*1) = 3.
                        if (boxcollider2D.edgeRadius > 0)
                        {
                            colliders2D[i].density *= ((boxcollider2D.size.x + (boxcollider2D.edgeRadius * 2)) * (boxcollider2D.size.y + (boxcollider2D.edgeRadius * 2))) / (boxcollider2D.size.x * boxcollider2D.size.y);
                        }
                    }
                }
              
            }
        }

        // Read outside the null check above, so materialProperties must be assigned before Awake.
        this.initResistance = this.materialProperties.Resistance;

        if (DefaultInGame == null)
        {
            DefaultInGame = new List<Destructible>();
        }

        if (DustInGame == null)
        {
            DustInGame = new List<Destructible>();
        }

        if (ItemInGame == null)
        {
            ItemInGame = new List<Destructible>();
        }

        if (StructureStuffInGame == null)
        {
            StructureStuffInGame = new List<Destructible>();
        }

        // Material Resistance 10 with initialResistance 0.5 starts at 5.
        this.currentResistance = this.initResistance * this.initialResistance;
    }

    public void OnEnable()
    {
        // Scale and break state are reset so a re-enabled object starts whole.
        transform.localScale = Vector3.one;
        this.lastPosition = transform.position;
        this.IsBroked = false;
        this.PlayBrokeParticle = true;

        switch (component2DType)
        {
            case Component2DType.DEFAULT:
                Destructible.DefaultInGame.Add(this);
                break;
            case Component2DType.ITEM:
                Destructible.ItemInGame.Add(this);
                break;
            case Component2DType.STRUCTURE_STUFF:
                Destructible.StructureStuffInGame.Add(this);
                break;
            case Component2DType.DUST:
                Destructible.DustInGame.Add(this);
                break;
            default:
                break;
        }

        PhysicHelper.ShareInfos(this);

        // Seeds the baseline Update compares against, so the first frame sees no false turn.
        this.lastRotation = this.transform.eulerAngles.z;
    }

    public void OnDisable()
    {
        PhysicHelper.Remove(this);

        switch (component2DType)
        {
            case Component2DType.DEFAULT:
                Destructible.DefaultInGame.Remove(this);
                break;
            case Component2DType.ITEM:
                Destructible.ItemInGame.Remove(this);
                break;
            case Component2DType.STRUCTURE_STUFF:
                Destructible.StructureStuffInGame.Remove(this);
                break;
            case Component2DType.DUST:
                Destructible.DustInGame.Remove(this);
                break;
            default:
                break;
        }

        // Resets to the material value scaled by initialResistance, as Awake does.
        this.currentResistance = this.initResistance * this.initialResistance;
    }

    public void OnCollisionEnter2D(Collision2D collision)
    {
        // Slow contacts are ignored: relative speed must reach 5, compared squared against 25.
        if (this.IsBroked || !this.IsBreakable || collision.relativeVelocity.sqrMagnitude < 5f * 5f)
        {
            return;
        }

        this.ApplyDamage(PhysicHelper.CalculateCollisionForce(collision, this.LastVelocity, this.Rigidbody2D));
        
        // A hit that broke the object plays no collision sound; Broke handles the destruction
        // sound.
        if (!this.IsBroked)
        {
            if (collision.relativeVelocity.sqrMagnitude > 10f && materialProperties.CollisionClips.Length > 0)
            {
                GameSingleton<SoundFXManager>.Instance.TriggerCollision(this.materialProperties);
            }
        }
    }

    public bool ApplyDamage(float damage)
    {
        return this.ApplyDamage(damage, false);
    }

    public bool ApplyDamage(float damage, bool ignoreMinimumDamage)
    {
        if (this.IsBroked)
        {
            return false;
        }

        // Negative damage is rejected, so resistance never rises through this method.
        if (damage < 0)
        {
            return false;
        }

        // With resistance 5 and minimumDamageFactor 0.1, damage 0.4 is ignored, while damage 2
        // with resistanceFactor 1 leaves 3.
        if (IsBreakable && ((!ignoreMinimumDamage && damage > this.currentResistance * this.minimumDamageFactor) || ignoreMinimumDamage))
        {
            damage /= this.resistanceFactor;
            this.currentResistance -= damage;

            if (this.currentResistance <= 0)
            {
                this.Broke();
            }
						
            // True means damage was applied, whether or not it broke the object.
            return true;
        }

        return false;
    }

    public void ApplyDamage(float impactForce, ref float collisionRestitutionFactor)
    {
        // On this early return the caller's restitution factor keeps its previous value.
        if (!IsBreakable || this.IsBroked)
        {
            return;
        }

        // The factor is the share of force left after resistance: force 8 against resistance 5
        // gives (8-5)/8 = 0.375, force 4 gives 0; the full force is then applied as damage.
        if (impactForce < this.currentResistance)
        {
            collisionRestitutionFactor = 0;
        }
        else
        {
            collisionRestitutionFactor = (impactForce - currentResistance) / impactForce;
        }

        if (collisionRestitutionFactor < 0)
        {
            collisionRestitutionFactor = 0;
        }
        
        this.ApplyDamage(impactForce);
    }

    private void FixedUpdate()
    {
        // When neither this body nor its parent body is dynamic, velocity comes from the position
        // change per step: 0.1 units in a 0.02 s step gives 5 units per second.
        if (this.rigidbody2D.isKinematic)
        {
            if (parentRigidbody2D == null || parentRigidbody2D.isKinematic)
            {
                this.LastVelocity = ((Vector2)this.transform.position - this.lastPosition) / Time.deltaTime;
                this.lastPosition = this.transform.position;
            }
        }
    }
    
    public void Update()
    {
        // A dynamic body uses its own velocity, a kinematic child of a dynamic parent uses the
        // parent's, and FixedUpdate covers the rest.
        if (!this.rigidbody2D.isKinematic)
        {
            this.LastVelocity = this.rigidbody2D.velocity;
        }else if (parentRigidbody2D != null && !parentRigidbody2D.isKinematic)
        {
            this.LastVelocity = parentRigidbody2D.velocity;
        }

        // A non-dust dynamic body moving or turning past the GameConstantes thresholds sets the
        // MissionsManager flag; dust never sets it.
        if (!this.rigidbody2D.isKinematic && component2DType != Component2DType.DUST)
        {
            if (this.rigidbody2D.velocity.sqrMagnitude > GameConstantes.SQR_MINIMUM_VELOCITY || Mathf.Abs(Mathf.DeltaAngle(lastRotation, this.transform.eulerAngles.z)) > GameConstantes.MINIMUM_ROTATION_FOR_AWAKE)
            {
                MissionsManager.SomeThingIsMoving = true;
            }
        }

        // Refreshed every frame so the check measures per-frame turning, with DeltaAngle handling
        // the wrap at 360.
        this.lastRotation = this.transform.eulerAngles.z;
    }

    public void LateUpdate()
    {

    }

    public void Broke()
    {
        // Only the first call raises onBrokeEvent and the sound; later calls, such as
        // MineBehaviour's per-frame ones, return at once.
        if (this.IsBroked)
        {
            return;
        }

        this.IsBroked = true;

        if (this.onBrokeEvent != null)
        {
            this.onBrokeEvent(this);
        }

        if (materialProperties.DestructionClips.Length > 0)
        {
            GameSingleton<SoundFXManager>.Instance.TriggerDestruction(this.materialProperties);
        }
    }

    public Rigidbody2D Rigidbody2D
    {
        get
        {
            if (this.rigidbody2D == null)
            {
                this.rigidbody2D = GetComponent<Rigidbody2D>();
            }

            return this.rigidbody2D;
        }
    }

    protected void ReduceRigidbodyVelocityByImpactForce(Rigidbody2D rb2D, float impactForce)
    {
        this.ReduceRigidbodyVelocityByImpactForce(rb2D, this.currentResistance, impactForce);
    }

    protected void ReduceRigidbodyVelocityByImpactForce(Rigidbody2D rb2D, float resistance, float impactForce)
    {
        // Scales and reverses the velocity by resistance over force: resistance 2 and force 8 turn
        // (4,0) into (-1,0).
        rb2D.velocity *= -resistance / impactForce;
    }

    private float lastRotation;

    public void TriggerWakeUp()
    {
        // Wakes the parent body when one is set, otherwise this body.
        PhysicHelper.TriggerWakeUp(this.parentRigidbody2D != null ? this.parentRigidbody2D : this.rigidbody2D);
    }
}
