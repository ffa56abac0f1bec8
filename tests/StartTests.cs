/*
 * Tests of the opening path through the splash, the settings and the world. Each test starts a
 * Game, advances time with wait, taps objects by name and reads their components through Game.Get.
 * The second test opens a new Game on the first one's directory to check that the settings
 * persist.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    [Fact]
    public void SplashFadesBothImagesThenLoadsTheSettingsWithOneSoundManager()
    {
        using (Game game = new Game())
        {
            Image image = Game.Get<Image>("Image");
            // At 1.1 s the splash group is fully shown with Splash1, and at 4.6 s Splash2 is shown
            // while Init is still the active scene. By 6.2 s the settings scene has loaded, which
            // is why ToWorld waits 6.2.
            game.Do("wait 1.1");
            Assert.Equal(1, Game.Get<CanvasGroup>("SplashImage").alpha);
            Assert.Equal("Splash1", image.sprite.name);
            game.Do("wait 3.5");
            Assert.Equal("Splash2", image.sprite.name);
            Assert.Equal("00_Dorothy_Init", Engine.ActiveScene);
            game.Do("wait 1.6");
            Assert.Equal("01_Dorothy_Main", Engine.ActiveScene);
            // Exactly one SoundManager exists across all objects after the scene change.
            Assert.Single(Engine.AllObjects(), g => g.name == "SoundManager");
        }
    }

    [Fact]
    public void SettingsSelectStoredTogglesStoreChangesAndSetVolumes()
    {
        string dir;
        using (Game game = new Game())
        {
            dir = game.Dir;
            // The quality is stored before the settings scene loads, so its toggles start with
            // Quality2 selected.
            PublicData.SetQuality(2);
            game.Do("wait 6.2");
            Assert.True(Game.Get<Toggle>("Quality2").isOn);
            Assert.False(Game.Get<Toggle>("Quality1").isOn);
            game.Do("tap Quality3", "tap Music2", "tap Effect2");
            AudioSource[] audio = Game.Get<SoundManager>("SoundManager").m_arrAudio;
            // Music2 and Effect2 set both source volumes to 0, yet the second source still plays.
            Assert.Equal(new[] { 0f, 0f }, new[] { audio[0].volume, audio[1].volume });
            Assert.True(audio[1].isPlaying);
        }
        using (Game game = new Game(dir))
        {
            // The new Game reads back the three values the taps stored: quality 3, music 2 and SFX
            // 2.
            Assert.Equal(new[] { 3, 2, 2 }, new[] { PublicData.GetQuality(), PublicData.GetMusicState(), PublicData.GetSFXState() });
            game.Do("wait 6.2");
            Assert.True(Game.Get<Toggle>("Quality3").isOn);
            game.Do("tap Next");
            Assert.Equal("02_Dorothy_World", Engine.ActiveScene);
        }
    }

    [Fact]
    public void WorldShowsTheDefaultOrTheScannedCharacterWithItsScan()
    {
        using (Game game = new Game())
        {
            game.ToWorld();
            Transform dorothy = GameObject.Find("Dorothy").transform;
            // The camera's target is the third child of the character's fifth child.
            Assert.Same(dorothy.GetChild(4).GetChild(2), Game.Get<CamRotateZoom>("Main Camera").target);
            Texture2D scan = new Texture2D(8, 6);
            File.WriteAllBytes(Path.Combine(game.Dir, "dorothy_02.png"), scan.EncodeToPNG());
            World_Manager.m_charactorNumber = 2;
            // Back followed by Next reloads the world, which then shows character 2 in place of
            // Dorothy, wearing the 8×6 scan.
            game.Do("tap Back", "tap Next");
            Transform two = GameObject.Find("2").transform;
            Assert.Null(GameObject.Find("Dorothy"));
            Texture texture = two.GetChild(0).GetComponent<SkinnedMeshRenderer>().material.mainTexture;
            Assert.Equal(new[] { 8, 6 }, new[] { texture.width, texture.height });
            Assert.Same(two.GetChild(4).GetChild(2), Game.Get<CamRotateZoom>("Main Camera").target);
            // In any other scene the character wears the scan of the chosen number too.
            game.Do("tap Back");
            // A prefab copy given World_TextureManager outside the world scene also takes the
            // width-8 scan for number 2.
            GameObject copy = (GameObject)Object.Instantiate(Engine.Assets["Charactors/2"]);
            copy.AddComponent<World_TextureManager>();
            Assert.Equal(8, copy.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material.mainTexture.width);
        }
    }

    [Theory]
    [InlineData(1, 60, true, LightShadows.Soft)]
    [InlineData(2, 45, false, LightShadows.Hard)]
    [InlineData(3, 30, false, LightShadows.None)]
    public void GraphicsQualitySetsFrameRateEffectsAndShadows(int quality, int frameRate, bool effects, LightShadows shadows)
    {
        using (Game game = new Game())
        {
            // The quality is set before the world loads. Setting 1 gives 60 fps, effects on and
            // soft shadows, setting 2 gives 45 fps, effects off and hard shadows, and setting 3
            // gives 30 fps, effects off and no shadows.
            PublicData.SetQuality(quality);
            game.ToWorld();
            Assert.Equal(frameRate, Application.targetFrameRate);
            GameObject camera = GameObject.Find("Main Camera");
            // Only the first three MonoBehaviours on the camera are checked as effects.
            Assert.All(camera.GetComponents<MonoBehaviour>().Take(3), effect => Assert.Equal(effects, effect.enabled));
            Assert.Equal(shadows, Game.Get<Light>("DirectionalLight").shadows);
        }
    }

    [Fact]
    public void DanceTogglesSetBlendAndMusicAndTheListOpensAndCloses()
    {
        using (Game game = new Game())
        {
            // Dance4 sets Blend to 0.75 and starts the clip bd_4 on the first source.
            game.ToWorld().Do("tap Dance4");
            Assert.Equal(0.75f, Game.Get<Animator>("Dorothy").GetFloat("Blend"));
            AudioSource music = Game.Get<SoundManager>("SoundManager").m_arrAudio[0];
            Assert.Equal("bd_4", music.clip.name);
            Assert.True(music.isPlaying);
            Transform dances = GameObject.Find("Dances").transform;
            game.Do("tap DanceList", "wait 1.1");
            // An open list spaces the five entries 110 apart downward, and child 3, the fourth
            // entry, is the selected toggle. Closing the list returns every entry to y 0.
            Assert.Equal(new[] { -110f, -220, -330, -440, -550 }, Enumerable.Range(0, 5).Select(i => dances.GetChild(i).localPosition.y));
            Assert.True(dances.GetChild(3).GetComponent<Toggle>().isOn);
            game.Do("tap DanceList", "wait 1.1");
            Assert.All(Enumerable.Range(0, 5), i => Assert.Equal(0, dances.GetChild(i).localPosition.y));
        }
    }

    [Fact]
    public void WorldBackStopsTheMusicAndLoadsTheSettings()
    {
        using (Game game = new Game())
        {
            // Back stops the world music and loads the settings scene.
            game.ToWorld().Do("tap Back");
            Assert.False(Game.Get<SoundManager>("SoundManager").m_arrAudio[0].isPlaying);
            Assert.Equal("01_Dorothy_Main", Engine.ActiveScene);
        }
    }
}
