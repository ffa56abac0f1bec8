/*
 * Keeps itself across scene loads and applies the saved music and effect flags as volumes on each
 * enable. A flag of 1 sets music to 0.5 and effects to 1; any other value mutes that source.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    // 0 : Music
    // 1 : SFX
    public AudioSource[] m_arrAudio;

    void Awake()
    {
        
    }

    void Start()
    {
       
    }

    void Update()
    {
    }

    private void OnEnable()
    {
        DontDestroyOnLoad(gameObject);

        SetVolumeMusic(PublicData.GetMusicState());
        SetVolumeEffect(PublicData.GetSFXState());
    }

    public void SetVolumeMusic(int flag)
    {
        if (flag == 1)
        {
            m_arrAudio[0].volume = 0.5f;
        }
        else
        {
            m_arrAudio[0].volume = 0f;
        }
    }

    public void SetVolumeEffect(int flag)
    {
        if (flag == 1)
        {
            m_arrAudio[1].volume = 1;
        }
        else
        {
            m_arrAudio[1].volume = 0;
        }
    }
}
