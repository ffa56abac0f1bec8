/*
 * Each frame, reads the sign of the device's acceleration along z. Below zero, it mutes this
 * object's AudioSource and shows the optional spells object; at zero or above, it sets volume to 1
 * and hides spells.
 */
using UnityEngine;

public class AcceleratorInHologram : MonoBehaviour
{
    public GameObject spells;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.acceleration.z < 0)
        {
            GetComponent<AudioSource>().volume = 0;

        }
        else
        {
            GetComponent<AudioSource>().volume = 1;
        }

        if (spells != null)
        {
            if (Input.acceleration.z < 0)
            {
                spells.SetActive(true);
            }
            else
            {
                spells.SetActive(false);
            }
        }
    }
}
