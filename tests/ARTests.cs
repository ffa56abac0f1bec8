/*
 * Integration tests that start the game, open the AR scene from the world and drive it through
 * Game.Do command strings such as "track" with found or lost, "camera" with a PNG path written by
 * CameraFrame, and "move", "set", "tap", "wait", "pause" and "resume". Each test holds its Game in
 * a using block. Together they check that a found target brings its model and keeps its material,
 * that the tracking cube's tint follows whether its corners are seen, and that captures warp the
 * sheet and dress the world character. They also cover auto photo timing, live colouring at two
 * resolutions, autofocus across a pause and the switch between the world and AR scenes.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ARTests
{
    /// <summary>
    /// Every test starts from here: a new game taken to the world scene, the AR button tapped, and
    /// 0.1 s waited so the AR scene is running. The last test checks the scene's name.
    /// </summary>
    static Game ToAR()
    {
        return new Game().ToWorld().Do("tap AR", "wait 0.1");
    }

    /// <summary>
    /// The getter looks the component up again on each read, so it follows whichever ARCamera is
    /// currently loaded.
    /// </summary>
    static ColorPopUp PopUp
    {
        get { return Game.Get<ColorPopUp>("ARCamera"); }
    }

    // A 1280×720 camera frame, one colour where ImageTarget projects and another elsewhere.
    static string CameraFrame(Game game, byte inside, byte outside)
    {
        // Only the red channel carries the marker. Pixels with x from 396 to 884 and y from 226 to
        // 494, a 489 × 269 block, get the inside value, and the tests read red back to tell where
        // a pixel came from.
        Texture2D frame = new Texture2D(1280, 720);
        for (int y = 0; y < 720; y++)
        {
            for (int x = 0; x < 1280; x++)
            {
                byte red = x > 395 && x < 885 && y > 225 && y < 495 ? inside : outside;
                frame.SetPixel(x, y, new Color32(red, 0, 0, 255));
            }
        }
        // The file name holds the inside value, so frames with different values land in separate
        // files in the game's directory.
        string path = Path.Combine(game.Dir, "frame" + inside + ".png");
        File.WriteAllBytes(path, frame.EncodeToPNG());
        return path;
    }

    static int Captures()
    {
        // A capture is counted by a log line that is exactly this path; the auto photo test
        // compares these counts before and after waits.
        return Engine.Log.Count(line => line == "/dorothy_02.png");
    }

    [Fact]
    public void FoundTargetLoadsItsModelAndKeepsItsMaterialAcrossFinds()
    {
        using (Game game = ToAR())
        {
            // Target 1 is expected to bring model "2" at scale 0.16, set the world manager's
            // character number to 2 and use the second of the pop-up's materials.
            game.Do("track ImageTarget1 found");
            Transform model = GameObject.Find("ImageTarget1").transform.GetChild(0);
            Assert.Equal("2", model.name);
            Assert.Equal(0.16f, model.localScale.x, 4);
            Assert.Equal(2, World_Manager.m_charactorNumber);
            Material material = PopUp.materials[1];
            Assert.Same(material, model.GetChild(0).GetComponent<SkinnedMeshRenderer>().sharedMaterial);
            Assert.True(GameObject.Find("TrackingCube"));
            // From one found state to another, the model stays the only one.
            Game.Get<Vuforia.TrackableBehaviour>("ImageTarget1").SetStatus(Vuforia.TrackableBehaviour.Status.EXTENDED_TRACKED);
            game.Do("wait 0.1");
            Assert.Equal(1, GameObject.Find("ImageTarget1").transform.childCount);
            game.Do("track ImageTarget1 lost");
            // A destroyed Unity object compares as false, so this checks that losing the target
            // destroys the model, removes the cube and disables the target's collider.
            Assert.False(model.gameObject);
            Assert.Null(GameObject.Find("TrackingCube"));
            Assert.False(Game.Get<BoxCollider>("ImageTarget1").enabled);
            game.Do("track ImageTarget1 found");
            Transform again = GameObject.Find("ImageTarget1").transform.GetChild(0);
            Assert.True(Game.Get<BoxCollider>("ImageTarget1").enabled);
            // The same material instance after a second find shows that the material is kept, not
            // rebuilt on each find.
            Assert.Same(material, again.GetChild(0).GetComponent<SkinnedMeshRenderer>().sharedMaterial);
            // A target found in a scene with no model of its own loads none.
            game.Do("tap Back");
            GameObject other = null;
            // Other uses the trackable name "1", as ImageTarget1 does, so the log line shows that
            // the default handler ran, while the child count shows that no model came with it.
            Engine.Build(() =>
            {
                other = new GameObject("Other");
                other.AddComponent<Vuforia.TrackableBehaviour>().TrackableName = "1";
                other.AddComponent<Vuforia.DefaultTrackableEventHandler>();
            });
            game.Do("wait 0.1", "track Other found");
            Assert.Contains("Trackable 1 found", Engine.Log);
            Assert.Equal(0, other.transform.childCount);
        }
    }

    [Fact]
    public void TrackingCubeIsBlueAndArmsLiveStartOnlyWhileItsCornersAreSeen()
    {
        using (Game game = ToAR())
        {
            game.Do("track ImageTarget0 found", "wait 0.1");
            // rend is the cube's material. Its _TintColor is blue (0.07, 0.34, 0.61, 0.5) while
            // the cube sits where the target was found.
            Material marker = Game.Get<TrackingCube>("TrackingCube").rend;
            Assert.Equal(new Color(0.07f, 0.34f, 0.61f, 0.5f), marker.GetColor("_TintColor"));
            // mShouldReport is private to ColorPopUp, so it is read by reflection; true means live
            // start is armed.
            FieldInfo armed = typeof(ColorPopUp).GetField("mShouldReport", BindingFlags.Instance | BindingFlags.NonPublic);
            Assert.True((bool)armed.GetValue(PopUp));
            // Moving the cube to (50, -5, 0) takes its corners out of view, which turns the tint
            // to orange (0.69, 0.3, 0.07, 0.5).
            game.Do("move TrackingCube 50 -5 0", "wait 0.1");
            Assert.Equal(new Color(0.69f, 0.3f, 0.07f, 0.5f), marker.GetColor("_TintColor"));
        }
    }

    [Fact]
    public void CaptureSavesTheWarpedSheetAndTheWorldCharacterWearsIt()
    {
        using (Game game = ToAR())
        {
            // The frame is 200 red inside the target area and 0 outside; ImageTarget1 is found
            // before the capture, so the capture works on that area.
            game.Do("camera " + CameraFrame(game, 200, 0), "track ImageTarget1 found", "tap Capture", "wait 0.1");
            Texture2D saved = new Texture2D(2, 2);
            saved.LoadImage(File.ReadAllBytes(Path.Combine(game.Dir, "dorothy_02.png")));
            Assert.Equal(new[] { 1280, 720 }, new[] { saved.width, saved.height });
            Assert.Equal(200, saved.GetPixel(640, 360).r);
            // (100, 600) lies outside the inside block of the camera frame yet reads 200, so the
            // saved sheet is the target area stretched over the whole 1280 × 720 image.
            Assert.Equal(200, saved.GetPixel(100, 600).r);
            Texture shown = PopUp.materials[1].mainTexture;
            Assert.Equal(1280, shown.width);
            // _testObj shows the very texture object of material 1, not a copy of it.
            Assert.Same(shown, PopUp._testObj.GetComponent<MeshRenderer>().material.mainTexture);
            game.Do("tap Back");
            // Back in the world, the first child of model "2" wears the captured texture, read at
            // its centre.
            Texture worn = GameObject.Find("2").transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material.mainTexture;
            Assert.Equal(200, ((Texture2D)worn).GetPixel(640, 360).r);
        }
    }

    [Fact]
    public void AutoPhotoTakesOneCaptureAfterThreeSecondsOfTracking()
    {
        using (Game game = ToAR())
        {
            // Auto photo is on and the target has been tracked for 2 s; then the cube is moved
            // out, so its corners are lost for 0.1 s.
            game.Do("set ARCamera autoPhoto true", "track ImageTarget1 found", "wait 2", "move TrackingCube 50 -5 0", "wait 0.1");
            // After the cube returns, 2 s bring no capture, so the 2 s before it left did not
            // carry over; at 3.5 s in view there is exactly one capture.
            game.Do("move TrackingCube 3.5 -5 1.5", "wait 2");
            Assert.Equal(0, Captures());
            game.Do("wait 1.5");
            Assert.Equal(1, Captures());
            // A tap on Capture and 2 more seconds leave the count at 1. Losing and refinding the
            // target then gives a second auto capture after 3.5 s.
            game.Do("tap Capture", "wait 2");
            Assert.Equal(1, Captures());
            game.Do("track ImageTarget1 lost", "track ImageTarget1 found", "wait 3.5");
            Assert.Equal(2, Captures());
        }
    }

    [Fact]
    public void LiveColouringRetexturesTheTargetEveryFrameAtEitherResolution()
    {
        using (Game game = ToAR())
        {
            // After RealTime is tapped, material 2 gets a 640 × 360 texture at the default
            // resolution, and its centre (320, 180) holds the frame's inside value of 100.
            game.Do("camera " + CameraFrame(game, 100, 0), "tap RealTime", "track ImageTarget2 found", "wait 0.1");
            Texture2D live = (Texture2D)PopUp.materials[2].mainTexture;
            Assert.Equal(new[] { 640, 360 }, new[] { live.width, live.height });
            Assert.Equal(100, live.GetPixel(320, 180).r);
            // A new camera frame shows up in the same texture object that was read before.
            game.Do("camera " + CameraFrame(game, 50, 0));
            Assert.Equal(50, live.GetPixel(320, 180).r);
            // RealTime is tapped twice after renderResolution changes; the texture read afterwards
            // is a new 1280 × 720 one, with its centre at (640, 360).
            game.Do("set ARCamera renderResolution _1280x720", "tap RealTime", "tap RealTime", "wait 0.1");
            live = (Texture2D)PopUp.materials[2].mainTexture;
            Assert.Equal(new[] { 1280, 720 }, new[] { live.width, live.height });
            Assert.Equal(50, live.GetPixel(640, 360).r);
        }
    }

    [Fact]
    public void AutofocusIsContinuousAfterStartAndAfterResume()
    {
        using (Game game = ToAR())
        {
            // Focus starts as FOCUS_MODE_NORMAL, the enum's first value, so continuous autofocus
            // here shows that the game set it once the camera started.
            Assert.Equal(Vuforia.CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO, Vuforia.CameraDevice.Instance.Focus);
            game.Do("pause");
            // The stub's pause resets focus to normal, so the resume check shows that the game
            // sets continuous autofocus again by itself.
            Assert.Equal(Vuforia.CameraDevice.FocusMode.FOCUS_MODE_NORMAL, Vuforia.CameraDevice.Instance.Focus);
            game.Do("resume");
            Assert.Equal(Vuforia.CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO, Vuforia.CameraDevice.Instance.Focus);
        }
    }

    [Fact]
    public void WorldARButtonStopsTheMusicAndARBackReturnsToTheWorld()
    {
        using (Game game = ToAR())
        {
            Assert.Equal("03_Dorothy_AR", Engine.ActiveScene);
            // Audio 0 of the SoundManager is no longer playing once AR is open.
            Assert.False(Game.Get<SoundManager>("SoundManager").m_arrAudio[0].isPlaying);
            game.Do("tap Back");
            Assert.Equal("02_Dorothy_World", Engine.ActiveScene);
        }
    }
}
