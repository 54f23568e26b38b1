/*
 * Turns a 2D trigger box into a lava pool. Bodies inside are eased toward a slow upward drift.
 * Each overlapping collider gets an OnMagma record keyed by that collider, added on enter and
 * dropped on exit. When the timer fires in LateUpdate, every record damages its submerged
 * destructibles and spawns splash bubbles at the box's top edge from one pool shared by all Magma
 * instances.
 */
using System.Collections.Generic;
using UnityEngine;

public class Magma : MonoBehaviour
{
    public GameObject LavaBubbleSplash;
    public float gravitySpeed = 1f;
    private Dictionary<Collider2D, OnMagma> splash = new Dictionary<Collider2D, OnMagma>();
    float yPosition;


    private SimpleTimer timer = new SimpleTimer(2f);

    void Awake()
    {
        var collider = GetComponent<BoxCollider2D>();
        // The top of the box: with y 3, offset 0 and height 4 this gives 5; this line is where
        // bubbles spawn and the depth reference for fire and damage.
        yPosition = transform.position.y + collider.offset.y + collider.size.y / 2f;

        // The pool is static, so the first Magma to wake creates it and caps it at 15, and later
        // instances reuse it.
        if (splashPool == null)
        {
            splashPool = GameSingleton<SimplePoolManager>.Instance.GetPool(LavaBubbleSplash);
            splashPool.LimitSize = 15;
        }
    }

    private static SimplePoolManager.Pool splashPool;

    void OnTriggerEnter2D(Collider2D collision)
    {
        collision.attachedRigidbody.angularVelocity = 1f;
        splash.Add(collision, new OnMagma(splashPool, yPosition, collision));
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        var body = collision.attachedRigidbody;
        // This eases the velocity toward (0, 0.5) by a fraction deltaTime times gravitySpeed each
        // step; a body falling at (0, -10) with a fraction of 0.02 becomes (0, -9.79).
        body.velocity = Vector2.Lerp(body.velocity, Vector2.up * 0.5f, Time.deltaTime * gravitySpeed);
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        collision.attachedRigidbody.gravityScale = 1f;
        splash.Remove(collision);
    }

    void LateUpdate()
    {
        if (timer.IsTime())
        {
            // Updates run over a copied array, so entries added or removed while damage is applied
            // can't disturb the loop.
            var values = splash.Values;
            OnMagma[] array = new OnMagma[values.Count];
            values.CopyTo(array, 0);


            for (int i = 0; i < array.Length; i++)
            {
                array[i].Update();
            }
        }
    }

    /// <summary>
    /// Holds one submerged collider's destructibles and fire state. On each timer tick it damages
    /// the parts below a line half a unit above the surface and spawns a bubble on every other hit.
    /// </summary>
    class OnMagma
    {
        SimplePoolManager.Pool splashPool;
        Destructible[] Destructibles;
        float yPosition;
        Collider2D collider2D;
        float dmg;
        float yPositionFixed;

        bool spawnBubble = true;

        public OnMagma(SimplePoolManager.Pool splashPool, float yPosition, Collider2D collider2D)
        {
            this.splashPool = splashPool;
            this.collider2D = collider2D;
            // Wall-tagged colliders collect destructibles from all their children. Others use
            // their own, falling back to their parents when they have none.
            if (collider2D.CompareTag(Wall.Tag))
            {
                Destructibles = collider2D.GetComponentsInChildren<Destructible>();
            }
            else
            {
                Destructibles = collider2D.GetComponents<Destructible>();
                if (Destructibles.Length == 0)
                {
                    Destructibles = collider2D.GetComponentsInParent<Destructible>();
                }
            }

            for (int i = 0; i < Destructibles.Length; i++)
            {
                Destructibles[i].PlayBrokeParticle = false;
            }

            yPositionFixed = yPosition + 0.5f;
            this.yPosition = yPosition;

            for (int i = 0; i < Destructibles.Length; i++)
            {
                var f = Destructibles[i].GetComponent<IFireable>();
                if (f != null)
                {
                    // Only fireables lower than one unit above the surface are given the small
                    // fire amount.
                    if (f.GetTransform().position.y < yPosition + 1f)
                    {
                        f.ReceiveFire(0.00001f);
                    }
                }
            }

            if (Destructibles.Length == 0)
            {
                var f = collider2D.GetComponent<IFireable>();
                if (f != null)
                {
                    f.ReceiveFire(0.1f);
                }
            }
            else
            {
                // Damage per tick comes from the first destructible's resistance, so a resistance
                // of 50 gives 5 to every part.
                dmg = Destructibles[0].materialProperties.Resistance * 0.1f;
            }

        }
        public void Update()
        {
            for (int i = 0; i < Destructibles.Length; i++)
            {
                var d = Destructibles[i];
                var pos = d.transform.position;
                if (pos.y < yPositionFixed)
                {
                    d.PlayBrokeParticle = false;
                    d.ApplyDamage(dmg, true);
                    if (spawnBubble)
                    {
                        splashPool.Spawn(new Vector2(pos.x, yPosition));
                    }
                    // The flag persists across parts and ticks, so bubbles alternate rather than
                    // appearing for every submerged part.
                    spawnBubble = !spawnBubble;
                }
            }

            if (Destructibles.Length == 0)
            {
                if (spawnBubble)
                {
                    splashPool.Spawn(new Vector2(collider2D.transform.position.x, yPosition));
                }
                spawnBubble = !spawnBubble;
            }
        }
    }
}
