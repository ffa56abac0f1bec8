/*
 * Marks the four bottom corners of the object's box collider with child quads that report their
 * visibility. Each frame it sets a material tint according to whether all four are visible. When
 * they are, it reports tracking as on and, in the AR_Ballet scene, calls
 * ColorPopUp.ActiveRealTimeStart on the ARCamera object.
 */
using UnityEngine;

public class TrackingCube : MonoBehaviour
{
    public enum SceneName
    {
        AR_Ballet
    }

    public SceneName sceneName = SceneName.AR_Ballet;
    [Tooltip("변경될 마법진 메테리얼 연결")]
    public Material rend;
    bool trackingCheck;

    BoxCollider collider;
    /// <summary>
    /// Looked up in Start, so an object named ARCamera with a ColorPopUp must exist when AR_Ballet
    /// is selected.
    /// </summary>
    ColorPopUp ballet;

    GameObject[] dummy = new GameObject[4];
    TrackingDummy[] tracking = new TrackingDummy[4];


    void Start()
    {
        switch (sceneName)
        {
            case SceneName.AR_Ballet:
                ballet = GameObject.Find("ARCamera").GetComponent<ColorPopUp>();
                break;
        }

        if (gameObject.GetComponent<BoxCollider>() == null)
        {
            collider = gameObject.AddComponent<BoxCollider>();
        }
        else
        {
            collider = gameObject.GetComponent<BoxCollider>();
        }
        Vector3[] positions = new Vector3[4];
        // Same corner order as TargetScreenCoords3: the bottom face, min and max X by min and max
        // Z, in world space.
        positions[0] = new Vector3(collider.bounds.min.x, collider.bounds.min.y, collider.bounds.min.z);
        positions[1] = new Vector3(collider.bounds.max.x, collider.bounds.min.y, collider.bounds.min.z);
        positions[2] = new Vector3(collider.bounds.min.x, collider.bounds.min.y, collider.bounds.max.z);
        positions[3] = new Vector3(collider.bounds.max.x, collider.bounds.min.y, collider.bounds.max.z);


        for (int i = 0; i < dummy.Length; i++)
        {
            dummy[i] = GameObject.CreatePrimitive(PrimitiveType.Quad);
            // The quad keeps its MeshRenderer, which TrackingDummy's visibility callbacks depend
            // on.
            Destroy(dummy[i].GetComponent<MeshCollider>());
            Destroy(dummy[i].GetComponent<MeshFilter>());
            dummy[i].transform.position = positions[i];
            // The parent is set after the world position, so the quad keeps the corner's world
            // position.
            dummy[i].transform.parent = gameObject.transform;
            dummy[i].transform.name = "TrackingDummy0" + i;
            tracking[i] = dummy[i].AddComponent<TrackingDummy>();
        }
    }

    void Update()
    {
        bool check = false;
        for (int j = 0; j < dummy.Length; j++)
        {
            // check becomes true as soon as any one dummy is not rendered.
            if (!tracking[j].IsRenderCheck() && check == false)
            {
                check = true;
            }
        }

        if (check)
        {
            // rend is a Material reference, so the tint applies to every renderer that uses that
            // material.
            rend.SetColor("_TintColor", new Color(0.69f, 0.3f, 0.07f, 0.5f));
            trackingCheck = false;
        }
        else
        {
            rend.SetColor("_TintColor", new Color(0.07f, 0.34f, 0.61f, 0.5f));
            trackingCheck = true;
            // ActiveRealTimeStart is called every frame while all four stay visible, not just
            // once.
            switch (sceneName)
            {
                case SceneName.AR_Ballet:
                    ballet.ActiveRealTimeStart();
                    break;
            }
        }
    }

    public bool TrackingCheck()
    {
        return trackingCheck;
    }

}
