/*
 * Asset that stores per-material physical values, sounds, color and type, editable in the
 * inspector and exposed through read-only properties.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "GameData", menuName = "MLDMaterial", order = 1)]
public class MaterialProperties : ScriptableObject
{

    public enum MaterialType
    {
        Sand,
        Clay,
        Stone,
        Glass,
        Wood,
        Plank,
        StealBeam
    };

    [SerializeField]
    private float density;
    [SerializeField]
    private float resistance;
    [SerializeField]
    private float breakTorque;
    [SerializeField]
    private float breakForce;
    /// <summary>
    /// Arrays allow several clips per event. The properties hand out these same arrays, so changes
    /// made through them alter the asset's data.
    /// </summary>
    [SerializeField]
    private AudioClip[] collisionClip;
    [SerializeField]
    private AudioClip[] destructionClip;
    [SerializeField]
    private MaterialType materialType;
    /// <summary>
    /// White unless set in the inspector.
    /// </summary>
    [SerializeField]
    private Color color = Color.white;

    public float Density => density;
    public float Resistance => resistance;
    public float BreakTorque => breakTorque;
    public float BreakForce => breakForce;
    public MaterialType Type => materialType;
    public Color Color => color;
    public AudioClip[] CollisionClips => collisionClip;
    public AudioClip[] DestructionClips => destructionClip;
}
