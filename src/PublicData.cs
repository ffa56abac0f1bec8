using UnityEngine;

// Main씬에서의 설정 데이터를 다른 씬에서도 사용할 수 있게 하기 위해서
public class PublicData : MonoBehaviour
{
    /// <summary>
    /// This size lives in memory only, not in PlayerPrefs, so it is 1280×720 again on every launch.
    /// </summary>
    static Vector2 size = new Vector2(1280,720);
    void Awake()
    {
        Debug.Log("test");
    }

    // 텍스쳐 크기
    public static void SetTextures(int width, int height)
    {
        size.x = width;
        size.y = height;
    }
    public static Vector2 GetTextures()
    {
        return size;
    }

    // 퀄리티 설정
    public static void SetQuality(int flag)
    {
        PlayerPrefs.SetInt("QUALITY", flag);
    }
    public static int GetQuality()
    {
        // Values are 1-based toggle positions. 1 is also returned when the key is absent.
        return PlayerPrefs.GetInt("QUALITY", 1);
    }

    // 배경음악 On/Off 설정
    public static void SetMusicState(int flag)
    {
        PlayerPrefs.SetInt("MUSIC", flag);
    }
    public static int GetMusicState()
    {
        // 1 means on. SoundManager treats any other value as off.
        return PlayerPrefs.GetInt("MUSIC", 1);
    }

    // 효과음 On/Off 설정
    public static void SetSFXState(int flag)
    {
        PlayerPrefs.SetInt("EFFECT", flag);
    }
    public static int GetSFXState()
    {
        return PlayerPrefs.GetInt("EFFECT", 1);
    }
}
