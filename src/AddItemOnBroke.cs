/*
 * When the attached Destructible breaks, adds one of the configured item to the Inventory and pops
 * a "+ 1" toast showing that item's UI sprite at the object's position.
 */
using UnityEngine;

[RequireComponent(typeof(Destructible))]
[RequireComponent(typeof(SpriteRenderer))]
public class AddItemOnBroke : MonoBehaviour {

  [SerializeField]
  private GameObject item;

  private Sprite itemSprite;

  void Awake () {
    GetComponent<Destructible>().onBrokeEvent += AddItem;

    itemSprite = item.GetComponentInChildren<DragItemBehaviour>().UiSprite;
  }

  void AddItem(Destructible destructible) {
    Toast.Pop(transform.position, 2f, "+ 1", Color.white, itemSprite);
    Inventory.AddItems(item, 1);
  }
}
