/*
 * Turns the tracked image target into a flat texture for the matching character's material.
 * ChangeObject picks the target, material and character number. Vuforia's trackables-updated
 * callback then starts CamTextureUpdate in one of two ways: as a live loop, when the real-time
 * toggle is on and ActiveRealTimeStart has been called, or as a one-shot capture after three
 * seconds of tracking when autoPhoto is on. MDXml captures on demand. Each pass warps the camera
 * frame so the target's four screen corners land on the output's corners. It then either sets the
 * result on the material every frame or saves it as a PNG and reloads it. StopAllCoroutines before
 * each start keeps one CamTextureUpdate running at a time.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using Vuforia;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ColorPopUp : MonoBehaviour
{
    [Tooltip("리얼타임 증강현실 해상도 지정")]
    public RenderResolution renderResolution;

    /// <summary>
    /// Sets the divisor for live frames only. _640x360 halves each side of the camera frame and
    /// _1280x720 keeps it; captures always use the full frame.
    /// </summary>
    public enum RenderResolution
    {
        _640x360,
        _1280x720
    }

    public GameObject _testObj = null;
    public Text _testText = null;

    /// <summary>
    /// Gate for the live loop. ActiveRealTimeStart sets it and ChangeMarker clears it, so live
    /// rendering must be requested again after each marker change.
    /// </summary>
    private bool mShouldReport = false;
    private bool m_RegisteredFormat = false;
    private Vuforia.Image.PIXEL_FORMAT mCurrentFormat = Vuforia.Image.PIXEL_FORMAT.RGB888;

    private int targetIndex;                                    // 타겟 번호
    private string targetName;                                  // 타겟 이름

    Texture2D recTex;
    byte[] imageData;
    FileStream fs;

    public GameObject imageTargetforsize = null;
    Material _mat = null;                                       // 타겟 매터리얼

    Vector3[] points = new Vector3[4];

    public GameObject trackingCube_Object = null;
    public TrackingCube TrackCube;                              //타겟 인식 여부

    [Tooltip("리얼타임 컬러팝업 랜더링 기능 활성화")]
    public bool activeRealTime = false;
    /// <summary>
    /// OnTrackablesUpdated starts the live loop only while this is false; it stays true while a
    /// live loop runs.
    /// </summary>
    private bool colorRendering = false;

    private int col, row;

    bool loop = true;

    [Tooltip("자동촬영기능")]
    public bool autoPhoto;
    /// <summary>
    /// Sums Time.deltaTime at each trackables update while the target is tracked. photoLock allows
    /// one auto capture per marker until ChangeMarker clears it.
    /// </summary>
    float trackingTime = 0;
    bool photoLock;

    public GameObject[] targets;
    public Material[] materials;
    
    
    public GameObject popUp;

    public Toggle myToggle;

    void Awake()
    {
        if (gameObject.GetComponent<CameraFocusSetting>() == null)
        {
            gameObject.AddComponent<CameraFocusSetting>();
        }

        colorRendering = false;
    }

    public void RealTimeCheck(bool check)
    {
        StopAllCoroutines();

        activeRealTime = check;
        // Turning live mode off leaves colorRendering true, so the loop stays stopped. Turning it
        // on clears colorRendering, so the next update can start the loop once ActiveRealTimeStart
        // has been called.
        colorRendering = !check;
    }

    void Start()
    {
        VuforiaBehaviour vuforiaBehaviour = (VuforiaBehaviour)GameObject.FindObjectOfType(typeof(VuforiaBehaviour));
        if (vuforiaBehaviour)
        {
            vuforiaBehaviour.RegisterTrackablesUpdatedCallback(OnTrackablesUpdated);
        }

        myToggle.onValueChanged.AddListener(RealTimeCheck);
    }

    private IEnumerator DelayAndroidScreenFixWhenCameraActivated()
    {
        yield return new WaitForSeconds(0.1f);
        SurfaceUtilities.OnSurfaceChanged(Screen.width, Screen.height);
    }

    /// <summary>
    /// 마커 변경 시 Realtime false로변경
    /// </summary>
    private void ChangeMarker()
    {
        StopAllCoroutines();

        colorRendering = false;
        mShouldReport = false;
        photoLock = false;
    }

    public void OnInitialized() { }

    public void ActiveRealTimeStart()
    {
        mShouldReport = true;
    }
    public void OnTrackablesUpdated()
    {
        // Set camera format after the first update call
        if (!m_RegisteredFormat)
        {
            CameraDevice.Instance.SetFrameFormat(mCurrentFormat, true);
            m_RegisteredFormat = true;
        }
        
        if (!colorRendering && activeRealTime && imageTargetforsize != null && mShouldReport)
        {
            StopAllCoroutines();
            StartCoroutine(CamTextureUpdate(true));
            colorRendering = true;
        }

        if (autoPhoto)
        {
            // At 60 updates a second the capture starts after about 181 tracked updates in a row,
            // and losing tracking resets the count. The capture also stops any live loop, which
            // then stays stopped while colorRendering is true.
            if (TrackCube.TrackingCheck())
            {
                trackingTime += Time.deltaTime;

                if (trackingTime > 3 && !photoLock)
                {
                    StopAllCoroutines();
                    StartCoroutine(CamTextureUpdate(false));
                    photoLock = true;
                }
            }
            else
            {
                trackingTime = 0;
            }
        }
    }

    public void TrackingCube(bool check)
    {
       trackingCube_Object.SetActive(check);
    }

    public void RecordTexture()
    {
        MDXml();
    }

    public void MDXml()        //(리얼타임 중지시) 캡쳐
    {
        /// MD 버튼 클릭시 캡쳐
        if (!autoPhoto)
        {
            // Only runs when autoPhoto is off; with autoPhoto on, captures come only from
            // OnTrackablesUpdated.
            StopAllCoroutines();
            StartCoroutine(CamTextureUpdate(false));
        }
    }

    /// <summary>
    /// 마커 변경
    /// </summary>
    public void ChangeObject(string trackableName)
    {
        // trackableName is the 1-based target number, and materials and targets must be in the same
        // order. E.g. "2" uses index 1, writes dorothy_02.png and makes the character scene show
        // charactors[1]. A non-numeric string throws.
        int index = int.Parse(trackableName) - 1;
        _mat = materials[index];
        imageTargetforsize = targets[index];
        targetIndex = index;
        targetName = trackableName;
        World_Manager.m_charactorNumber = index + 1;

        Debug.Log(index);

        // Stops any running pass and clears the live gate and the auto-capture lock for the new
        // target; trackingTime is kept.
        ChangeMarker();
    }

    /// <summary>
    /// 텍스쳐 저장
    /// </summary>
    public IEnumerator SaveTextures(Texture2D texture)
    {
        yield return new WaitForEndOfFrame();

        // Every platform writes the file, since GetTexturesFromFile below reads it on every
        // platform.
        if (Application.platform == RuntimePlatform.Android)
        {
            byte[] bytes = texture.EncodeToPNG();
            Destroy(texture);

            // World_TextureManager loads this same file name in the character scenes.
            File.WriteAllBytes(Application.persistentDataPath + "/dorothy_" + string.Format("{0:00}", targetIndex + 1) + ".png", bytes);
            yield return 0;
        }
        else
        {
            byte[] bytes = texture.EncodeToPNG();
            Destroy(texture);

            File.WriteAllBytes(Application.persistentDataPath + "/dorothy_" + string.Format("{0:00}", targetIndex + 1) + ".png", bytes);
            yield return 0;

        }

        Debug.Log("/dorothy_" + string.Format("{0:00}", targetIndex + 1) + ".png");
        GetTexturesFromFile();
        
    }
    

    /// <summary>
    /// File To Texture
    /// </summary>
    private void GetTexturesFromFile()
    {
        // LoadImage replaces this starting size with the PNG's own size. The texture goes onto the
        // target's material and onto _testObj's renderer.
        recTex = new Texture2D(col, row);
        fs = new FileStream(Application.persistentDataPath + "/dorothy_" + string.Format("{0:00}", targetIndex + 1) + ".png", FileMode.Open, FileAccess.Read);
        imageData = new byte[fs.Length];
        fs.Read(imageData, 0, (int)fs.Length);
        recTex.LoadImage(imageData);
        _mat.mainTexture = recTex;
        _testObj.GetComponent<MeshRenderer>().material.mainTexture = recTex;
        fs.Close();
    }
    
    
    /// <summary>
    /// Get Render Texture
    /// </summary>
    private IEnumerator CamTextureUpdate(bool realTime)
    {
        int resolution = 1;
        loop = true;

        // 해상도 설정
        if (realTime)
        {
           switch(renderResolution)
            {
                case RenderResolution._640x360: resolution = 2; break;
                case RenderResolution._1280x720: resolution = 1; break;
            }
        }
        else
        {
            resolution = 1;
        }

        // 카메라 세팅 설정
        CameraDevice cam = CameraDevice.Instance;
        cam.SetFrameFormat(mCurrentFormat, true);
        Vuforia.Image image = cam.GetCameraImage(mCurrentFormat);

        _testText.text = "col : " + image.Width + ", row : " + image.Height + "\nscreenWidth : " + Screen.width + ", screenHeight : " + Screen.height;
        
        // Example: a 1280x720 frame with divisor 2 gives col 640 and row 360. outpixels then holds
        // 640*360*3 bytes, which matches the RGB24 texture for LoadRawTextureData.
        col = image.Width / resolution;
        row = image.Height / resolution;

        byte[] pixels = image.Pixels;
        byte[] outpixels = new byte[col * row * 3];

        float[,] matrix;
        float[] x = new float[4];
        float[] y = new float[4];
        float[] _x = new float[4];
        float[] _y = new float[4];

        // 이미지 투영 변환 이미지 저장 공간
        float[] intemp = new float[row * col * 3];
        float[] outtemp;
        
        Texture2D tex = new Texture2D(col, row, TextureFormat.RGB24, false);
        
        while (loop)
        {
            image = cam.GetCameraImage(mCurrentFormat);

            // The corners are read fresh on every pass, so the warp follows the target as it moves
            // on screen.
            for (int i = 0; i < points.Length; i++)
            {
                points[i] = imageTargetforsize.GetComponent<TargetScreenCoords3>().GetVector()[i];
            }

            // With no frame this time, the loop waits a frame and tries again.
            if (image == null)
            {
                
            }
            else
            {
                pixels = image.Pixels;

                /// 화면 텍스쳐 변환
                for (int y1 = 0; y1 < row; y1++)
                {
                    // Example with divisor 2 and a 1280x720 frame: output pixel x1 10, y1 0 reads
                    // frame column 20 of frame row 719, the frame's bottom row.
                    for (int x1 = 0; x1 < col; x1++)
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            // Both paths flip rows, because the frame's first row is the top and
                            // the texture's first row is the bottom. The live path takes every
                            // resolution-th pixel of every resolution-th row of the frame.
                            if (realTime)
                            {
                                // 리얼타임 해상도
                                intemp[(x1 + y1 * col) * 3 + i] = pixels[(x1 * resolution + (row * resolution -1 - y1 * resolution) * (col * resolution)) * 3 + i];
                            }
                            else
                            {
                                // 원본 해상도
                                intemp[(x1 + y1 * col) * 3 + i] = pixels[(x1 + (row - 1 - y1) * col) * 3 + i];
                            }
                        }
                    }
                }

                // Aspect Ratio Scale 적용
                x[0] = points[0].y * row / Screen.height;
                // x holds row coordinates and y holds column coordinates, so each corner's screen
                // y scales by row/Screen.height and screen x by col/Screen.width. Example: on a
                // 1920x1080 screen with a 1280x720 frame, point (960, 540) becomes column 640, row
                // 360.
                y[0] = points[0].x * col / Screen.width;

                x[1] = points[1].y * row / Screen.height;
                y[1] = points[1].x * col / Screen.width;

                x[2] = points[2].y * row / Screen.height;
                y[2] = points[2].x * col / Screen.width;

                x[3] = points[3].y * row / Screen.height;
                y[3] = points[3].x * col / Screen.width;
                
                // Computed in integers: the frame height, minus the height a frame of this width
                // would have at the screen's aspect, divided by the divisor. Example: a 1280x720
                // frame on a 2340x1080 screen gives 1280*1080/2340 = 590, so z is 130; on a
                // 1920x1080 screen z is 0.
                float z = (image.Height - image.Width * Screen.height / Screen.width) / resolution;
                
                // With z at 0 the four corners map exactly onto the output's corners: point 0 to
                // (row, col) and point 3 to (0, 0).
                if (z == 0)
                {
                    _x[0] = row;
                    _y[0] = col - z;
                    _x[1] = row;
                    _y[1] = z;
                    _x[2] = 0;
                    _y[2] = col - z;
                    _x[3] = 0;
                    _y[3] = z;
                }
                else if (z > 0)
                {
                    // Destination rows reach 0.52*z past both row edges. For example, z 130 gives
                    // rows from -67.6 to row+67.6.
                    _x[0] = row + z * 0.52f;
                    _y[0] = col;

                    _x[1] = row + z * 0.52f;
                    _y[1] = 0;

                    _x[2] = 0 - z * 0.52f;
                    _y[2] = col;

                    _x[3] = 0 - z * 0.52f;
                    _y[3] = 0;
                }
                else
                {
                    // z is negative here, so col - z and z widen the column range by |z| on each
                    // side. For example, z -240 gives columns -240 to col+240.
                    _x[0] = row;
                    _y[0] = col - z;
                    _x[1] = row;
                    _y[1] = z;
                    _x[2] = 0;
                    _y[2] = col - z;
                    _x[3] = 0;
                    _y[3] = z;
                }
                
                // The matrix comes from the target corners and these destination corners, and then
                // drives the warp of intemp. The loop below reads row*col*3 values from the
                // result.
                matrix = Projection.Projection_matrix(x, y, _x, _y);
                outtemp = Projection.bwarping(intemp, matrix, row, col);

                for (int i = 0; i < row * col * 3; i++)
                {
                    outpixels[i] = ((byte)outtemp[i]);
                }


                tex.LoadRawTextureData(outpixels);
                tex.Apply();

                // Live mode swaps the texture into the material every frame and keeps looping. A
                // capture ends the loop and hands the texture to SaveTextures, which destroys it
                // after encoding.
                if (realTime)
                {
                    materials[targetIndex].SetTexture("_MainTex",tex);
                    loop = true;
                }
                else
                {
                    loop = false;
                    StartCoroutine(SaveTextures(tex));
                }
            }
            yield return null;
            
        }
        yield return null;
    }

    public void GoBackScene()
    {
        SceneManager.LoadScene(2);
    }

    public void PlayEffectSound()
    {
        if (GameObject.Find("SoundManager"))
        {
            GameObject.Find("SoundManager").GetComponent<SoundManager>().m_arrAudio[1].Play();
        }
    }
}
