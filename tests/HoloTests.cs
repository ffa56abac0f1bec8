/*
 * Tests of the hologram scene, each of which starts a fresh Game, passes the splash and settings
 * into the world and taps Holo before checking the scene. The tests read the HologramManager's
 * planes and cameras, the main camera and the music through GameObject.Find. Each Game sits in a
 * using block, so its Dispose check for printed exceptions runs after the assertions.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class HoloTests
{
    /// <summary>
    /// The returned Game is not disposed here, so each caller wraps it in using to get the
    /// exception check.
    /// </summary>
    static Game ToHolo()
    {
        return new Game().ToWorld().Do("tap Holo", "wait 0.1");
    }

    /// <summary>
    /// Unity reports Euler angles in the range 0 to 360, so a plane turned by -90 degrees reads as
    /// 270 in the expected arrays.
    /// </summary>
    static float[] PlanesY()
    {
        return Game.Get<HologramManager>("HologramManager").planes.Select(p => p.localRotation.eulerAngles.y).ToArray();
    }

    static void AssertRotation(Quaternion expected, Quaternion actual)
    {
        // The rotations are compared component by component within 1e-4, so small float error from
        // the camera moves does not fail the test.
        Assert.Equal(new[] { expected.x, expected.y, expected.z, expected.w }, new[] { actual.x, actual.y, actual.z, actual.w }, (a, b) => System.Math.Abs(a - b) < 1e-4);
    }

    [Fact]
    public void HologramShowsTheScannedCharacterAndTheSlidersPlaceCamerasAndPlanes()
    {
        using (Game game = new Game().ToWorld())
        {
            // The 8×6 scan is written before Holo is tapped, and its width of 8 is what identifies
            // it on the character's material below.
            File.WriteAllBytes(Path.Combine(game.Dir, "dorothy_03.png"), new Texture2D(8, 6).EncodeToPNG());
            // The number is set after the world has loaded, so it takes effect only in the
            // hologram scene entered next.
            World_Manager.m_charactorNumber = 3;
            game.Do("tap Holo", "wait 0.1");
            Transform character = GameObject.Find("3(Clone)").transform;
            Assert.Equal(0.4f, character.localScale.x, 4);
            Assert.Equal(8, character.GetChild(0).GetComponent<SkinnedMeshRenderer>().material.mainTexture.width);
            HologramManager holo = Game.Get<HologramManager>("HologramManager");
            Assert.Equal(-5, holo.planes[0].localPosition.z);
            // Zoom 0.5 with Position 1 puts the two cameras at z -1 and 1 and moves the first
            // plane from -5 to -6.
            game.Do("set Zoom 0.5", "set Position 1");
            Assert.Equal(new[] { -1f, 1f }, new[] { holo.cameras[0].transform.localPosition.z, holo.cameras[1].transform.localPosition.z });
            Assert.Equal(-6, holo.planes[0].localPosition.z);
            // After the clone moves to x 2, the rig's x matches the character's fifth child, which
            // shows that the rig follows that child.
            game.Do("move 3(Clone) 2 1 0");
            Assert.Equal(character.GetChild(4).position.x, GameObject.Find("CameraRig").transform.position.x);
            Assert.Equal(2, GameObject.Find("CameraRig").transform.position.x);
        }
    }

    [Fact]
    public void ViewsPlaceTheCameraAndPlanesAndFlipAndTurnRotateThePlanes()
    {
        using (Game game = ToHolo())
        {
            // The positions are compared as strings, so float noise below the printed rounding of
            // Vector3.ToString is ignored.
            game.Do("tap TopView");
            Transform camera = Camera.main.transform;
            Assert.Equal(new Vector3(0, 14.5f, -11).ToString(), camera.position.ToString());
            AssertRotation(Quaternion.Euler(90, 180, 0), camera.rotation);
            // GameObject.Find returns only active objects, so a null here means the left plane is
            // hidden in top view.
            Assert.Null(GameObject.Find("Plane - left"));
            Assert.True(GameObject.Find("Plane - front"));
            game.Do("tap HologramView");
            Assert.Equal(new Vector3(0, 19.35f, 0).ToString(), camera.position.ToString());
            AssertRotation(Quaternion.Euler(90, 0, 0), camera.rotation);
            Assert.True(GameObject.Find("Plane - left"));
            // The first Flip gives the planes the yaws 180, 0, 90, 270, and the second Flip puts
            // them back.
            game.Do("tap Flip");
            Assert.Equal(new[] { 180f, 0, 90, 270 }, PlanesY(), (a, b) => System.Math.Abs(a - b) < 0.01);
            game.Do("tap Flip");
            Assert.Equal(new[] { 0f, 180, 270, 90 }, PlanesY(), (a, b) => System.Math.Abs(a - b) < 0.01);
            // After 0.2 s the first plane is partway through its turn, and after 0.5 s in all it
            // rests at the same yaws a single Flip gives.
            game.Do("tap Turn", "wait 0.2");
            Assert.InRange(PlanesY()[0], 60, 120);
            game.Do("wait 0.3");
            Assert.Equal(new[] { 180f, 0, 90, 270 }, PlanesY(), (a, b) => System.Math.Abs(a - b) < 0.01);
        }
    }

    [Fact]
    public void FaceDownMutesTheMusicAndShowsTheSpells()
    {
        using (Game game = ToHolo())
        {
            AudioSource music = Game.Get<AudioSource>("Music");
            // A tilt vector with z -1 turns the music to 0 and shows the spells, and z 1 sets the
            // volume back to 1 and hides them.
            game.Do("tilt 0 0 -1");
            Assert.Equal(0, music.volume);
            Assert.True(GameObject.Find("Spells"));
            game.Do("tilt 0 0 1");
            Assert.Equal(1, music.volume);
            Assert.Null(GameObject.Find("Spells"));
        }
    }

    [Fact]
    public void WorldButtonAndBackKeyReturnToTheWorld()
    {
        using (Game game = ToHolo())
        {
            // The first SoundManager source is stopped in the hologram scene, and both the World
            // button and the back key lead to the world scene.
            Assert.Equal("04_Dorothy_Holo", Engine.ActiveScene);
            Assert.False(Game.Get<SoundManager>("SoundManager").m_arrAudio[0].isPlaying);
            game.Do("tap World");
            Assert.Equal("02_Dorothy_World", Engine.ActiveScene);
            game.Do("tap Holo", "back");
            Assert.Equal("02_Dorothy_World", Engine.ActiveScene);
        }
    }
}
