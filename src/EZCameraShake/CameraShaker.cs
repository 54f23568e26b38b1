/*
 * Keeps a list of timed shakes on the camera's object. ShakeOnce adds one; LateUpdate, which runs
 * after Update, ages each shake, drops the ones that have faded, and sums sine noise scaled by
 * their strength. Only the change from last frame's offset is added to localPosition, so movement
 * set elsewhere is kept. Instance points at the last shaker to wake.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EZCameraShake
{
    /// <summary>
    /// Shakes the camera it sits on. Each ShakeOnce fades in and then out; the sum of the live
    /// shakes is laid on top of wherever the camera is moved, and the camera settles back after.
    /// </summary>
    public class CameraShaker : MonoBehaviour
    {
        public static CameraShaker Instance;

        public Vector3 positionInfluence = new Vector3(0.15f, 0.15f, 0f);
        public Vector3 rotationInfluence = new Vector3(0f, 0f, 1f);

        class Shake
        {
            public float magnitude, roughness, fadeIn, fadeOut, age, seed;
        }

        List<Shake> shakes = new List<Shake>();
        Vector3 appliedPosition, appliedRotation, rotationVelocity;

        void Awake()
        {
            Instance = this;
        }

        public void ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
        {
            // The seed, between 0 and 100, shifts each shake's noise, so two shakes added in the
            // same frame do not move in step.
            shakes.Add(new Shake { magnitude = magnitude, roughness = roughness, fadeIn = fadeInTime, fadeOut = fadeOutTime, seed = Random.Range(0f, 100f) });
        }

        void LateUpdate()
        {
            Vector3 position = Vector3.zero, rotation = Vector3.zero;
            // Looping over a copy lets finished shakes be removed from the list inside the loop.
            foreach (Shake shake in shakes.ToArray())
            {
                shake.age += Time.deltaTime;
                // Example with fadeIn 0.5 and fadeOut 1: age 0.25 gives 0.5, age 1 gives 0.5 on
                // the way out, and age 1.5 gives 0, so the shake is dropped. With fadeIn 0 the age
                // test always fails, so the shake starts at full strength and fades out.
                float strength = shake.age < shake.fadeIn ? shake.age / shake.fadeIn : 1f - (shake.age - shake.fadeIn) / shake.fadeOut;
                if (strength <= 0f)
                {
                    shakes.Remove(shake);
                    continue;
                }
                float t = (shake.age + shake.seed) * shake.roughness;
                Vector3 noise = new Vector3(Mathf.Sin(t * 7.1f), Mathf.Sin(t * 5.3f + 1f), Mathf.Sin(t * 6.7f + 2f)) * (shake.magnitude * strength);
                position += CameraUtilities.MultiplyVectors(noise, positionInfluence);
                rotation += CameraUtilities.MultiplyVectors(noise, rotationInfluence);
            }
            transform.localPosition += position - appliedPosition;
            appliedPosition = position;
            // While any shake is live, rotation is set outright. Once none are left, it eases back
            // to zero with a 0.1 second smooth time.
            appliedRotation = shakes.Count > 0 ? rotation : CameraUtilities.SmoothDampEuler(appliedRotation, Vector3.zero, ref rotationVelocity, 0.1f);
            transform.localRotation = Quaternion.Euler(appliedRotation.x, appliedRotation.y, appliedRotation.z);
        }
    }
}
