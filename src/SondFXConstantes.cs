/*
 * Lazily builds one shared set of sound-effect clips, loading each from Resources by name the
 * first time Instance is read. Interface clicks, scoring, game over, victory and the three star
 * sounds are exposed as properties that outside code can only read. The effects manager takes the
 * fire clip for its looping fire sources.
 */
using UnityEngine;

public class SondFXConstantes
{
    #region properties
    public AudioClip buttonClic { get; protected set; }
    public AudioClip buttonClicLock { get; protected set; }
    public AudioClip scorePop { get; protected set; }
    public AudioClip gameOver { get; protected set; }
    public AudioClip victory { get; protected set; }
    public AudioClip star1 { get; protected set; }
    public AudioClip star2 { get; protected set; }
    public AudioClip star3 { get; protected set; }
    public AudioClip clamp { get; protected set; }
    public AudioClip fire { get; protected set; }
    #endregion

    #region pattern singleton
    static SondFXConstantes instance;
    public static SondFXConstantes Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SondFXConstantes();
            }
            return instance;
        }
    }

    /// <summary>
    /// Loading runs synchronously inside the first Instance call, and any name not found leaves its
    /// property null.
    /// </summary>
    private SondFXConstantes()
    {
        buttonClic = Resources.Load<AudioClip>("UI_ButtonClick");
        buttonClicLock = Resources.Load<AudioClip>("UI_ButtonClickLock");
        scorePop = Resources.Load<AudioClip>("UI_Point");
        gameOver = Resources.Load<AudioClip>("Game Over Sound");
        victory = Resources.Load<AudioClip>("Victory Sound Effect");
        star1 = Resources.Load<AudioClip>("star-1");
        star2 = Resources.Load<AudioClip>("star-2");
        star3 = Resources.Load<AudioClip>("star-3");
        clamp = Resources.Load<AudioClip>("clamp");
        fire = Resources.Load<AudioClip>("fire7s");
    }
    #endregion

}
