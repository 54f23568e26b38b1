/*
 * Makes a draggable explosive that burns a fuse and then explodes once it has been dropped and is
 * lit by the explosion button or by fire. Activate spawns a wick effect, starts a timer and locks
 * dragging. Update polls the timer, and Explode spawns effects, shakes the camera, applies radius
 * damage and a shock wave, plays a random sound and deactivates the object. Enabling the object
 * registers it in FireUtil.Fireables so fire can reach it.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DynamiteBehaviour : BaseItemBehaviour, IFireable {

   [SerializeField]
   private Vector2 fireWickPosition;

   [SerializeField]
   private GameObject fireWickEffect;
   [SerializeField]
   private GameObject explosionEffect;
   [SerializeField]
   private AudioClip[] explosionEffectSounds;
   [SerializeField]
   private GameObject fragmentBurstEffect;
   [SerializeField]
   private float shakeForce;

   [SerializeField]
   private PhysicDamageRadius damageRadius;
   [SerializeField]
   private ShockWave shockWave;

   private GameObject fireWickEffectInstance;
   private SimpleTimer timer;
   private Collider2D myCollider;

   [SerializeField]
   private float delay;

   private bool onFire;

   protected override void Awake()
   {
      base.Awake();
      myCollider = GetComponent<Collider2D>();
   }

   protected override void OnDisable()
   {
      base.OnDisable();
      // Pooled objects are reused, so draggability, the fuse timer, the fire flag and fire
      // registration are reset here.
      DragItemBehaviour.IsDraggable = true;

      if (fireWickEffectInstance != null)
         fireWickEffectInstance.SetActive(false);
      timer = null;
      onFire = false;

      FireUtil.Fireables.Remove(this);
   }

   protected override void OnEnable()
   {
      base.OnEnable();
      FireUtil.Fireables.Add(this);
   }

   void Update()
   {
      if (timer != null)
      {
         if (timer.IsTime())
         {
            Explode();
         }
      }
   }

   private void Explode()
   {
      if (explosionEffect != null)
      {
         GameSingleton<SimplePoolManager>.Instance.Spawn(explosionEffect, transform.position);
      }

      if (fragmentBurstEffect != null)
      {
         GameSingleton<SimplePoolManager>.Instance.Spawn(fragmentBurstEffect, transform.position);
      }

      EZCameraShake.CameraShaker.Instance.ShakeOnce(shakeForce, shakeForce, 0.1f, 1f);


      // Both effects are centred on the collider's offset point, and the damage call also receives
      // this collider.
      damageRadius.Apply((Vector2)transform.position + myCollider.offset, myCollider);
      shockWave.Apply((Vector2)transform.position + myCollider.offset);
      SoundFXManager.PlayOneShot(explosionEffectSounds[UnityEngine.Random.Range(0, explosionEffectSounds.Length)]);

      // Deactivating runs OnDisable, which resets this object.
      gameObject.SetActive(false);
   }

   /// <summary>
   /// Does nothing if already lit or not yet dropped. Unsubscribing from ExplosionButton.OnClick
   /// keeps a later click from calling it again. The timer gets the reciprocal of a value within
   /// ±10% of delay: delay 2 gives 1/2.2 to 1/1.8, about 0.45 to 0.56.
   /// </summary>
   protected override void Activate()
   {
      if (IsActivated || !DragItemBehaviour.IsDrop)
         return;

      ExplosionButton.OnClick -= Activate;
      IsActivated = true;

      fireWickEffectInstance = GameSingleton<SimplePoolManager>.Instance.Spawn(fireWickEffect);
      fireWickEffectInstance.transform.rotation = transform.rotation;
      fireWickEffectInstance.transform.SetParent(transform);
      fireWickEffectInstance.transform.localPosition = fireWickPosition;
      timer = new SimpleTimer(1f / UnityEngine.Random.Range(delay*0.9f, delay*1.1f));

      DragItemBehaviour.IsDraggable = false;
   }

   /// <summary>
   /// onFire is set even when Activate returns early because the fuse is already lit.
   /// </summary>
   public void ReceiveFire(float burst)
   {
      if (!DragItemBehaviour.IsDrop)
         return;

      Activate();
      onFire = true;
   }

   public bool IsOnFire()
   {
      return onFire;
   }

   public Transform GetTransform()
   {
      return transform;
   }
}
