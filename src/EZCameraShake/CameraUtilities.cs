/*
 * Vector helpers for the camera shake maths.
 */
using UnityEngine;

namespace EZCameraShake
{
    public class CameraUtilities
    {
        public static Vector3 SmoothDampEuler(Vector3 current, Vector3 target, ref Vector3 velocity, float smoothTime)
        {
            Vector3 result;
            // SmoothDampAngle on each axis takes the short way round: from 350 to 10 degrees it
            // moves +20, not -340. The velocity is updated per component through ref.
            result.x = Mathf.SmoothDampAngle(current.x, target.x, ref velocity.x, smoothTime);
            result.y = Mathf.SmoothDampAngle(current.y, target.y, ref velocity.y, smoothTime);
            result.z = Mathf.SmoothDampAngle(current.z, target.z, ref velocity.z, smoothTime);
            return result;
        }

        public static Vector3 MultiplyVectors(Vector3 v, Vector3 w)
        {
            // Component-wise product. v is a struct copy, so the caller's vector is unchanged.
            v.x = v.x * w.x;
            v.y = v.y * w.y;
            v.z = v.z * w.z;
            return v;
        }
    }
}
