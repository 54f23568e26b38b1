/*
 * A bomb that clamps onto a Destructible when dropped on it, then explodes after a short delay,
 * breaking that object and pushing nearby bodies. A successful drop moves the break subscription
 * to the newly clamped object. Activation, or the clamped object breaking, schedules Explode
 * through Invoke. Explode disables the bomb, and the base OnDisable then clears its registration
 * and IsActivated.
 */
using UnityEngine;
using EZCameraShake;

public class ClampBombBehaviour : BaseItemBehaviour
{
    [SerializeField]
    private GameObject explosionEffect;
    [SerializeField]
    private AudioClip[] explosionEffectSounds;
    [SerializeField]
    private GameObject fragmentBurstEffect;

    [SerializeField]
    private ShockWave shockWave;
    [SerializeField]
    private float shakeForce;

    GameObject ledEffect;

    Destructible clamped;

    float chainTimer = -1f;

    protected override void Awake()
    {
        base.Awake();

        ledEffect = transform.Find("LedEffect").gameObject;
        DragItemBehaviour.onDrop += (isSucess) =>
        {
            if (isSucess)
            {
                if (clamped != null)
                {
                    clamped.onBrokeEvent -= ParentBroke;
                }
                // Any earlier target was unsubscribed above, so only the current clamped object
                // can set the bomb off.
                clamped = DragItemBehaviour.ClampComponent2D;
                clamped.onBrokeEvent += ParentBroke;
                ledEffect.SetActive(true);
                SoundFXManager.PlayOneShot(SondFXConstantes.Instance.clamp);
            }
        };
    }
    protected override void OnEnable()
    {
        base.OnEnable();

        ledEffect.SetActive(false);
        clamped = null;
        // Counts only active bombs, this one included: with 3 active, each waits 0.3 s before
        // exploding.
        chainTimer = FindObjectsOfType<ClampBombBehaviour>().Length * .1f;
    }

    protected override void Activate()
    {
        if (IsActivated)
            return;
        IsActivated = true;
        // IsActivated is set even when the bomb is not yet clamped, so any later call here returns
        // at once.
        if (DragItemBehaviour.IsDrop && DragItemBehaviour.ClampComponent2D != null)
        {
            Invoke("Explode", chainTimer);
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (clamped != null)
        {
            clamped.onBrokeEvent -= ParentBroke;
        }
    }

    private void ParentBroke(Destructible src)
    {
        src.onBrokeEvent -= ParentBroke;
        // The clamped object may turn itself off as it breaks, and this child with it: leaving it
        // turns the bomb back on, and it goes off on its own.
        transform.SetParent(null);
        if (!IsActivated && !IsInvoking("Explode"))
            Invoke("Explode", chainTimer);
        IsActivated = true;
        clamped = null;
    }

    private void Explode()
    {
        GameSingleton<SimplePoolManager>.Instance.Spawn(explosionEffect, transform.position);
        GameSingleton<SimplePoolManager>.Instance.Spawn(fragmentBurstEffect, transform.position);
        transform.SetParent(null);
        if (clamped != null)
            clamped.Broke();
        shockWave.Apply(transform.position);
        gameObject.SetActive(false);
        SoundFXManager.PlayOneShot(explosionEffectSounds[Random.Range(0, explosionEffectSounds.Length)]);
        // The shake fades in over 0.1 s and fades out over 1 s.
        CameraShaker.Instance.ShakeOnce(shakeForce, shakeForce, .1f, 1);
    }
}
