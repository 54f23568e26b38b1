using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(BoxCollider2D))]
[RequireComponent(typeof(VelocityHelper))]
public class Wall : MonoBehaviour, ICollisionHelper {
	public const string Tag = "Wall";

	public List<Destructible> Children {
		get;
		protected set;
	}

	public bool IsBreakable {
		get {
			return isBreakable;
		}
	}

	[SerializeField] private bool isBreakable = true;

	static GameObject emptyWall;

	private bool refreshCollider = false;

	private Vector2 lastContactPoint;
	private bool IsBrocked = false;

	private Rigidbody2D rigidbody2D;
	public Rigidbody2D Rigidbody2D {
		get {
			if(rigidbody2D == null) 
				rigidbody2D = GetComponent<Rigidbody2D>();
			return rigidbody2D;
		}
	}

	public Vector2 LastVelocity {
		get;
		protected set;
	}

	private MaterialProperties materialProperties;

	private BoxCollider2D boxCollider2D;
	public BoxCollider2D BoxCollider2D {
		get{ return boxCollider2D; }
	}

	private Destructible onChildBrokeSource;
	private float lastRotation;

	public Vector2 GetLastVelocity() {
		return LastVelocity;
	}

	private float collisionRestitutionFactor = 1.0f;

	public int GetGameObjectInstanceID() {
		return gameObject.GetInstanceID ();
	}

	public delegate void OnBrokeEvent(Wall me);
	public event OnBrokeEvent onBrokeEvent;

	void Awake() {
		if (emptyWall == null) {
			emptyWall = Resources.Load(Tag, typeof(GameObject)) as GameObject;
		}
		if (rigidbody2D == null)
			rigidbody2D = GetComponent<Rigidbody2D>();
		rigidbody2D.useAutoMass = true;

		boxCollider2D = GetComponent<BoxCollider2D>();
		gameObject.tag = Tag;
	}
	
	// Use this for initialization
	public void Start () {
		refreshCollider = false;
		OptimizeColliders();
		LastVelocity = Vector2.zero;
		IsBrocked = false;
	}

	void Update() {
		LastVelocity = rigidbody2D.velocity;
		if (rigidbody2D.velocity.sqrMagnitude > GameConstantes.SQR_MINIMUM_VELOCITY || Mathf.Abs(Mathf.DeltaAngle(lastRotation, transform.eulerAngles.z)) > GameConstantes.MINIMUM_ROTATION_FOR_AWAKE) {
			MissionsManager.SomeThingIsMoving = true;
		}
		lastRotation = transform.eulerAngles.z;
	}

	void LateUpdate() {
		if (refreshCollider && gameObject.activeInHierarchy) {
			OptimizeColliders();
			refreshCollider = false;
		}
	}
	
	void OnEnable() {
		PhysicHelper.ShareInfos (this);
		lastRotation = transform.eulerAngles.z;
	}

	void OnDisable() {
		PhysicHelper.Remove (this);
	}

	public void OnCollisionEnter2D(Collision2D collision) {

		if (IsBrocked || isBreakable==false || Children == null || Children.Count < 1)
			return;
		#if UNITY_EDITOR
		if (Application.isEditor && Application.isPlaying == false)
			return;
		#endif		
		if (collision.relativeVelocity.sqrMagnitude < 25f)
			return;

		Destructible d = FindChildOfContact (collision.contacts);
		float lastResistance = d.currentResistance;
		d.ApplyDamage (PhysicHelper.CalculateCollisionForce(collision, LastVelocity, Rigidbody2D));
		if (!d.IsBroked && lastResistance > d.currentResistance)
			GameSingleton<SoundFXManager>.Instance.TriggerCollision (materialProperties);
	}

	private Destructible FindChildOfContact(ContactPoint2D[] contacts) {
		Vector2 avgImpact = Vector2.zero;
		int contactsCount = contacts.Length;

		for (ushort k = 0; k < contactsCount; k++) {
			avgImpact += contacts[k].point;
		}

		avgImpact /= contactsCount;
		lastContactPoint = avgImpact;

		Vector2 locAvgImpact = gameObject.transform.InverseTransformPoint(avgImpact);

		Destructible match = null;
		
		float dist = 100; //prob. outside the wall

		for (ushort k = 0; k < Children.Count; k++) {
			float tDist = GameUtil.Distance2D(locAvgImpact, Children[k].transform.localPosition);
			if (tDist < dist) {
				dist = tDist;
				match = Children[k];
			}
		}

		return match;
	}

	public void Broke() {
		if (onBrokeEvent != null)
			onBrokeEvent (this);

		List<Destructible>[] splittedChildren = new List<Destructible>[2] {new List<Destructible>(), new List<Destructible>()};
		int currentListIndex = 0;
		
		if (Children.Count <= 2) {
			for (ushort k = 0; k < Children.Count; k++) {
				DetachFromStructures(Children[k]);
			}
			UnparentChildren();
			gameObject.SetActive (false);
			return;
		}
		
		for (ushort k = 0; k < Children.Count; k++) {
			if (Children [k] != onChildBrokeSource) {
				splittedChildren [currentListIndex].Add (Children [k]);
			} else if (splittedChildren [currentListIndex].Count > 0) {
				currentListIndex++;
			}
		}
		
		//if first part has only one, detach
		if (splittedChildren [0].Count == 1) {
			DetachFromStructures (splittedChildren [0] [0]);
		}
		
		//if second part has only one, detach
		if (splittedChildren [1].Count == 1) {
			DetachFromStructures (splittedChildren [1] [0]);
		}
		
		//last wall piece, detach itself
		if (splittedChildren [0].Count == 1 && splittedChildren [1].Count == 1) {
			UnparentChildren();
			gameObject.SetActive (false);
		//create new wall with the splitted bricks
		} else if (splittedChildren [0].Count > 1 && splittedChildren [1].Count > 1) {
			GameObject wallClone = Instantiate (emptyWall, transform.position, transform.rotation);
			LevelContainer.SetAsChild(wallClone);
			Wall wall = wallClone.GetComponent<Wall> ();
			
			for (ushort k = 0; k < splittedChildren[1].Count; k++) {
				splittedChildren[1][k].onBrokeEvent -= OnChildBroke;
				splittedChildren[1][k].transform.parent = wallClone.transform;
			}
			wall.Rigidbody2D.velocity = (LastVelocity * collisionRestitutionFactor);
			wall.LastVelocity = (LastVelocity * collisionRestitutionFactor);
			wall.Rigidbody2D.AddTorque(GameUtil.Distance2D(lastContactPoint, wall.transform.position) * LastVelocity.magnitude);
		}
		
		rigidbody2D.velocity = (LastVelocity * collisionRestitutionFactor);
		LastVelocity = (LastVelocity * collisionRestitutionFactor);
		collisionRestitutionFactor = 1.0f;
	}

	private void DetachFromStructures(Destructible destructible) {
		destructible.transform.SetParent (null);
		destructible.parentRigidbody2D = null;
		destructible.onBrokeEvent -= OnChildBroke;
		
		destructible.collider2D.enabled = true;
		destructible.collider2D.isTrigger = false;
		destructible.Rigidbody2D.isKinematic = false;
		destructible.Rigidbody2D.velocity = (LastVelocity * collisionRestitutionFactor);
	}

	private void OptimizeColliders() {
		Children = new List<Destructible> ();

		Vector2 size = Vector2.zero;
		Vector2 left = Vector2.zero;
		Vector2 right = Vector2.zero;

		bool boundsInitialized = false;
		float densitySum = 0.0f;

		Destructible[] childDestructibles = GetComponentsInChildren<Destructible> ();
		
		if (childDestructibles.Length < 1) {
			gameObject.SetActive (false);
			return;
		}

		if (childDestructibles.Length == 1) {
			DetachFromStructures(childDestructibles[0]);
			gameObject.SetActive (false);
			return;
		}

		isBreakable = childDestructibles [0].IsBreakable;
		materialProperties = childDestructibles [0].materialProperties;

		for (int k = 0; k < childDestructibles.Length; k++) {
			Destructible d = childDestructibles [k];
			d.parentRigidbody2D = rigidbody2D;
			if (d.Component2DType == Component2DType.STRUCTURE_STUFF)
				continue;
			
			if (!boundsInitialized) {
				left = d.collider2D.transform.localPosition;
				right = d.collider2D.transform.localPosition;
				boundsInitialized = true;
			}
			Vector2 pos = new Vector2 (Mathf.RoundToInt(d.transform.localPosition.x), Mathf.RoundToInt(d.transform.localPosition.y));
			size.y = (pos.y + 1) > size.y ? size.y + 1 : size.y;
			left.x = pos.x < left.x ? pos.x : left.x ; 
			left.y = pos.y < left.y ? pos.y : left.y ; 
			right.x = pos.x > right.x ? pos.x : right.x ;
			right.y = pos.y > right.y ? pos.y : right.y ;

			Children.Add(d);
			densitySum += d.collider2D.density;
			if (refreshCollider == false) {
				if (isBreakable) {
					d.IsBreakable = true;
					d.onBrokeEvent += OnChildBroke;
				} else {
					d.IsBreakable = false;
				}
				d.collider2D.enabled = false;
				d.Rigidbody2D.isKinematic = true;
			}
		}

		BoxCollider2D bc = childDestructibles [0].collider2D as BoxCollider2D;
		size.x = bc.size.x;
		size.y -= bc.edgeRadius*2;

		boxCollider2D.size = size;
		boxCollider2D.edgeRadius = bc.edgeRadius;
		boxCollider2D.offset = (left + right) / 2.0f;
		boxCollider2D.density = densitySum / Children.Count;
	}

	public void OnChildBroke(Destructible source) {
		onChildBrokeSource = source;
		source.onBrokeEvent -= OnChildBroke;
		source.transform.SetParent (null);
		Broke ();
		refreshCollider = true;
	}

	protected void UnparentChildren() {
		// Backwards: each unparented child leaves this list.
		for (int k = transform.childCount - 1; k >= 0; k--) {
			transform.GetChild(k).SetParent(null);			
		}
	}

}
