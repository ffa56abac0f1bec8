/*
 * Plays the splash sequence and then loads scene 1. On enable it creates the SoundManager from
 * Resources, names it so GameObject.Find("SoundManager") finds it, and keeps it across scene
 * loads. It then chains LeanTween fades of _image's CanvasGroup, showing Splash1 and then Splash2
 * on the first child's Image.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Init_Manager : MonoBehaviour
{
    [SerializeField]
    private Image _image;

    /// <summary>
    /// Example: with both values at 1, each image fades in for 1 s, holds for 1 s and fades out for
    /// 1 s, so scene 1 loads after about 6 s.
    /// </summary>
    public float releaseTime = 1;           // 대기 시간
    public float tweenTime = 1;             // 페이드 인/아웃 속도

    void OnEnable()
    {
        GameObject soundManager = Instantiate(Resources.Load("SoundManager") as GameObject);
        soundManager.name = "SoundManager";
        DontDestroyOnLoad(soundManager);

        _image.transform.GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>("Texture/SplashImages/Splash1");

        LeanTween.alphaCanvas(_image.GetComponent<CanvasGroup>(), 1, tweenTime).setOnComplete(() =>
        {
            LeanTween.alphaCanvas(_image.GetComponent<CanvasGroup>(), 0, tweenTime).setDelay(releaseTime).setOnComplete(() =>
            {
                _image.transform.GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>("Texture/SplashImages/Splash2");
                LeanTween.alphaCanvas(_image.GetComponent<CanvasGroup>(), 1, tweenTime).setOnComplete(() =>
                {
                    LeanTween.alphaCanvas(_image.GetComponent<CanvasGroup>(), 0, tweenTime).setDelay(releaseTime).setOnComplete(() =>
                    {
                        SceneManager.LoadScene(1);
                    });
                });
            });
        });
    }
}
