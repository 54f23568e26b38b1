/*
 * Scales a TextMeshProUGUI's margins by the ratio of Parent's sizeDelta to ReferenceRectSize, one
 * frame after Start begins.
 */
using UnityEngine;
using System.Collections;
using TMPro;

public class ScaleTextMeshProMargin : MonoBehaviour {

  public Vector2 ReferenceRectSize;
  public RectTransform Parent;

	// Use this for initialization
	IEnumerator Start () {
    yield return null; // Wait one frame
    Scale();
  }

  void Update() {
  }

  /// <summary>
  /// The current margins are read and the scaled ones written back, so each further call multiplies
  /// them by the same ratio again.
  /// </summary>
  public void Scale() {
    TextMeshProUGUI textMeshPro = GetComponent<TextMeshProUGUI>();

    Vector4 scaledMargin;

    scaledMargin.w = Parent.sizeDelta.x * textMeshPro.margin.w / ReferenceRectSize.x;
    scaledMargin.y = Parent.sizeDelta.x * textMeshPro.margin.y / ReferenceRectSize.x;
    scaledMargin.x = Parent.sizeDelta.y * textMeshPro.margin.x / ReferenceRectSize.y;
    scaledMargin.z = Parent.sizeDelta.y * textMeshPro.margin.z / ReferenceRectSize.y;
    
    textMeshPro.margin = scaledMargin;
  }

}
