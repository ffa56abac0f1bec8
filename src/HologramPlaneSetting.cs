/*
 * Keeps four child screen planes found by name and places them a fixed offset from the centre on
 * start. It then turns them in one of two ways: a half-turn tween of each about Y, or a jump to
 * one of two fixed rotation sets.
 */
using UnityEngine;

public class HologramPlaneSetting : MonoBehaviour
{
    public float planeOffset;

    /// <summary>
    /// Filled in Start, and every other method indexes all four, so each named child must exist.
    /// </summary>
    Transform[] planes = new Transform[4];  // 0:forward 1:backward, 2:left, 3:right

    // Use this for initialization
    void Start()
    {
        planes[0] = transform.Find("Plane - front");
        planes[1] = transform.Find("Plane - back");
        planes[2] = transform.Find("Plane - left");
        planes[3] = transform.Find("Plane - right");

        SetPositionPlane(planeOffset);
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void SetSizePlane(float x, float y)
    {
        for (int i = 0; i < planes.Length; i++)
        {
            // Width and height are divided by 500: x = 1000 and y = 500 give a scale of (2, 1, 1).
            planes[i].localScale = new Vector3(x / 500, 1, y / 500);
        }
    }

    private void SetPositionPlane(float offset)
    {
        planes[0].transform.localPosition = new Vector3(0, 0, -offset); //front plane이 +z방향
        planes[1].transform.localPosition = new Vector3(0, 0, offset);  //back plane
        planes[2].transform.localPosition = new Vector3(-offset, 0, 0); //left plane
        planes[3].transform.localPosition = new Vector3(offset, 0, 0);  //right plane
    }

    public void ChangeState()
    {
        for (int i = 0; i < planes.Length; i++)
        {
            // Adds 180 to the current Y angle, so after two calls each plane is back where it
            // started once the 0.5 s tweens finish.
            LeanTween.rotateY(planes[i].gameObject, planes[i].transform.localRotation.eulerAngles.y + 180, 0.5f);
        }
    }

    public void ChangeState(bool flag)
    {
        Debug.Log(flag);
        // Each plane's rotation for true differs from its rotation for false by 180 degrees about
        // Y.
        if (flag)
        {
            planes[0].transform.localRotation = Quaternion.Euler(0, 180, 0);
            planes[1].transform.localRotation = Quaternion.Euler(0, 0, 0);
            planes[2].transform.localRotation = Quaternion.Euler(0, 90, 0);
            planes[3].transform.localRotation = Quaternion.Euler(0, 270, 0);
        }
        else
        {
            planes[0].transform.localRotation = Quaternion.Euler(0, 0, 0);
            planes[1].transform.localRotation = Quaternion.Euler(0, 180, 0);
            planes[2].transform.localRotation = Quaternion.Euler(0, -90, 0);
            planes[3].transform.localRotation = Quaternion.Euler(0, 90, 0);
        }
    }
}
