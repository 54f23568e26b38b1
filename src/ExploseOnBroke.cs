/*
 * Turns a breakable object into an explosion. When its Destructible breaks, the collider is
 * disabled at once and Explose runs after a random delay, or immediately if either bound is zero
 * or less. Explose applies physical damage, fire and a shock wave around the position, shakes the
 * camera, spawns the optional effect and fragment from the pool, hides the object and plays one
 * random sound.
 */
using UnityEngine;

public class ExploseOnBroke : MonoBehaviour
{
    [SerializeField]
    private Destructible destructible;
    
    [SerializeField]
    private PhysicDamageRadius pysicDamageRadius;
    
    [SerializeField]
    private FireBurstRadius fireBurstRadius;
    
    [SerializeField]
    private ShockWave shockWave;

    [SerializeField]
    private GameObject explosionEffect;
    [SerializeField]
    private float shakeForce;

    [SerializeField]
    private GameObject fragment;

    [SerializeField]
    private AudioClip[] explosionEffectSounds;

    /// <summary>
    /// With 0.1 and 0.2 the explosion waits 0.1 to 0.2 seconds.
    /// </summary>
    [SerializeField]
    private float MinDelay = 0.1f;

    [SerializeField]
    private float MaxDelay = 0.2f;

	private void Awake ()
	{
	    if (this.destructible == null)
	    {
	        this.destructible = GetComponent<Destructible>();
	    }

	    if (this.destructible == null)
	    {
	        Debug.LogError("DisableOnBroke - component2D is null");
	        return;
	    }

	    if (!this.destructible.IsBreakable)
	    {
	        Debug.LogWarning("DisableOnBroke - this component2D is not breakable");
	    }

	    this.destructible.onBrokeEvent += c2D =>
	    {
	        // Disabled before the delay so the broken object stops colliding while it waits.
	        this.destructible.collider2D.enabled = false;

	        if (MinDelay > 0 && MaxDelay > 0)
	        {
	            this.Invoke("Explose", Random.Range(MinDelay, MaxDelay));
	        }
	        else
	        {
	            this.Explose();
	        }
	    };
	}

    public void Explose()
    {
        this.pysicDamageRadius.Apply(this.transform.position, this.destructible.collider2D);
        this.fireBurstRadius.Apply(this.transform.position);
        EZCameraShake.CameraShaker.Instance.ShakeOnce(shakeForce,shakeForce,0.1f,1f);
        this.shockWave.Apply(this.transform.position);

        if (this.explosionEffect != null)
        {
			GameSingleton<SimplePoolManager>.Instance.Spawn(this.explosionEffect, this.transform.position);
        }

        if (this.fragment != null)
        {
            GameSingleton<SimplePoolManager>.Instance.Spawn(this.fragment, this.transform.position);
        }
        
        this.gameObject.SetActive(false);
        // The int overload of Random.Range excludes the upper bound, so the index stays in range;
        // the array must hold at least one clip.
        SoundFXManager.PlayOneShot(explosionEffectSounds[Random.Range(0,explosionEffectSounds.Length)]);
    }
}
