/*
 * Turns a jointed body into a one-shot pressure button. While something touches it, FixedUpdate
 * reads the joint's vertical reaction force and slides the anchor down in proportion to it. A push
 * at or above ActivationForce, or an impact that fast, fires onPressedEvent once if anyone is
 * subscribed. After that, Update eases the anchor to the pressed position. OnEnable resets it.
 */
using UnityEngine;

public class ButtonBehaviour : MonoBehaviour {
    public Rigidbody2D AnchorRigidBody;
    
    private Vector2 initialPosition, calculatePosition;
    private FixedJoint2D joint;
    private bool pressed;
    [SerializeField]
    private float reactionForceY;
    public bool ReactionNegative;

    public float ActivationForce = 1f;
    public float LocalPositionActivation = 0.1f;

    private int colliderCount;

    public delegate void OnPressed();
    public event OnPressed onPressedEvent;

    void Awake()
    {
        initialPosition = transform.localPosition;
        joint = GetComponent<FixedJoint2D>();
    }

    void OnEnable()
    {
        transform.localPosition = initialPosition;
        calculatePosition = initialPosition;
        calculatePosition.x = 0f;
        pressed = false;
        joint.connectedAnchor = initialPosition;
    }
    
    void FixedUpdate()
    {
        if (pressed)
            return;
        // With nothing touching, the reading is forced to zero, so only a touching body's load can
        // press it.
        if (colliderCount == 0)
            reactionForceY = 0;
        else
            reactionForceY = Mathf.Abs(joint.reactionForce.y);
        if (reactionForceY >= ActivationForce && onPressedEvent != null)
            Press();
        else
        {
            // With ActivationForce 1 and a reading of 0.5, t is 0.5 and the target y lies halfway
            // between the two heights; a reading of 0 gives initialPosition.y.
            calculatePosition.y = Mathf.Lerp(LocalPositionActivation, initialPosition.y, Mathf.Clamp01((ActivationForce - reactionForceY) / ActivationForce));
            joint.connectedAnchor = Vector2.Lerp(joint.connectedAnchor, calculatePosition, Time.fixedDeltaTime * 10);
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // Here the vertical impact speed is compared with ActivationForce, so a fast landing
        // presses at once.
        if (!pressed && Mathf.Abs(collision.relativeVelocity.y) >= ActivationForce && onPressedEvent != null)
            Press();
        colliderCount++;
    }

    void OnCollisionExit2D(Collision2D collision)
    {
        colliderCount--;
    }
	
	void Update () {
        if (pressed)
            joint.connectedAnchor = Vector2.Lerp(joint.connectedAnchor, new Vector2(0, LocalPositionActivation), Time.deltaTime * 10);
	}

    void Press()
    {
        pressed = true;
        onPressedEvent.Invoke();
    }
}
