/*
 * Makes sure the object has a BoxCollider. On request, it projects the four bottom corners of the
 * collider's world bounds to screen coordinates through the main camera.
 */
using UnityEngine;

public class TargetScreenCoords3 : MonoBehaviour
{
    BoxCollider collider;
    MeshRenderer meshRender;
    Vector3[] points = new Vector3[4];

    void Awake()
    {
        if (gameObject.GetComponent<BoxCollider>() == null)
        {
            collider = gameObject.AddComponent<BoxCollider>();
        }
        else
        {
            collider = gameObject.GetComponent<BoxCollider>();
        }
    }
    /// <summary>
    /// Corner order is (minX, minZ), (maxX, minZ), (minX, maxZ), (maxX, maxZ), all at minimum Y.
    /// The same array is returned each time, so each call overwrites the previous result.
    /// </summary>
    public Vector3[] GetVector()
    {
        points[0] = Camera.main.WorldToScreenPoint(new Vector3(collider.bounds.min.x, collider.bounds.min.y, collider.bounds.min.z));
        points[1] = Camera.main.WorldToScreenPoint(new Vector3(collider.bounds.max.x, collider.bounds.min.y, collider.bounds.min.z));
        points[2] = Camera.main.WorldToScreenPoint(new Vector3(collider.bounds.min.x, collider.bounds.min.y, collider.bounds.max.z));
        points[3] = Camera.main.WorldToScreenPoint(new Vector3(collider.bounds.max.x, collider.bounds.min.y, collider.bounds.max.z));
        return points;
    }

}
