/*
 * Drives a four-sided hologram view. On start it spawns the chosen character, places four cameras
 * and four screen planes from two sliders, and records two main-camera poses for the view toggles.
 * Each physics step it moves the parent of the first camera to the character's fifth child, so the
 * camera rig follows that child. UI callbacks forward plane flips to HologramPlaneSetting, switch
 * between top and hologram views, play a sound, or load scene 2.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class HologramManager : MonoBehaviour
{
    public Camera[] cameras;
    public Transform[] planes;

    public Slider sliderZoom;
    public Slider sliderPosition;

    public HologramPlaneSetting planeSet;

    GameObject instance;

    public Toggle[] setSides;
    /// <summary>
    /// Indexed by toggle position in setSides: 0 is the top view pose, 1 the hologram view pose. It
    /// is filled only in Start.
    /// </summary>
    Vector3[] camPositions;

    public GameObject m_defaultCharactor;
    public GameObject[] m_arrCharactors;


    // Use this for initialization
    void Start()
    {
        //카메라 초기 셋팅

        SetZoom();

        // World_Manager.m_charactorNumber picks the character; 0 means the default prefab.
        AddCharactor(World_Manager.m_charactorNumber);

        //인터페이스 & 사운드 초기 설정
        if (GameObject.Find("SoundManager"))
        {

        }

        camPositions = new Vector3[2];
        camPositions[0] = new Vector3(0, 14.5f, -11);
        camPositions[1] = new Vector3(0, 19.35f, 0);
    }

    // Update is called once per frame
    void Update()
    {
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape))
        {
            // The Android back key arrives as Escape; it loads build index 2, the same scene as
            // GoWorld.
            SceneManager.LoadScene(2);
        }
    }

    void FixedUpdate()
    {
        // instance stays null until AddCharactor runs; GetChild(4) needs the character to have at
        // least five children.
        if (instance)
        {
            //랜즈
            cameras[0].transform.parent.position = instance.transform.GetChild(4).position;
        }
    }

    /// <summary>
    /// Cameras move toward the centre as the zoom slider grows, and planes move outward as the
    /// position slider grows. Example: zoom 0.5 puts the front camera at z -1.0 and the right
    /// camera at x 1.0; position 1 puts the planes at plus or minus 6.
    /// </summary>
    public void SetZoom()
    {
        cameras[0].transform.localPosition = new Vector3(0, 0, -1.5f + sliderZoom.value);//front
        cameras[1].transform.localPosition = new Vector3(0, 0, 1.5f - sliderZoom.value);//back
        cameras[2].transform.localPosition = new Vector3(-1.5f + sliderZoom.value, 0, 0);//left
        cameras[3].transform.localPosition = new Vector3(1.5f - sliderZoom.value, 0, 0);//right

        //4면 스크린 길이 설정
        planes[0].localPosition = new Vector3(0, 0, -5 - sliderPosition.value);
        planes[1].localPosition = new Vector3(0, 0, 5 + sliderPosition.value);
        planes[2].localPosition = new Vector3(-5 - sliderPosition.value, 0, 0);
        planes[3].localPosition = new Vector3(5 + sliderPosition.value, 0, 0);
    }

    public void ChangeStateHologram()
    {
        planeSet.ChangeState();
    }

    public void ChangeStateHologram(bool flag)
    {
        planeSet.ChangeState(flag);
    }

    public void GoWorld()
    {
        if (GameObject.Find("SoundManager"))
        {

        }
        SceneManager.LoadScene(2);
    }


    /// <summary>
    /// 0 selects m_defaultCharactor, and any other n selects m_arrCharactors[n - 1], so n = 1 is
    /// the first array element.
    /// </summary>
    void AddCharactor(int charactorNumber)
    {
        if (charactorNumber != 0)
        {
            instance = Instantiate(m_arrCharactors[charactorNumber - 1]);
        }
        else
        {
            instance = Instantiate(m_defaultCharactor);
        }
        instance.transform.localScale = Vector3.one * 0.4f;
        instance.transform.localRotation = Quaternion.identity;
        instance.AddComponent<World_TextureManager>();
    }

    public void ChangeSidesSettings()
    {
        SidesSetting();
    }

    private void SidesSetting()
    {
        // Every toggle that is on applies its view in order, so when several are on, the highest
        // index wins.
        for (int i = 0; i < setSides.Length; i++)
        {
            if (setSides[i].isOn)
                SideSet(i);
        }
    }

    private void SideSet(int side)
    {
        Camera.main.transform.position = camPositions[side];
        switch (side)
        {
            case 0://top view
                // Starts at 1 so that planes[0] stays visible in the top view while the rest are
                // hidden.
                for (int i = 1; i < planes.Length; i++)
                {
                    planes[i].gameObject.SetActive(false);
                }
                Camera.main.transform.rotation = Quaternion.Euler(new Vector3(90, 180, 0));
                break;
            case 1://hologram view
                for (int i = 0; i < planes.Length; i++)
                {
                    planes[i].gameObject.SetActive(true);
                }
                Camera.main.transform.rotation = Quaternion.Euler(new Vector3(90, 0, 0));
                break;
        }
    }

    #region 사운드
    public void PlayEffectSound()
    {
        if (GameObject.Find("SoundManager"))
        {
            // Plays the second entry of the SoundManager object's audio array.
            GameObject.Find("SoundManager").GetComponent<SoundManager>().m_arrAudio[1].Play();
        }
    }
    #endregion 사운드
}
