/*
 * On each collision, looks through the IFireable components of the hit object and its children for
 * the one closest to this stone. The search stops as soon as the closest so far is within 0.75
 * units, and the chosen fireable is set alight with a tiny starting value.
 */
using UnityEngine;

public class RollingFireStone : MonoBehaviour
{
    void OnCollisionEnter2D(Collision2D collision)
    {
        IFireable fireable = null;
        float distance = 10;

        foreach (IFireable f in collision.gameObject.GetComponentsInChildren<IFireable>())
        {
            if (fireable==null)
            {
                fireable = f;
                distance = GameUtil.Distance2D(this.transform.position, f.GetTransform().position);
            }
            else
            {
                var localDist = GameUtil.Distance2D(this.transform.position, f.GetTransform().position);

                if (localDist < distance)
                {
                    fireable = f;
                    distance = localDist;
                }
            }

            if (distance < 0.75f)
            {
                break;
            }
        }

        if (fireable!=null)
        {
            fireable.ReceiveFire(0.0001f);
        }
    }
}
