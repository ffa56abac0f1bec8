using UnityEngine;

public class HologramCamSetting : MonoBehaviour
{
    private Camera front, back, left, right;

    // Use this for initialization
    void Start()
    {
        // Needs four children with these exact names, each holding a Camera, or GetComponent
        // throws on the null from Find.
        front = transform.Find("Camera - Front").GetComponent<Camera>();
        back = transform.Find("Camera - Back").GetComponent<Camera>();
        left = transform.Find("Camera - Left").GetComponent<Camera>();
        right = transform.Find("Camera - Right").GetComponent<Camera>();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
