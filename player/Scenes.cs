using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Vuforia;

/// <summary>
/// Builds the assets and the five scenes as their scene files would: only the objects, names, fields
/// and UI events that the scripts look up or are handed. Art and sounds are blank placeholders.
/// </summary>
public static class Scenes
{
    static GameObject[] characters;
    static GameObject defaultCharacter;

    public static void Register()
    {
        Engine.Build(BuildAssets);
        Engine.RegisterScene(0, "00_Dorothy_Init", BuildInit);
        Engine.RegisterScene(1, "01_Dorothy_Main", BuildMain);
        Engine.RegisterScene(2, "02_Dorothy_World", BuildWorld);
        Engine.RegisterScene(3, "03_Dorothy_AR", BuildAR);
        Engine.RegisterScene(4, "04_Dorothy_Holo", BuildHolo);
    }

    static GameObject Make(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        if (parent)
        {
            go.transform.SetParent(parent);
            go.transform.localPosition = Vector3.zero;
        }
        return go;
    }

    // Sets a field as the inspector would, private [SerializeField] ones included.
    public static void SetField(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    static Material BlankMaterial()
    {
        return new Material { name = "Blank", mainTexture = new Texture2D(4, 4) { name = "Blank" } };
    }

    static GameObject Character(string name)
    {
        GameObject character = Engine.Prefab(name);
        character.AddComponent<Animator>();
        Make("Body", character.transform).AddComponent<SkinnedMeshRenderer>().sharedMaterial = BlankMaterial();
        for (int i = 1; i < 4; i++)
        {
            Make("Part" + i, character.transform);
        }
        Transform focus = Make("Focus", character.transform).transform;
        for (int i = 0; i < 3; i++)
        {
            Make("Focus" + i, focus);
        }
        return character;
    }

    static void BuildAssets()
    {
        GameObject sound = Engine.Prefab("SoundManager");
        sound.AddComponent<SoundManager>().m_arrAudio = new[] { sound.AddComponent<AudioSource>(), sound.AddComponent<AudioSource>() };
        Engine.Assets["SoundManager"] = sound;
        foreach (string splash in new[] { "Splash1", "Splash2" })
        {
            Engine.Assets["Texture/SplashImages/" + splash] = new Sprite { name = splash };
        }
        for (int i = 1; i <= 5; i++)
        {
            Engine.Assets["Sounds/bd_" + i] = new AudioClip { name = "bd_" + i };
        }
        characters = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            characters[i] = Character((i + 1).ToString());
            Engine.Assets["Charactors/" + (i + 1)] = characters[i];
        }
        defaultCharacter = Character("Dorothy");
    }

    static Toggle MakeToggle(string name, Transform parent, ToggleGroup group, Action<bool> changed)
    {
        Toggle toggle = Make(name, parent, typeof(RectTransform)).AddComponent<Toggle>();
        if (group)
        {
            toggle.group = group;
        }
        toggle.onValueChanged.AddListener(on => changed(on));
        return toggle;
    }

    static void MakeButton(string name, params Action[] clicked)
    {
        Button button = Make(name, null).AddComponent<Button>();
        foreach (Action click in clicked)
        {
            button.onClick.AddListener(() => click());
        }
    }

    static void BuildInit()
    {
        GameObject splash = Make("SplashImage", null, typeof(RectTransform));
        splash.AddComponent<UnityEngine.UI.Image>();
        splash.AddComponent<CanvasGroup>().alpha = 0;
        Make("Image", splash.transform, typeof(RectTransform)).AddComponent<UnityEngine.UI.Image>();
        SetField(Make("Init_Manager", null).AddComponent<Init_Manager>(), "_image", splash.GetComponent<UnityEngine.UI.Image>());
    }

    static void BuildMain()
    {
        Main_Manager main = Make("Main_Manager", null).AddComponent<Main_Manager>();
        string[] groups = { "Quality", "Music", "Effect" };
        Action<int>[] handlers = { main.OnValueChangedGraphicPerformance, main.OnValueChangedMusicState, main.OnVlaueChangedEffectState };
        for (int g = 0; g < 3; g++)
        {
            ToggleGroup group = Make(groups[g], null).AddComponent<ToggleGroup>();
            SetField(main, "m_tg" + groups[g], group);
            for (int n = 1; n <= (g == 0 ? 3 : 2); n++)
            {
                int value = n;
                Action<int> handler = handlers[g];
                MakeToggle(groups[g] + n, group.transform, group, on => Changed(on, () =>
                {
                    handler(value);
                    main.PlayEffectSound();
                }));
            }
        }
        MakeButton("Next", main.PlayEffectSound, main.NextScene);
    }

    static void BuildWorld()
    {
        Make("EventSystem", null).AddComponent<EventSystem>();
        GameObject camera = Make("Main Camera", null, typeof(Camera), typeof(GlobalFog), typeof(Bloom), typeof(ColorCorrectionCurves));
        camera.tag = "MainCamera";
        CamRotateZoom rotateZoom = camera.AddComponent<CamRotateZoom>();
        rotateZoom.dummyClampX = rotateZoom.dummyClampY = rotateZoom.dummyClampZ = new Vector2(-50, 50);
        Light light = Make("DirectionalLight", null).AddComponent<Light>();
        GameObject dorothy = UnityEngine.Object.Instantiate(defaultCharacter);
        dorothy.name = "Dorothy";

        World_Manager world = Make("World_Manager", null).AddComponent<World_Manager>();
        world.m_bSetGraphicPerformance = true;
        world.defaultCharactor = dorothy;
        world.charactors = characters;
        SetField(world, "m_lDirection", light);
        SetField(world, "m_cMain", camera.GetComponent<Camera>());
        world.m_AniToggleGroup = Make("Dances", null, typeof(RectTransform)).AddComponent<ToggleGroup>();
        for (int i = 0; i < 5; i++)
        {
            float blend = i * 0.25f;
            MakeToggle("Dance" + (i + 1), world.m_AniToggleGroup.transform, world.m_AniToggleGroup, on => Changed(on, () => world.SetCharactorAnimation(blend)));
        }
        MakeToggle("DanceList", null, null, world.OnValueChangedAniButton);
        MakeButton("Back", world.PlayEffectSound, world.GoBack);
        MakeButton("AR", world.PlayEffectSound, world.GoAR);
        MakeButton("Holo", world.PlayEffectSound, world.GoHolo);
    }

    static void BuildAR()
    {
        GameObject camera = Make("ARCamera", null, typeof(Camera), typeof(VuforiaBehaviour));
        camera.tag = "MainCamera";
        camera.transform.rotation = Quaternion.Euler(90, 0, 0);
        ColorPopUp popUp = camera.AddComponent<ColorPopUp>();
        popUp.renderResolution = ColorPopUp.RenderResolution._640x360;
        popUp._testObj = Make("TestQuad", null);
        popUp._testObj.AddComponent<MeshRenderer>().sharedMaterial = BlankMaterial();
        popUp._testText = Make("Info", null, typeof(RectTransform)).AddComponent<Text>();
        popUp.targets = new GameObject[3];
        popUp.materials = new Material[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject target = Make("ImageTarget" + i, null, typeof(BoxCollider), typeof(TargetScreenCoords3));
            target.transform.position = new Vector3(0, -5, 0);
            target.transform.localScale = new Vector3(4, 0.01f, 2.25f);
            target.AddComponent<TrackableBehaviour>().TrackableName = (i + 1).ToString();
            target.AddComponent<DefaultTrackableEventHandler>();
            popUp.targets[i] = target;
        }
        GameObject cube = Make("TrackingCube", null);
        cube.transform.position = new Vector3(3.5f, -5, 1.5f);
        Material marker = new Material { name = "Marker" };
        cube.AddComponent<MeshRenderer>().sharedMaterial = marker;
        popUp.TrackCube = cube.AddComponent<TrackingCube>();
        popUp.TrackCube.rend = marker;
        popUp.trackingCube_Object = cube;
        cube.SetActive(false);
        popUp.myToggle = MakeToggle("RealTime", null, null, on => { });
        MakeButton("Capture", popUp.PlayEffectSound, popUp.RecordTexture);
        MakeButton("Back", popUp.PlayEffectSound, popUp.GoBackScene);
    }

    static void BuildHolo()
    {
        Make("Main Camera", null, typeof(Camera)).tag = "MainCamera";
        GameObject rig = Make("CameraRig", null, typeof(HologramCamSetting));
        HologramManager holo = Make("HologramManager", null).AddComponent<HologramManager>();
        string[] sides = { "Front", "Back", "Left", "Right" };
        float[] turns = { 0, 180, -90, 90 };
        holo.cameras = new Camera[4];
        holo.planes = new Transform[4];
        holo.planeSet = Make("Planes", null).AddComponent<HologramPlaneSetting>();
        holo.planeSet.planeOffset = 5;
        for (int i = 0; i < 4; i++)
        {
            holo.cameras[i] = Make("Camera - " + sides[i], rig.transform).AddComponent<Camera>();
            GameObject plane = Make("Plane - " + sides[i].ToLower(), holo.planeSet.transform);
            plane.transform.localRotation = Quaternion.Euler(0, turns[i], 0);
            plane.AddComponent<MeshRenderer>().sharedMaterial = BlankMaterial();
            holo.planes[i] = plane.transform;
        }
        holo.sliderZoom = Make("Zoom", null, typeof(RectTransform)).AddComponent<Slider>();
        holo.sliderPosition = Make("Position", null, typeof(RectTransform)).AddComponent<Slider>();
        holo.sliderZoom.onValueChanged.AddListener(value => holo.SetZoom());
        holo.sliderPosition.onValueChanged.AddListener(value => holo.SetZoom());
        ToggleGroup group = Make("Sides", null, typeof(RectTransform)).AddComponent<ToggleGroup>();
        holo.setSides = new Toggle[2];
        holo.setSides[0] = MakeToggle("TopView", group.transform, group, on => Changed(on, holo.ChangeSidesSettings));
        holo.setSides[1] = MakeToggle("HologramView", group.transform, group, on => Changed(on, holo.ChangeSidesSettings));
        holo.m_defaultCharactor = defaultCharacter;
        holo.m_arrCharactors = characters;
        MakeToggle("Flip", null, null, holo.ChangeStateHologram);
        MakeButton("Turn", holo.ChangeStateHologram);
        MakeButton("World", holo.PlayEffectSound, holo.GoWorld);
        GameObject music = Make("Music", null, typeof(AudioSource));
        music.AddComponent<AcceleratorInHologram>().spells = Make("Spells", null);
    }

    static void Changed(bool on, Action action)
    {
        if (on)
        {
            action();
        }
    }
}
