/*
 * Tests for two camera controllers: CamRotateZoom on the world's Main Camera, and a CameraManager
 * rig built by hand in the world scene. Input comes from "touch" strings, which give each finger
 * as x, y and a frame's delta; from the Engine's mouse button and axis tables; and from direct
 * calls. Expected values are worked out from the stub's 1/60 s frame and 1920 × 1080 screen, which
 * is why many of them carry a 1920 / 1080 factor. The tests check orbit, pan and pinch, the limits
 * on pitch and distance, that input is dropped over UI or while something is selected, the tween
 * methods and the return to the starting pose.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class CamRotateZoomTests
{
    /// <summary>
    /// Waiting 0.5 s in the world lets the camera reach its start values, yaw 180 and pitch 10,
    /// which the UI test reads back unchanged.
    /// </summary>
    static CamRotateZoom Camera(Game game)
    {
        game.ToWorld().Do("wait 0.5");
        return Game.Get<CamRotateZoom>("Main Camera");
    }

    [Fact]
    public void OneFingerOrbitsEasedAndKeepsThePitchInRange()
    {
        using (Game game = new Game())
        {
            CamRotateZoom cam = Camera(game);
            game.Do("touch 960 540 10 -10");
            // One finger drags (10, -10): 10 × 45 × 0.5 / 60 × 1920 / 1080 ≈ 6.67, so x goes from
            // 180 to 186.67 and y from 10 to 13.70; a negative vertical delta raises y.
            Assert.Equal(180 + 10 * 45 * 0.5f / 60 * 1920 / 1080, cam.x, 3);
            Assert.Equal(10 + 10 * 25 * 0.5f / 60 * 1920 / 1080, cam.y, 3);
            // Just after the drag, the transform's yaw lies strictly between 180 and x, so the
            // turn is eased; after 2 s it matches x to one decimal.
            Assert.InRange(cam.transform.eulerAngles.y, 180.01f, cam.x - 0.01f);
            game.Do("wait 2");
            Assert.Equal(cam.x, cam.transform.eulerAngles.y, 1);
            // A vertical delta of 500 would lower y by about 185; the assert shows that the pitch
            // stops at its lower limit of 0.
            game.Do("touch 960 540 0 500");
            Assert.Equal(0, cam.y);
        }
    }

    [Fact]
    public void TwoFingersTheSameWayPanTheTarget()
    {
        using (Game game = new Game())
        {
            CamRotateZoom cam = Camera(game);
            Vector3 before = cam.target.position;
            // Both fingers move 30 px right, then 1 s passes. The target moves while the distance
            // stays 2, so a pair moving the same way pans instead of pinching.
            game.Do("touch 900 540 30 0 1000 540 30 0", "wait 1");
            Assert.True((cam.target.position - before).magnitude > 0.1f);
            Assert.Equal(2, cam.distance);
            // Fingers that pan and then rest stop the pan.
            Engine.Touches = new[] { 900, 1000 }.Select((x, i) => new Touch { fingerId = i, position = new Vector2(x, 540), deltaPosition = new Vector2(30, 0), phase = TouchPhase.Moved }).ToArray();
            Engine.Frame();
            Engine.Touches = Engine.Touches.Select(t => { t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; return t; }).ToArray();
            Engine.Run(1);
            Vector3 held = cam.target.position;
            // The first second at rest lets any eased motion die out before the 0.25 s sample.
            Engine.Run(0.25f);
            Assert.True((cam.target.position - held).magnitude < 0.01f);
        }
    }

    [Fact]
    public void TwoFingersApartZoomInWithinTheDistanceLimits()
    {
        using (Game game = new Game())
        {
            CamRotateZoom cam = Camera(game);
            game.Do("touch 800 540 -5 0 1100 540 5 0");
            // The fingers, 300 px apart, spread by 10 px in one frame: 10 × 0.5 / 60 × 1920 / 1080
            // ≈ 0.148, so the distance goes from 2 to about 1.852.
            Assert.Equal(2 - 10 * 0.5f / 60 * 1920 / 1080, cam.distance, 3);
            game.Do("touch 400 540 -400 0 1500 540 400 0");
            // A spread of 800 px would pass the near limit, so the distance stops at minDistance.
            Assert.Equal(cam.minDistance, cam.distance);
        }
    }

    [Fact]
    public void AFingerOverTheUIDoesNothing()
    {
        using (Game game = new Game())
        {
            CamRotateZoom cam = Camera(game);
            // With this flag, the stub's EventSystem reports the pointer as over UI, so the drag
            // must leave yaw at 180 and pitch at 10.
            Engine.PointerOverUI = true;
            game.Do("touch 960 540 10 -10");
            Assert.Equal(new[] { 180f, 10 }, new[] { cam.x, cam.y });
        }
    }

    [Fact]
    public void CamToMoveTweenMovesTheDummyAndSetsTheGoals()
    {
        using (Game game = new Game())
        {
            CamRotateZoom cam = Camera(game);
            // The tween moves targetDummy, which here is set to the camera's own target.
            cam.targetDummy = cam.target.gameObject;
            cam.CamToMoveTween(90, 30, 2.5f, new Vector3(1, 2, 3), 0.5f);
            game.Do("wait 0.6");
            // Printed forms are compared, so the check holds to the precision that ToString
            // prints.
            Assert.Equal(new Vector3(1, 2, 3).ToString(), cam.targetDummy.transform.position.ToString());
            Assert.Equal(new[] { 90f, 30, 2.5f }, new[] { cam.x, cam.y, cam.distance });
        }
    }
}

public class CameraManagerTests
{
    /// <summary>
    /// Builds the rig inside Engine.Build with its limits set by hand, then runs one frame. The
    /// pitch argument sets the starting x rotation, which the reset test reads back as y.
    /// </summary>
    static CameraManager Rig(Game game, bool touch, bool mouse, float pitch = 0)
    {
        game.ToWorld();
        CameraManager cam = null;
        Engine.Build(() =>
        {
            cam = new GameObject("Rig").AddComponent<CameraManager>();
            cam.transform.rotation = Quaternion.Euler(pitch, 0, 0);
            // The target is a new object, so it starts at the origin; the position checks in the
            // reset test rely on that.
            cam.target = new GameObject("Target").transform;
            cam.touch = touch;
            cam.mouse = mouse;
            cam.minDistance = 2;
            cam.maxDistance = 20;
            cam.xMinLimit = -360;
            cam.xMaxLimit = 360;
            cam.yMinLimit = -80;
            cam.yMaxLimit = 80;
        });
        Engine.Frame();
        return cam;
    }

    /// <summary>
    /// One frame of mouse input: the button and axes are set, a frame runs, then both are cleared,
    /// so later frames see no input, since axes that are not set read 0 in the stub.
    /// </summary>
    static void Mouse(int button, float x, float y, float scroll)
    {
        Engine.MouseButtons[button] = true;
        Engine.Axes["Mouse X"] = x;
        Engine.Axes["Mouse Y"] = y;
        Engine.Axes["Mouse ScrollWheel"] = scroll;
        Engine.Frame();
        Engine.MouseButtons[button] = false;
        Engine.Axes.Clear();
    }

    [Fact]
    public void TouchModeOrbitsPansAndPinches()
    {
        using (Game game = new Game())
        {
            CameraManager cam = Rig(game, true, false);
            game.Do("touch 960 540 12 0");
            // One finger moves 12 px: 12 × 100 × 0.5 / 60 = 10, so x becomes 10, with no screen
            // factor in touch-only mode.
            Assert.Equal(12 * 100 * 0.5f / 60, cam.x, 3);
            // Two fingers moving up 50 px pan the target to y -1. The pinch apart that follows
            // stops at the near limit of 2, and the camera then stands 2 from the target.
            game.Do("touch 900 540 0 50 1000 540 0 50");
            Assert.Equal(-1, cam.target.position.y, 3);
            game.Do("touch 800 540 -20 0 1100 540 20 0");
            Assert.Equal(2, cam.distance);
            Assert.Equal(2, (cam.transform.position - cam.target.position).magnitude, 3);
        }
    }

    [Fact]
    public void MouseModeRotatesPansAndZooms()
    {
        using (Game game = new Game())
        {
            CameraManager cam = Rig(game, false, true);
            Mouse(0, 1, -2, 0);
            // With the left button down, Mouse X 1 gives x 10 and Mouse Y -2 gives y 20.
            Assert.Equal(new[] { 10f, 20 }, new[] { cam.x, cam.y });
            // A scroll of 0.1 with the right button down brings the distance to 9.
            Mouse(1, 0, 0, 0.1f);
            Assert.Equal(9, cam.distance, 3);
            float before = cam.target.position.y;
            Mouse(1, 0, 1, 0);
            // The target's movement is turned into the camera's own frame; a Mouse Y of 1 moves it
            // 0.09 down along the camera's up axis.
            Assert.Equal(-0.09f, (Quaternion.Inverse(cam.transform.rotation) * (cam.target.position - new Vector3(0, before, 0))).y, 3);
        }
    }

    [Fact]
    public void BothModesTurnWithTheScreenScale()
    {
        using (Game game = new Game())
        {
            CameraManager cam = Rig(game, true, true);
            game.Do("touch 960 540 12 0");
            // With both modes on, the same 12 px drag carries the 1920 / 1080 factor: 10 × 1.778 ≈
            // 17.78.
            Assert.Equal(12 * 100 * 0.5f / 60 * 1920 / 1080, cam.x, 3);
        }
    }

    [Fact]
    public void NoInputWhileAnObjectIsSelectedOrHoverUIIsSet()
    {
        using (Game game = new Game())
        {
            CameraManager cam = Rig(game, false, true);
            cam.hoverUI = true;
            Mouse(0, 1, 1, 0);
            cam.hoverUI = false;
            // EventSystem.current is null unless an enabled EventSystem is active, so this step
            // needs one in the world scene.
            EventSystem.current.SetSelectedGameObject(cam.gameObject);
            Mouse(0, 1, 1, 0);
            // Neither the hover flag nor a selected object lets the two mouse frames turn the rig.
            Assert.Equal(new[] { 0f, 0 }, new[] { cam.x, cam.y });
        }
    }

    [Fact]
    public void AnglesAndDistanceStayWithinTheirLimits()
    {
        using (Game game = new Game())
        {
            CameraManager cam = Rig(game, false, true);
            // Mouse Y -100 would push y to 1000 at 10 per unit; it stops at yMaxLimit 80, and the
            // extra frame with no input shows that the clamp holds.
            Mouse(0, 0, -100, 0);
            Engine.Frame();
            Assert.Equal(80, cam.y);
            // A scroll of -5 would move the distance out by 50; it stops at maxDistance 20.
            Mouse(1, 0, 0, -5);
            Assert.Equal(20, cam.distance);
        }
    }

    [Fact]
    public void UpdateValuesMoveThePoseAndInitializeReturnsToTheStart()
    {
        using (Game game = new Game())
        {
            CameraManager cam = Rig(game, true, false, -10);
            Assert.Equal(-10, cam.y, 3);
            // The three update calls set values that show in the pose after one frame: rotation
            // Euler(30, 45, 0) and a distance of 5 from the target.
            cam.UpdateValue_CamX(45);
            cam.UpdateValue_CamY(30);
            cam.UpdataValue_Distance(5);
            Engine.Frame();
            Assert.Equal(Quaternion.Euler(30, 45, 0).ToString(), cam.transform.rotation.ToString());
            Assert.Equal(5, (cam.transform.position - cam.target.position).magnitude, 3);
            // InitializeCameraSettings restores x 0, the starting pitch -10 and distance 10, and
            // places the camera at rotation × (0, 0, -10) from the target at the origin.
            cam.InitializeCameraSettings(cam.target);
            Assert.Equal(new[] { 0f, -10, 10 }, new[] { cam.x, cam.y, cam.distance }, (a, b) => System.Math.Abs(a - b) < 1e-3);
            Assert.Equal((Quaternion.Euler(-10, 0, 0) * new Vector3(0, 0, -10)).ToString(), cam.transform.position.ToString());
        }
    }

    [Fact]
    public void CamToMoveTweenMovesTheTarget()
    {
        using (Game game = new Game())
        {
            CameraManager cam = Rig(game, true, false);
            // Unlike CamRotateZoom's tween, this one moves target itself; 0.6 s into a 0.5 s
            // tween, the target sits at (1, 2, 3).
            cam.CamToMoveTween(0, 0, 10, new Vector3(1, 2, 3), 0.5f);
            game.Do("wait 0.6");
            Assert.Equal(new Vector3(1, 2, 3).ToString(), cam.target.position.ToString());
        }
    }
}
