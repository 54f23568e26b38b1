/*
 * Polls every frame until an Inventory exists, then adds each configured item with its quantity
 * once. It then sets the static IsReady and disables itself so Update stops.
 */
using UnityEngine;

public class ItemStarter : MonoBehaviour{
    [SerializeField]
    private ItemStart[] itemsStart;

    /// <summary>
    /// Static and only ever set true here, so it stays true after the first run.
    /// </summary>
    public static bool IsReady { get; protected set; }

    void Update() {
        if (Inventory.HasInstance) {
            InitInventory();
        }
    }

    private void InitInventory() {
        // An empty list only produces a warning while a tutorial is active and in debug builds.
        if (Tuto.HasActive) {
            if (itemsStart == null || itemsStart.Length == 0) {
                if (Debug.isDebugBuild) {
                    Debug.LogWarning("LevelStarter - Start with no Item");
                }
            }
        }

        foreach (ItemStart itemStart in itemsStart) {
            Inventory.AddItems(itemStart.Item, itemStart.Quantity);
        }

        IsReady = true;
        // Disabling stops Update, so the items are added only once.
        enabled = false;
    }

    [System.Serializable]
    public class ItemStart {
        [SerializeField]
        private GameObject item;

        [SerializeField]
        private int quantity;

        public GameObject Item {
            get { return item; }
        }

        public int Quantity {
            get { return quantity; }
        }
    }
}
