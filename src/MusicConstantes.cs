/*
 * Lazily creates one shared holder whose constructor loads the menu clip and two world background
 * clips from Resources by name. The music manager's scene handling reads them.
 */
using UnityEngine;

public class MusicConstantes
{
    #region properties
    public AudioClip menu { get; protected set; }
    public AudioClip world01 { get; protected set; }
    public AudioClip world02 { get; protected set; }
    #endregion

    #region pattern singleton
    static MusicConstantes instance;
    public static MusicConstantes Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new MusicConstantes();
            }
            return instance;
        }
    }

    private MusicConstantes()
    {
        // Resources.Load returns null for a name it does not find, leaving that clip unset.
        menu = Resources.Load<AudioClip>("record20150801144132");
        world01 = Resources.Load<AudioClip>("record20150413224933");
        world02 = Resources.Load<AudioClip>("198489__audio-contributor__african-tribal-drums-beat-3");
    }
    #endregion

}
