/*
 * Records whether Unity currently counts this object's renderer as visible to any camera, through
 * the visibility callbacks.
 */
using UnityEngine;

public class TrackingDummy : MonoBehaviour
{
    public bool isRender;
    void Start()
    {

    }

    void Update()
    {

    }

    private void OnBecameVisible()
    {
        isRender = true;
    }

    private void OnBecameInvisible()
    {
        isRender = false;
    }

    public bool IsRenderCheck()
    {
        return isRender;
    }
}
