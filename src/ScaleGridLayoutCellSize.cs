/*
 * Resizes a GridLayoutGroup's cells and spacing once, at Start, in proportion to the nearest
 * ancestor named RectTransformReferenceName, taking RectTransfomSizeReference as the size the
 * serialized values were set for. If no ancestor has that name, the grid is left unchanged.
 */
using UnityEngine;
using UI = UnityEngine.UI;

public class ScaleGridLayoutCellSize : MonoBehaviour {

  public Vector2 RectTransfomSizeReference;
  public string RectTransformReferenceName;

	void Start () {
    UI.GridLayoutGroup gridLayoutGroup = GetComponent<UI.GridLayoutGroup>();

    Transform parent = transform.parent;
    RectTransform rectTransformRef = null;

    while(parent != null && rectTransformRef == null) {
      if (parent.name.Equals(RectTransformReferenceName)) {
        rectTransformRef = parent.GetComponent<RectTransform>();
      } else {
        parent = parent.parent;
      }
    }

    if (rectTransformRef != null) {

      Vector2 tmpCellSize;
      Vector2 tmpSpacing;

      tmpCellSize.x = rectTransformRef.rect.width * gridLayoutGroup.cellSize.x / RectTransfomSizeReference.x;
      tmpCellSize.y = rectTransformRef.rect.height * gridLayoutGroup.cellSize.y / RectTransfomSizeReference.y;

      // Cells are kept square at the smaller scaled side: with a reference of 1080x1920, an
      // ancestor of 1080x960 and 200x200 cells, width gives 200 and height 100, so both become
      // 100. Spacing is scaled per axis without this.
      if (tmpCellSize.x > tmpCellSize.y) {
        tmpCellSize.x = tmpCellSize.y;
      }
      if (tmpCellSize.y > tmpCellSize.x) {
        tmpCellSize.y = tmpCellSize.x;
      }

      tmpSpacing.x = rectTransformRef.rect.width * gridLayoutGroup.spacing.x / RectTransfomSizeReference.x;
      tmpSpacing.y = rectTransformRef.rect.height * gridLayoutGroup.spacing.y / RectTransfomSizeReference.y;
      
      gridLayoutGroup.cellSize = tmpCellSize;
      gridLayoutGroup.spacing = tmpSpacing;
    }
  }

}
