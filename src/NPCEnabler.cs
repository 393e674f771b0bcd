/*
 * When a Player or Enemy collider enters this trigger, it enables the first of these it finds: an
 * NPCCar or HealthPickup on this object or a parent, or else a Bulldozer on this object alone.
 */
using UnityEngine;

public class NPCEnabler : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
       if(collision.gameObject.tag=="Player"||collision.gameObject.tag=="Enemy")
        {
            if(GetComponentInParent<NPCCar>())
            {
                GetComponentInParent<NPCCar>().enabled = true;
            }
            else if (GetComponentInParent<HealthPickup>())
            {
                GetComponentInParent<HealthPickup>().enabled = true;

            }
            else if (GetComponent<Bulldozer>())
            {
                GetComponent<Bulldozer>().enabled = true;

            }
        }
    }
}
