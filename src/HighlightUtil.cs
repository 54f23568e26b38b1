/*
 * A lazily created singleton, loaded from the HighlightUtil resource prefab, that owns one
 * highlight sprite and makes it follow a target object each frame. Setting Mono.Target shows the
 * sprite on that object while the object is active in the hierarchy. Clearing the target, or
 * deactivating it, hides the sprite.
 */
using UnityEngine;

public class HighlightUtil : MonoBehaviour {

    protected static GameObject highlightPrefab;
    private static HighlightUtil instance;

    public static HighlightUtil Instance
    {
        get
        {
            if(instance == null)
            {
                instance = Instantiate(Resources.Load<GameObject>("HighlightUtil")).GetComponent<HighlightUtil>();
            }
            return instance;
        }
    }

    public Mono MonoHighLight;


    void Awake()
    {
        // This must come before new Mono(), because that constructor parents the sprite under
        // HighlightUtil.instance.
        instance = this;
        MonoHighLight = new Mono();
    }

    void Update()
    {
        if (MonoHighLight != null)
            MonoHighLight.Update();
    }

    void OnDestroy()
    {
        // Clearing it lets the next Instance access create a fresh one.
        instance = null;
    }

    public class Mono
    {
        public GameObject Target;
        private Animator animator;
        private GameObject monoHighLight;
        private SpriteRenderer spriteRenderer;

        public Mono()
        {
            monoHighLight = Instantiate(Resources.Load<GameObject>("MonoHighLight"));
            monoHighLight.transform.parent = HighlightUtil.instance.transform;
            spriteRenderer = monoHighLight.GetComponent<SpriteRenderer>();
            animator = monoHighLight.GetComponent<Animator>();
            monoHighLight.gameObject.SetActive(false);
        }


        public void Update()
        {
            monoHighLight.gameObject.SetActive(Target != null && Target.activeInHierarchy);
            if (Target != null && Target.activeInHierarchy)
            {
                monoHighLight.transform.position = Target.transform.position;
                monoHighLight.transform.rotation = Target.transform.rotation;
            }
        }

        public void SetValideState(bool valide)
        {
            // Turning the animator off stops its effect, and the colour and scale are then set
            // back to white and one by hand.
            animator.enabled = valide;
            if (!valide)
            {
                spriteRenderer.color = Color.white;
                monoHighLight.transform.localScale = Vector3.one;
            }
        }
    }
}
