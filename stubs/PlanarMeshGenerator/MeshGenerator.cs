// Stand-in for the planar mesh generator component; the game only requires it on ground pieces (RequireComponent).
using UnityEngine;

namespace PlanarMeshGenerator
{
    public class MeshGenerator : MonoBehaviour
    {
    }
}
