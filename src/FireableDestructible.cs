/*
 * Makes a Destructible burn. ReceiveFire marks it on fire through the base class, attaches a
 * pooled fire particle effect sized to its collider and starts the spread timer. While the object
 * burns unbroken, Update calls Fire every frame, which deals fireValue as damage, raises emission
 * and, on each timer tick, ignites other fireables within 1.55 units; fireValue grows over time,
 * so the fire worsens. Breaking or disabling detaches the effect, zeroes its emission and hands it
 * to FireEffectManager.
 */
using UnityEngine;


public class FireableDestructible : AbstractFireableBehaviour
{
    /// <summary>
    /// fireValue rises by 0.005 times this per second, so with 1 it takes 200 seconds to add 1.
    /// </summary>
    public float FireRatio = 1f;
    private GameObject FireEffectInstance;

    private ParticleSystem FireParticle;

    private Destructible destructible;

    [SerializeField] private float FireDammageFactor = 1;

    private float fireValue = 0;
    private ParticleSystem.EmissionModule emission;

    /// <summary>
    /// Static, so all instances share one pool and manager, fetched by the first Awake.
    /// </summary>
    private static SimplePoolManager.Pool fireEffectPool;
	private static FireEffectManager FireEffectManagerInstance;

    private SimpleTimer timer = new SimpleTimer();

    void Awake()
    {
        this.destructible = GetComponent<Destructible>();

        if (this.destructible != null)
        {
            this.destructible.onBrokeEvent += this.Broke;
        }
        else
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogWarning("FireableDestructible - Awake no Destructible script found");
            }

            // Without a Destructible the script disables itself, and ReceiveFire then stops right
            // after the base call.
            this.enabled = false;
        }

        if (fireEffectPool == null)
        {
            fireEffectPool = GameSingleton<SimplePoolManager>.Instance.GetPool(Resources.Load<GameObject>("FireEffect"));
            fireEffectPool.HasLimitSize = false;
        }

        if (FireEffectManagerInstance == null)
        {
            FireEffectManagerInstance = GameSingleton<FireEffectManager>.Instance;
        }
    }

    void Broke(Destructible me)
    {
        if (this.OnFire && this.FireEffectInstance != null)
        {
            this.RemoveFireEffect();
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        
        if (this.OnFire && this.FireEffectInstance != null)
        {
            this.RemoveFireEffect();
        }
    }

    void RemoveFireEffect()
    {
        // Unparented so the effect outlives this object, with emission zeroed so its particles die
        // out before FireEffectManager deactivates it.
        this.FireEffectInstance.transform.parent = null;
        this.emission.rateOverTimeMultiplier = 0f;

        this.FireEffectInstance = null;
        
        FireEffectManagerInstance.Recycle(FireParticle);
    }

    void Update()
    {
        if (this.OnFire && !this.destructible.IsBroked)
        {
            this.Fire();
        }
    }

    void Fire()
    {
        if (this.destructible != null)
        {
            // Fire damage skips the minimum-damage threshold, so even a small fireValue wears
            // resistance down; if the object breaks, this call ends.
            this.destructible.ApplyDamage(this.fireValue * this.FireDammageFactor, true);

            if (this.destructible.IsBroked)
            {
                return;
            }

            // Emission grows by twice fireValue per frame, held between 1 and 20: at fireValue 0.5
            // it rises by 1 each frame.
            this.emission.rateOverTimeMultiplier = Mathf.Clamp(emission.rateOverTimeMultiplier + this.fireValue * 2,1,20);

            // The timer delay is 0.5 when ignition starts it and 0.25 after the first spread;
            // objects without fuel burn but never spread.
            if (this.HasFuel && this.timer.IsTime())
            {
                var fireables = GameUtil.FindFireableInRadius(this.transform.position, 1.55f);

                for (int i = 0; i < fireables.Count; i++)
                {
                    // Skips itself, since the radius search can return this object; a neighbour
                    // starts at this object's current fireValue.
                    if (fireables[i].GetTransform() != this.transform)
                    {
                        fireables[i].ReceiveFire(this.fireValue);
                    }
                }

                timer.Delay = 0.25f;
            }
        }

        this.fireValue += Time.deltaTime * ( 0.005f * this.FireRatio);
    }
    
    public override void ReceiveFire(float burst)
    {
        // Returning before the base call keeps a burning object from spawning a second effect.
        if (this.OnFire)
        {
            return;
        }

        base.ReceiveFire(burst);

        // A disabled script is still counted as burning by the base call but gets no effect and,
        // without Update, no damage.
        if (!this.enabled)
        {
            return;
        }

        this.fireValue = burst;

        this.FireEffectInstance = fireEffectPool.Spawn();
        this.FireEffectInstance.transform.parent = this.transform;
        this.FireEffectInstance.transform.localPosition = Vector2.zero;
        this.FireEffectInstance.transform.localRotation = Quaternion.identity;

        this.FireParticle = this.FireEffectInstance.GetComponent<ParticleSystem>();

        var shape = this.FireParticle.shape;

        if (this.destructible != null)
        {
            // The particle shape copies the first collider: a box's size, or a circle's diameter
            // on every axis, so radius 0.5 gives scale 1.
            if (this.destructible.collider2D is BoxCollider2D)
            {
                shape.scale = ((BoxCollider2D)this.destructible.collider2D).size;
            }
            else if (this.destructible.collider2D is CircleCollider2D)
            {
                shape.scale = Vector3.one * ((CircleCollider2D)this.destructible.collider2D).radius * 2;
            }
            
        }
        else
        {
            // The fallback looks for a box collider on this object, then its children, then its
            // parents; with none, the effect is hidden and the script disabled.
            var boxCollider = GetComponent<BoxCollider2D>();

            if (boxCollider == null)
            {
                boxCollider = GetComponentInChildren<BoxCollider2D>();
            }

            if (boxCollider == null)
            {
                boxCollider = GetComponentInParent<BoxCollider2D>();
            }

            if (boxCollider == null)
            {
                this.FireEffectInstance.SetActive(false);
                this.enabled = false;
                return;
            }

            shape.scale = boxCollider.size;
        }

        this.timer.Delay = 0.5f;
        this.timer.Enable = true;

        this.emission = this.FireParticle.emission;
        this.emission.enabled = true;
        // Emission starts at 5 per second, and Fire then raises it through the multiplier.
        this.emission.rateOverTime = 5;
    }
}
