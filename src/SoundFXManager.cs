/*
 * Plays short sound effects at a shared, saved volume using a stack of reusable hidden sound
 * objects. Each one plays a clip, returns itself to the stack when done, and is reused before a
 * new one is created. Collision and destruction sounds are rate-limited per material by a
 * timer-driven gate. A fixed set of looping fire sources is switched on or off each frame to match
 * the number of burning objects. Volume zero short-circuits both playing and the per-frame work.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundFXManager : GameSingleton<SoundFXManager>
{
    #region inner class
    /// <summary>
    /// Gate for one material: after a sound plays, acceptTrigger stays false until the timer has
    /// run a full interval, polled from the manager's Update.
    /// </summary>
    private class TriggerPool
    {
        public bool acceptTrigger { get; protected set; }
        SimpleTimer timer = new SimpleTimer(10);

        /// <summary>
        /// The manager passes 5, which allows at most one sound per material every 0.2 s.
        /// </summary>
        public TriggerPool(int frequency)
        {
            timer = new SimpleTimer(frequency);
        }

        public void Update()
        {
            if(timer.IsTime())
            {
                acceptTrigger = true;
            }
        }

        internal void Triggered()
        {
            acceptTrigger = false;
            timer.Reset();
        }
    }

    /// <summary>
    /// Pooled player living under the manager's transform; it stays active only while its clip
    /// plays.
    /// </summary>
    public class SoundFX : MonoBehaviour
    {
        AudioSource audioSource;
        bool paused;

        void Awake()
        {
            audioSource = gameObject.AddComponent<AudioSource>();
            audioSource.playOnAwake = false;
            audioSource.loop = false;
            gameObject.transform.parent = GameSingleton<SoundFXManager>.Instance.transform;
            PauseManager.onPause += OnPause;
            PauseManager.onResume += OnResume;
        }

        void Update()
        {
            // A paused source reports not playing; it is kept until it resumes.
            if (!audioSource.isPlaying && !paused)
            {
                // Going back on the stack and deactivating here is what lets InternalPlayOneShot
                // reuse it; PlayOneShot reactivates it.
                GameSingleton<SoundFXManager>.Instance.soundFXPool.Push(this);
                gameObject.SetActive(false);
                return;
            }

            // Reapplied each frame, so volume changes reach sounds already playing.
            audioSource.volume = GameSingleton<SoundFXManager>.Instance.volumeFactor;
        }

        public void PlayOneShot(AudioClip clip)
        {
            gameObject.SetActive(true);
            audioSource.clip = clip;
            audioSource.Play();
        }

        void OnPause()
        {
            paused = true;
            audioSource.Pause();
        }

        void OnResume()
        {
            paused = false;
            audioSource.UnPause();
        }
    }
    #endregion

    #region attributes
    float volumeFactor;
    const string VOLUME_FACTOR_KEY = "VOLUME_FX_FACTOR_KEY";

    Stack<SoundFX> soundFXPool;
    Dictionary<MaterialProperties, TriggerPool> triggerPools = new Dictionary<MaterialProperties, TriggerPool>(7);
    [SerializeField]
    AudioSource[] FireSounds;
    #endregion

    #region Unity

    protected override void InitSingleton()
    {
        base.InitSingleton();

        // One looping source per possible concurrent fire sound, each with a ParticleSound that
        // tracks volume and pause.
        FireSounds = new AudioSource[GameConstantes.MAX_FIRE_SOUNDS];

        for (int i = 0; i < FireSounds.Length; i++)
        {
            GameObject fs = new GameObject("FireSound_" + i);
            fs.transform.parent = transform;
            FireSounds[i] = fs.AddComponent<AudioSource>();
            fs.AddComponent<ParticleSound>();
            FireSounds[i].clip = SondFXConstantes.Instance.fire;
            FireSounds[i].loop = true;
        }

        soundFXPool = new Stack<SoundFX>();

        if (PlayerPrefs.HasKey(VOLUME_FACTOR_KEY))
        {
            volumeFactor = PlayerPrefs.GetFloat(VOLUME_FACTOR_KEY);
        }
        else
        {
            volumeFactor = 0.75f;
        }
    }
    #endregion

    #region public API
    public static void PlayOneShot(AudioClip audioClip)
    {
        // early return
        if (GameSingleton<SoundFXManager>.Instance.volumeFactor == 0)
        {
            return;
        }

        GameSingleton<SoundFXManager>.Instance.InternalPlayOneShot(audioClip);
    }

    void InternalPlayOneShot(AudioClip audioClip)
    {
        SoundFX soundFX;
        // Reuses a finished player when one is on the stack, otherwise creates one. The new
        // object's Awake adds its source and parents it before the clip is set.
        if (soundFXPool.Count > 0)
        {
            soundFX = soundFXPool.Pop();
        }
        else
        {
            soundFX = new GameObject("SoundFX").AddComponent<SoundFX>();
        }
        soundFX.PlayOneShot(audioClip);
    }
    #endregion

    /// <summary>
    /// Pour plus de performance et jouer moins de son by destroy 
    /// </summary>
    public void TriggerCollision(MaterialProperties material)
    {
        // early return
        if (GameSingleton<SoundFXManager>.Instance.volumeFactor == 0 || material.CollisionClips.Length == 0)
            return;

        // The first hit on a material plays at once and creates its gate; later hits play only
        // while the gate is open. Destruction shares the same gate, so either kind can silence the
        // other for a 0.2 s interval.
        if (triggerPools.ContainsKey(material))
        {
            if (triggerPools[material].acceptTrigger)
            {
                // Random.Range with integers excludes the upper bound, so any clip index from 0 to
                // Length - 1 can be picked.
                PlayOneShot(material.CollisionClips[Random.Range(0, material.CollisionClips.Length)]);
                triggerPools[material].Triggered();
            }
            
        }
        else
        {
            triggerPools.Add(material, new TriggerPool(5));
            PlayOneShot(material.CollisionClips[Random.Range(0, material.CollisionClips.Length)]);
            triggerPools[material].Triggered();
        }        
    }

    public void TriggerDestruction(MaterialProperties material)
    {
        // early return
        if (GameSingleton<SoundFXManager>.Instance.volumeFactor == 0 || material.DestructionClips.Length == 0)
            return;

        if (triggerPools.ContainsKey(material))
        {
            if (triggerPools[material].acceptTrigger)
            {
                PlayOneShot(material.DestructionClips[Random.Range(0, material.DestructionClips.Length)]);
                triggerPools[material].Triggered();
            }
           
        }
        else
        {
            triggerPools.Add(material, new TriggerPool(5));
            PlayOneShot(material.DestructionClips[Random.Range(0, material.DestructionClips.Length)]);
            triggerPools[material].Triggered();
        }
    }

    void Update()
    {
        // At zero volume, the trigger gates stop updating and the fire sources keep their last
        // active state.
        if (GameSingleton<SoundFXManager>.Instance.volumeFactor == 0)
            return;

        enumerator = triggerPools.GetEnumerator();
        while(enumerator.MoveNext())
        {
            enumerator.Current.Value.Update();
        }

        // manage fire sfx
        for (int i = 0; i < FireSounds.Length; i++)
        {
            // Source i stays active while OnFireCount is above i, so more fire loops sound as the
            // count rises and none sounds without fire.
            FireSounds[i].gameObject.SetActive(FireUtil.OnFireCount > i);
        }
    }

    #region properties
    public static float Volume
    {
        get { return GameSingleton<SoundFXManager>.Instance.volumeFactor; }
        set
        {
            // Only stores and saves the factor; playing sound objects pick it up in their own
            // Update.
            GameSingleton<SoundFXManager>.Instance.volumeFactor = Mathf.Clamp01(value);
            PlayerPrefs.SetFloat(VOLUME_FACTOR_KEY, GameSingleton<SoundFXManager>.Instance.volumeFactor);
        }
    }
    #endregion

    Dictionary<MaterialProperties, TriggerPool>.Enumerator enumerator;
}
