/*
 * Swaps a Destructible's sprite as its resistance falls, through stages each given as a fraction
 * of the starting resistance. Awake records the starting resistance, sprite and material; OnEnable
 * sorts the stages by fraction and restores that starting look, and Update picks a stage again
 * only on frames where the resistance has changed.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ChangeSpriteWithResistance : MonoBehaviour {

  [System.Serializable]
  public class SpriteModifier {
    [SerializeField, Range(0, 1)]
    private float percent;
    [SerializeField]
    private Sprite sprite;
    public bool hasAlpha;
    public float Percent {
      get {
        return percent;
      }
    }
    public Sprite Sprite {
      get {
        return sprite;
      }
    }
  }

  [SerializeField]
  List<SpriteModifier> spriteModifiers;

  private Destructible destructible;
  private float initResistance;
  private SpriteRenderer spriteRenderer;
  private float lastResistance;
  private Sprite initSprite;
  private Material initMaterial;

  [SerializeField]
  Material spriteDefault;
  [SerializeField]
  Material spriteDefaultNoAlpha;

  void Awake() {
    spriteRenderer = GetComponent<SpriteRenderer>();
    destructible = GetComponent<Destructible>();
    initResistance = destructible.materialProperties.Resistance;
    lastResistance = destructible.materialProperties.Resistance;
    initSprite = spriteRenderer.sprite;
    initMaterial = spriteRenderer.material;
  }

  void OnEnable() {


    spriteModifiers.Sort((x,y) => 
      {
        return x.Percent.CompareTo(y.Percent);
      });

    lastResistance = initResistance;
    // A reused object starts undamaged, with its first sprite and material.
    spriteRenderer.sprite = initSprite;
    spriteRenderer.material = initMaterial;
  }

  void Update() {
    float currentResistance = destructible.currentResistance;
    if (currentResistance != lastResistance) {
      lastResistance = currentResistance;
      for(ushort i=0; i<spriteModifiers.Count; i++) {
        // The stages are ascending, so the first match is the lowest fraction still at or above
        // the current resistance: with stages 0.25 and 0.75 and a start of 100, a resistance of 60
        // picks 0.75 and 20 picks 0.25, while above 75 the sprite stays as it is.
        if (currentResistance <= spriteModifiers[i].Percent * initResistance) {
          spriteRenderer.sprite = spriteModifiers[i].Sprite;
          spriteRenderer.material = spriteModifiers[i].hasAlpha ? spriteDefault : spriteDefaultNoAlpha;
          break;
        }
      }
    }
  }

}
