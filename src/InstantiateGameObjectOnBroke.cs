/*
 * Spawns pooled objects when the parent Destructible breaks. Awake checks the setup, tinting the
 * sprite red when something is missing, resolves one pool for each SpawnConfiguration and
 * subscribes onBroke. Each break spawns every configuration at its offset and rotation, then turns
 * it around this object by its current angle, and can copy the broken object's LastVelocity onto
 * the spawned body.
 */
using UnityEngine;

public class InstantiateGameObjectOnBroke : MonoBehaviour
{
    private Destructible component2D;
    [SerializeField]
    private bool transfertVelosity;

    [HideInInspector]
    public SpawnConfiguration[] spawnConfigurations;

    public bool IsDust;
    public float additionnalTorqueForce = 30;

    void Awake()
    {
        // A disabled component never subscribes, so it spawns nothing on break.
        if (!this.enabled)
        {
            return;
        }

        this.CheckComponents();
        this.InitPool();
        this.component2D.onBrokeEvent += this.onBroke;
    }

    void onBroke(Destructible destructible)
    {
        if (IsDust)
        {
            // Dust is skipped when PlayBrokeParticle is off or the dust list has reached
            // GameConstantes.MAXIMUM_DUST.
            if (!destructible.PlayBrokeParticle || Destructible.DustInGame.Count >= GameConstantes.MAXIMUM_DUST)
            {
                return;
            }
        }

        for (int i = 0; i < spawnConfigurations.Length; i++)
        {
            SpawnConfiguration spawnConfiguration = spawnConfigurations[i];

            GameObject go = spawnConfiguration.ThePool.Spawn((Vector2)this.transform.position + spawnConfiguration.localPosition, Quaternion.Euler(0f, 0f, spawnConfiguration.zRotation));
            // The offset is placed unrotated, then RotateAround swings it by this object's z
            // angle: offset (1,0) on an object turned 90 degrees lands at (0,1) from it.
            go.transform.RotateAround(this.transform.position,new Vector3(0f, 0f, 1f),this.transform.eulerAngles.z);
            
            if (transfertVelosity)
            {
                // The spawned object needs a Rigidbody2D whenever velocity is transferred.
                var body = go.GetComponent<Rigidbody2D>();
                body.velocity = destructible.LastVelocity;

                if (IsDust && additionnalTorqueForce > 0)
                {
                    // Dust also gets a random torque between minus and plus
                    // additionnalTorqueForce.
                    body.AddTorque(Random.Range(-additionnalTorqueForce, additionnalTorqueForce), ForceMode2D.Force);
                }
            }
        }

    }

    private void CheckComponents()
    {
        component2D = this.GetComponentInParent<Destructible>();

        if (component2D == null)
        {
            Debug.LogError("InstantiateGameObjectOnBroke - component2D is null");

            
            this.GetComponent<SpriteRenderer>().color = Color.red;
        }
        else
        {
            if (!component2D.IsBreakable)
            {
                Debug.LogWarning("InstantiateGameObjectOnBroke - this component2D is not breakable : " + component2D.gameObject.name);
                this.GetComponent<SpriteRenderer>().color = Color.red;
            }
        }

        if (spawnConfigurations == null || spawnConfigurations.Length == 0)
        {
            Debug.LogWarning("InstantiateGameObjectOnBroke - spawnConfigurations is null or empty");
            this.GetComponent<SpriteRenderer>().color = Color.red;
        }
    }

    private void InitPool()
    {
        var manager = GameSingleton<SimplePoolManager>.Instance;

        foreach (var spawnConfiguration in spawnConfigurations)
        {
            spawnConfiguration.ThePool = manager.GetPool(spawnConfiguration.gameObject);
        }
    }
}
