/*
 * Plays one looping background track and cross-fades between tracks: a new clip first fades the
 * current one out to zero, then the clip is swapped and faded back in to the stored music volume.
 * The singleton owns a nested BackgroundAudio that holds the source and the fade state, and its
 * Update drives the fade each frame. Scene loads pick a track from the scene name, silent mode
 * holds the volume down, and the volume factor is saved to player preferences.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class MusicManager : GameSingleton<MusicManager>
{
    #region private
    class BackgroundAudio
    {
        #region private enum
        internal enum FADE_STATE
        {
            FADE_IN,
            FADE_OUT,
            NONE
        }
        #endregion

        #region attributes
        AudioClip current;
        AudioClip next;
        internal AudioSource audioSource;
        /// <summary>
        /// Used as a duration: each frame adds or removes deltaTime / fadeSpeed of the volume
        /// factor, so a full fade takes about fadeSpeed seconds. With 2 and a 0.75 factor at 0.02 s
        /// per frame, each step is 0.0075 and 100 frames reach 0.75.
        /// </summary>
        internal float fadeSpeed;
        internal FADE_STATE fadeState;
        #endregion

        #region constructor
        public BackgroundAudio()
        {
            audioSource = new GameObject("BackgroundAudio").AddComponent<AudioSource>();
            audioSource.gameObject.transform.parent = GameSingleton<MusicManager>.Instance.transform;
            audioSource.loop = true;
            audioSource.volume = 0;
        }
        #endregion

        #region public API
        public void SetNext(AudioClip next, float fadeSpeed)
        {
            // Asking for the clip already playing changes nothing; with nothing playing yet, the
            // fade goes straight to fading in.
            if (current != next)
            {
                this.fadeSpeed = fadeSpeed;
                this.next = next;
                if (current == null)
                {
                    fadeState = FADE_STATE.FADE_IN;
                }
                else
                {
                    fadeState = FADE_STATE.FADE_OUT;
                }
            }            
        }

        public void Update()
        {     
            // While silent, the source is pushed toward zero every frame, and the pending clip is
            // not swapped in until UnSilent restores FADE_IN.
            if(GameSingleton<MusicManager>.Instance.silentMode)
            {
                FadeOut();
                return;
            }

            switch (fadeState)
            {
                case FADE_STATE.FADE_IN:
                    FadeIn();
                    break;
                case FADE_STATE.FADE_OUT:
                    FadeOut();
                    break;
            }
        }
        #endregion
        
        #region private API
        private void FadeIn()
        {
            // The swap happens on the first fade-in frame after a fade-out, so the new clip starts
            // quietly and rises.
            if (next != null)
            {
                audioSource.clip = next;
                audioSource.Play();
                current = next;
                next = null;
            }

            if (audioSource.volume < GameSingleton<MusicManager>.Instance.volumeFactor)
            {
                audioSource.volume += Time.deltaTime / fadeSpeed * GameSingleton<MusicManager>.Instance.volumeFactor;
            }
            else
            {
                fadeState = FADE_STATE.NONE;
            }
        }
        private void FadeOut()
        {
            if (audioSource.volume > 0)
            {
                audioSource.volume -= Time.deltaTime / fadeSpeed * GameSingleton<MusicManager>.Instance.volumeFactor;
            }
            else
            {
                // Reaching zero switches to fading in, where a pending clip is swapped in.
                fadeState = FADE_STATE.FADE_IN;
            }
        }
        #endregion
    }
    #endregion

    #region properties
    public static float Volume
    {
        get { return GameSingleton<MusicManager>.Instance.volumeFactor; }
        set
        {
            GameSingleton<MusicManager>.Instance.volumeFactor = Mathf.Clamp01(value);

            // A louder source drops to the new level at once, and with no fade running the source
            // takes the new level directly; a fade-in in progress keeps climbing toward it
            // instead.
            if ( GameSingleton<MusicManager>.Instance.backgoundAudio.audioSource.volume > GameSingleton<MusicManager>.Instance.volumeFactor || GameSingleton<MusicManager>.Instance.backgoundAudio.fadeState == BackgroundAudio.FADE_STATE.NONE)
            {
                GameSingleton<MusicManager>.Instance.backgoundAudio.audioSource.volume = GameSingleton<MusicManager>.Instance.volumeFactor;
            }

            PlayerPrefs.SetFloat(VOLUME_FACTOR_KEY, GameSingleton<MusicManager>.Instance.volumeFactor);
        }
    }
    #endregion

    #region attributes
    float volumeFactor;
    BackgroundAudio backgoundAudio;

    const string VOLUME_FACTOR_KEY = "VOLUME_MUSIC_FACTOR_KEY";
    bool silentMode;
    MusicConstantes musicConstantes;
    #endregion

    #region unity
    protected override void InitSingleton()
    {
        base.InitSingleton();
        backgoundAudio = new BackgroundAudio();

        if (PlayerPrefs.HasKey(VOLUME_FACTOR_KEY))
        {
            volumeFactor = PlayerPrefs.GetFloat(VOLUME_FACTOR_KEY);
        }
        else
        {
            volumeFactor = 0.75f;
        }
        musicConstantes = MusicConstantes.Instance;
        
        // Because the source starts at full level, the first SetNext's fade-in finds the volume
        // already reached, so the first track begins without a fade.
        backgoundAudio.audioSource.volume = volumeFactor;

        SceneManager.sceneLoaded += SceneLoad;
    }
    #endregion

    #region public API
    public static void Pause()
    {
        GameSingleton<MusicManager>.Instance.backgoundAudio.audioSource.Pause();
    }
    public static void Resume()
    {
        GameSingleton<MusicManager>.Instance.backgoundAudio.audioSource.UnPause();
    }
    
    public void Silent( float fadeSpeed)
    {
        silentMode = true;
        backgoundAudio.fadeSpeed = fadeSpeed;
    }

    public void UnSilent( float fadeSpeed)
    {
        silentMode = false;
        backgoundAudio.fadeSpeed = fadeSpeed;
        backgoundAudio.fadeState = BackgroundAudio.FADE_STATE.FADE_IN;
    }
    #endregion
    
    void Update()
    {
        backgoundAudio.Update();
    }

    public void PlayBackground(AudioClip next, float fadeInSpeed)
    {
        backgoundAudio.SetNext(next, fadeInSpeed);
    }

    void SceneLoad(Scene scene, LoadSceneMode lsm)
    {
        // Names containing these markers choose a track with a two-second fade. Any other scene
        // keeps the current music, and a scene with the same track changes nothing.
        if (scene.name.Contains("Menu"))
        {
            PlayBackground(musicConstantes.menu, 2);
        }
        else if (scene.name.Contains("_W01_"))
        {
            PlayBackground(musicConstantes.world01, 2);
        }
        else if (scene.name.Contains("_W02_"))
        {
            PlayBackground(musicConstantes.world02, 2);
        }
    }
}
