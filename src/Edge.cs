/*
 * Settings for one ground edge style. LenghtRatio scales the edge texture's horizontal tiling.
 */
using System;
using UnityEngine;

[Serializable]
public class Edge
{
    public Material Material;

    public Sprite LeftPatch;

    public Sprite RightPatch;

    public float LenghtRatio = 1;
}
