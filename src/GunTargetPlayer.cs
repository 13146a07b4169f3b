/*
 * Turns a cannon toward the object tagged Player and shows recoil using timing flags from the
 * linked SawBladeCannonHandler. Aiming freezes while isSoonFiring is set, and the body sits 0.1
 * units back along its right axis while isJustFired is set.
 */
using UnityEngine;

public class GunTargetPlayer : MonoBehaviour 
{
    private GameObject target;
    float turnSpeed = 6.0f;

    public SawBladeCannonHandler sawBladeCannonHandler;
    Vector3 orgPosition;

    Vector3 vectorToPlayer = Vector3.zero;
    Vector3 fireOffSet = new Vector3(0.1f, 0, 0);

    // Use this for initialization
    void Start()
    {
        if (target == null)
        {
            //at start get player
            target = GameObject.FindGameObjectWithTag("Player");
        }

		// Recoil positions are computed from this start point, so the cannon snaps back here every
		// frame outside the recoil window.
		orgPosition = transform.position;
    } // Start()

    // Update is called once per frame
    void Update()
    {
        if (target != null)
        {
            vectorToPlayer = target.transform.position - transform.position;
            vectorToPlayer.z = 0.0f;

            // Atan2 measures from the x axis, so a player straight above gives 90 degrees and the
            // cannon's right axis then points at the player.
            float angle = Mathf.Atan2(vectorToPlayer.y, vectorToPlayer.x) * Mathf.Rad2Deg;

			if (sawBladeCannonHandler.isSoonFiring == false)
			{
            	// Lerp by deltaTime * 6 eases the rotation toward the target instead of snapping
            	// to it.
            	transform.rotation = Quaternion.Lerp(transform.rotation, 
				Quaternion.AngleAxis(angle, Vector3.forward), Time.deltaTime * turnSpeed);
			}

            if (sawBladeCannonHandler.isJustFired)
            {
                transform.position = orgPosition - transform.right * 0.1f;
            }
            else
            {
				transform.position = orgPosition;
            }
        } // if
    } // Update()
}
