/*
 * Runs the settings screen. On enable it reads the saved quality, music and effect values from
 * PublicData and turns on the matching toggle in each group. Each change handler saves the new
 * value. For music and effects it also passes the value to the SoundManager at once, when one
 * exists; quality is read later by World_Manager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Main_Manager : MonoBehaviour
{
    int m_nQuality;
    int m_nMusic;
    int m_nEffect;

    [SerializeField]
    private ToggleGroup m_tgQuality;
    [SerializeField]
    private ToggleGroup m_tgMusic;
    [SerializeField]
    private ToggleGroup m_tgEffect;

    void Awake()
    {
        
    }

    void OnEnable()
    {
        m_nQuality = PublicData.GetQuality();
        m_nMusic = PublicData.GetMusicState();
        m_nEffect = PublicData.GetSFXState();

        m_tgQuality.SetAllTogglesOff();
        // Saved values are 1-based and default to 1, so 1 turns on the first child. A value of 0
        // or above the child count makes GetChild throw.
        m_tgQuality.transform.GetChild(m_nQuality - 1).GetComponent<Toggle>().isOn = true;

        m_tgMusic.SetAllTogglesOff();
        m_tgMusic.transform.GetChild(m_nMusic - 1).GetComponent<Toggle>().isOn = true;

        m_tgEffect.SetAllTogglesOff();
        m_tgEffect.transform.GetChild(m_nEffect - 1).GetComponent<Toggle>().isOn = true;
    }
    
    public void NextScene()
    {
        SceneManager.LoadScene(2);
    }

    public void OnValueChangedGraphicPerformance(int flag)
    {
        PublicData.SetQuality(flag);
    }

    public void OnValueChangedMusicState(int flag)
    {
        PublicData.SetMusicState(flag);

        if (GameObject.Find("SoundManager"))
        {
            GameObject.Find("SoundManager").GetComponent<SoundManager>().SetVolumeMusic(flag);
        }
    }

    public void OnVlaueChangedEffectState(int flag)
    {
        PublicData.SetSFXState(flag);

        if (GameObject.Find("SoundManager"))
        {
            GameObject.Find("SoundManager").GetComponent<SoundManager>().SetVolumeEffect(flag);
        }
    }

    public void PlayEffectSound()
    {
        if (GameObject.Find("SoundManager"))
        {
            GameObject.Find("SoundManager").GetComponent<SoundManager>().m_arrAudio[1].Play();
        }
    }
}
