/*
 * Builds the character scene. On enable it shows the character picked by the static
 * m_charactorNumber, or the default one, then applies graphics settings and starts blend 0 with
 * its music. The UI then calls SetCharactorAnimation to change the Animator's Blend value and
 * music clip, OnValueChangedAniButton to slide the animation toggles, and GoBack, GoAR and GoHolo
 * to load scenes 1, 3 and 4.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityStandardAssets.ImageEffects;
using UnityEngine.SceneManagement;

public class World_Manager : MonoBehaviour
{
    /// <summary>
    /// A 1-based target number set by ColorPopUp.ChangeObject. The default of 0 keeps the scene's
    /// default character; 2 instantiates charactors[1].
    /// </summary>
    public static int m_charactorNumber;
    public GameObject defaultCharactor;
    public GameObject[] charactors;

    public ToggleGroup m_AniToggleGroup;
    /// <summary>
    /// When false, the saved quality is ignored: fixed defaults apply and the frame rate is not
    /// touched.
    /// </summary>
    public bool m_bSetGraphicPerformance;

    GameObject m_currentCharactor;

    [SerializeField]
    private Light m_lDirection;
    [SerializeField]
    private Camera m_cMain;

    void OnEnable()
    {
        SetCharactor();

        if (m_bSetGraphicPerformance)
        {
            SetGraphicPerformance();
        }
        else
        {
            DefaultGraphicPerformance();
        }

        SetCharactorAnimation(0);
    }

    void DefaultGraphicPerformance()
    {
        m_cMain.GetComponent<GlobalFog>().enabled = false;
        m_cMain.GetComponent<Bloom>().enabled = false;
        m_cMain.GetComponent<ColorCorrectionCurves>().enabled = false;

        m_lDirection.shadows = LightShadows.Hard;
    }

    void SetGraphicPerformance()
    {
        // Quality 1 gives 60 fps, the three camera effects and soft shadows. Quality 2 gives 45
        // fps, no effects and hard shadows. Quality 3 gives 30 fps, no effects and no shadows. Any
        // other value changes nothing.
        switch (PublicData.GetQuality())
        {
            case 1 :
                {
                    Application.targetFrameRate = 60;

                    m_cMain.GetComponent<GlobalFog>().enabled = true;
                    m_cMain.GetComponent<Bloom>().enabled = true;
                    m_cMain.GetComponent<ColorCorrectionCurves>().enabled = true;

                    m_lDirection.shadows = LightShadows.Soft;
                }
                break;

            case 2 :
                {
                    Application.targetFrameRate = 45;

                    m_cMain.GetComponent<GlobalFog>().enabled = false;
                    m_cMain.GetComponent<Bloom>().enabled = false;
                    m_cMain.GetComponent<ColorCorrectionCurves>().enabled = false;

                    m_lDirection.shadows = LightShadows.Hard;
                }
                break;

            case 3 :
                {
                    Application.targetFrameRate = 30;

                    m_cMain.GetComponent<GlobalFog>().enabled = false;
                    m_cMain.GetComponent<Bloom>().enabled = false;
                    m_cMain.GetComponent<ColorCorrectionCurves>().enabled = false;

                    m_lDirection.shadows = LightShadows.None;
                }
                break;
        }
    }

    void SetCharactor()
    {
        if (m_charactorNumber != 0)
        {
            m_currentCharactor = Instantiate(charactors[m_charactorNumber - 1]);

            m_currentCharactor.transform.position = new Vector3(21.251f, 0, 31.777f);
            m_currentCharactor.transform.localRotation = Quaternion.Euler(0, -59.497f, 0);
            m_currentCharactor.transform.localScale = Vector3.one;

            // The name is set before World_TextureManager is added because that component parses
            // the name for the PNG number when it is enabled.
            m_currentCharactor.name = m_charactorNumber.ToString();
            m_currentCharactor.AddComponent<World_TextureManager>();
            defaultCharactor.SetActive(false);
        }
        else
        {
            m_currentCharactor = defaultCharactor;
        }

        // Every character, chosen or default, needs a fifth child with at least three children,
        // since that grandchild becomes the camera's target.
        m_currentCharactor.SetActive(true);

        //카메라 Focus 세팅 
        Camera.main.GetComponent<CamRotateZoom>().target
            = m_currentCharactor.transform.GetChild(4).GetChild(2);
    }

    public void SetCharactorAnimation(float blend)
    {
        m_currentCharactor.GetComponent<Animator>().SetFloat("Blend", blend);

        // Music is picked by the value's text. Only 0, 0.25, 0.5, 0.75 and 1 load clips bd_1 to
        // bd_5; any other value moves the Animator but keeps the current music.
        switch (blend.ToString())
        {
            case "0":
                {
                    GameObject.Find("SoundManager").GetComponent<SoundManager>().m_arrAudio[0].clip = Resources.Load<AudioClip>("Sounds/bd_1");
                    GameObject.Find("SoundManager").GetComponent<SoundManager>().m_arrAudio[0].Play();
                }
                break;

            case "0.25":
                {
                    GameObject.Find("SoundManager").GetComponent<SoundManager>().m_arrAudio[0].clip = Resources.Load<AudioClip>("Sounds/bd_2");
                    GameObject.Find("SoundManager").GetComponent<SoundManager>().m_arrAudio[0].Play();
                }
                break;

            case "0.5":
                {
                    GameObject.Find("SoundManager").GetComponent<SoundManager>().m_arrAudio[0].clip = Resources.Load<AudioClip>("Sounds/bd_3");
                    GameObject.Find("SoundManager").GetComponent<SoundManager>().m_arrAudio[0].Play();
                }
                break;

            case "0.75":
                {
                    GameObject.Find("SoundManager").GetComponent<SoundManager>().m_arrAudio[0].clip = Resources.Load<AudioClip>("Sounds/bd_4");
                    GameObject.Find("SoundManager").GetComponent<SoundManager>().m_arrAudio[0].Play();
                }
                break;

            case "1":
                {
                    GameObject.Find("SoundManager").GetComponent<SoundManager>().m_arrAudio[0].clip = Resources.Load<AudioClip>("Sounds/bd_5");
                    GameObject.Find("SoundManager").GetComponent<SoundManager>().m_arrAudio[0].Play();
                }
                break;
        }
    }
    public void OnValueChangedAniButton(bool flag)
    {
        // Stops every running LeanTween, so a new open or close replaces a half-finished slide.
        LeanTween.cancelAll();

        if (flag)
        {
            // The toggle is Blend divided by 0.25, truncated: Blend 0.5 turns on child 2 and Blend
            // 1 turns on child 4.
            m_AniToggleGroup.transform.
                            GetChild((int)(m_currentCharactor.
                            GetComponent<Animator>().GetFloat("Blend") / 0.25f)).
                            GetComponent<Toggle>().
                            isOn = true;

            for (int i = 0; i < m_AniToggleGroup.transform.childCount; i++)
            {
                // Child i slides to y = -110*(i+1) over one second, so child 0 goes to -110 and
                // child 4 to -550.
                LeanTween.move(m_AniToggleGroup.transform.GetChild(i).GetComponent<RectTransform>(), new Vector2(0, -110 * (i + 1)), 1).setEase(LeanTweenType.easeInOutExpo);
            }

        }
        else
        {
            for (int i = 0; i < m_AniToggleGroup.transform.childCount; i++)
            {
                LeanTween.move(m_AniToggleGroup.transform.GetChild(i).GetComponent<RectTransform>(), Vector2.zero, 1).setEase(LeanTweenType.easeInOutExpo);
            }

        }
    }

    public void GoBack()
    {
        if (GameObject.Find("SoundManager"))
        {
            // The music is stopped before loading because SoundManager survives scene loads and
            // would otherwise keep playing.
            GameObject.Find("SoundManager").GetComponent<SoundManager>().m_arrAudio[0].Stop();
        }
        SceneManager.LoadScene(1);
    }

    public void GoAR()
    {
        if (GameObject.Find("SoundManager"))
        {
            GameObject.Find("SoundManager").GetComponent<SoundManager>().m_arrAudio[0].Stop();
        }
        SceneManager.LoadScene(3);
    }
    public void GoHolo()
    {
        if (GameObject.Find("SoundManager"))
        {
            GameObject.Find("SoundManager").GetComponent<SoundManager>().m_arrAudio[0].Stop();
        }
        SceneManager.LoadScene(4);
    }

    public void PlayEffectSound()
    {
        if (GameObject.Find("SoundManager"))
        {
            GameObject.Find("SoundManager").GetComponent<SoundManager>().m_arrAudio[1].Play();
        }
    }
}
