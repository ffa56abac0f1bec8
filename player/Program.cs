using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using BigGustave;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

/// <summary>
/// The start: dotnet run --project player -- DATA_DIR. Loads scene 0, then reads one command a line
/// from standard input until its end.
/// </summary>
public static class Player
{
    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : "data");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Command(line);
        }
    }

    public static void Start(string dataDir)
    {
        Engine.Reset(dataDir);
        Scenes.Register();
        Engine.LoadScene(0);
    }

    static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    // Runs one typed command; each runs at least one frame.
    public static void Command(string line)
    {
        string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        GameObject target = words.Length > 1 ? GameObject.Find(words[1]) : null;
        switch (words[0])
        {
            case "wait":
                Engine.Run(Number(words[1]));
                return;
            case "tap":
                if (Need(target, words[1]))
                {
                    Button button = target.GetComponent<Button>();
                    Toggle toggle = target.GetComponent<Toggle>();
                    if (button)
                    {
                        button.onClick.Invoke();
                    }
                    else if (toggle)
                    {
                        toggle.isOn = !toggle.isOn;
                    }
                }
                break;
            case "set":
                if (Need(target, words[1]))
                {
                    Set(target, words.Skip(2).ToArray());
                }
                break;
            case "touch":
                float[] n = words.Skip(1).Select(Number).ToArray();
                Engine.Touches = Enumerable.Range(0, n.Length / 4).Select(i => new Touch
                {
                    fingerId = i,
                    position = new Vector2(n[i * 4], n[i * 4 + 1]),
                    deltaPosition = new Vector2(n[i * 4 + 2], n[i * 4 + 3]),
                    phase = TouchPhase.Moved
                }).ToArray();
                Engine.Frame();
                Engine.Touches = Engine.Touches.Select(t => { t.phase = TouchPhase.Ended; t.deltaPosition = Vector2.zero; return t; }).ToArray();
                Engine.Frame();
                Engine.Touches = new Touch[0];
                break;
            case "tilt":
                Engine.Acceleration = new Vector3(Number(words[1]), Number(words[2]), Number(words[3]));
                break;
            case "back":
                Engine.KeysUp.Add(KeyCode.Escape);
                break;
            case "track":
                if (Need(target, words[1]))
                {
                    target.GetComponent<TrackableBehaviour>().SetStatus(words[2] == "found" ? TrackableBehaviour.Status.TRACKED : TrackableBehaviour.Status.NOT_FOUND);
                }
                break;
            case "move":
                if (Need(target, words[1]))
                {
                    target.transform.position = new Vector3(Number(words[2]), Number(words[3]), Number(words[4]));
                }
                break;
            case "camera":
                Png png = Png.Open(System.IO.File.ReadAllBytes(words[1]));
                byte[] rgb = new byte[png.Width * png.Height * 3];
                for (int i = 0; i < png.Width * png.Height; i++)
                {
                    Pixel p = png.GetPixel(i % png.Width, i / png.Width);
                    rgb[i * 3] = p.R;
                    rgb[i * 3 + 1] = p.G;
                    rgb[i * 3 + 2] = p.B;
                }
                CameraDevice.Instance.SetFrame(png.Width, png.Height, rgb);
                break;
            case "pause":
            case "resume":
                Engine.Broadcast("OnApplicationPause", words[0] == "pause");
                break;
            case "show":
                Console.Write(Show(words.Length > 1 ? string.Join(" ", words.Skip(1)) : null));
                break;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                return;
        }
        Engine.Frame();
    }

    static bool Need(GameObject target, string name)
    {
        if (!target)
        {
            Console.WriteLine("no active object named " + name);
        }
        return target;
    }

    // set NAME VALUE: a slider's value or a toggle's isOn. set NAME FIELD VALUE: a public field of a
    // script on that object, as the inspector would.
    static void Set(GameObject target, string[] args)
    {
        if (args.Length == 1)
        {
            Slider slider = target.GetComponent<Slider>();
            if (slider)
            {
                slider.value = Number(args[0]);
            }
            else
            {
                target.GetComponent<Toggle>().isOn = bool.Parse(args[0]);
            }
            return;
        }
        foreach (MonoBehaviour script in target.GetComponents<MonoBehaviour>())
        {
            FieldInfo field = script.GetType().GetField(args[0]);
            if (field != null)
            {
                Type type = field.FieldType;
                field.SetValue(script, type.IsEnum ? Enum.Parse(type, args[1]) : Convert.ChangeType(args[1], type, CultureInfo.InvariantCulture));
                return;
            }
        }
        Console.WriteLine("no field " + args[0] + " on " + target.name);
    }

    // The screen as text: the scene, then each active object with its position and its components' state.
    public static string Show(string name)
    {
        StringBuilder text = new StringBuilder();
        text.AppendLine("scene " + Engine.ActiveScene + ", frame rate " + Application.targetFrameRate + ", focus " + CameraDevice.Instance.Focus);
        foreach (GameObject go in Engine.ActiveObjects())
        {
            int depth = 0;
            bool wanted = name == null || go.name == name;
            for (Transform t = go.transform.parent; t; t = t.parent)
            {
                depth++;
                wanted |= t.name == name;
            }
            if (!wanted)
            {
                continue;
            }
            text.Append(new string(' ', depth * 2) + go.name + " " + go.transform.position);
            string rotation = go.transform.eulerAngles.ToString();
            if (rotation != Vector3.zero.ToString())
            {
                text.Append(" rotation " + rotation);
            }
            foreach (Component component in go.GetComponents<Component>().Skip(1))
            {
                text.Append(" " + component.GetType().Name + Describe(component));
            }
            text.AppendLine();
        }
        return text.ToString();
    }

    static string Describe(Component c)
    {
        Func<bool, string> onOff = on => on ? "on" : "off";
        if (c is UnityEngine.UI.Image)
        {
            Sprite sprite = ((UnityEngine.UI.Image)c).sprite;
            return "[" + (sprite ? sprite.name : "none") + "]";
        }
        if (c is CanvasGroup)
        {
            return "[alpha " + ((CanvasGroup)c).alpha.ToString("0.##", CultureInfo.InvariantCulture) + "]";
        }
        if (c is Toggle)
        {
            return "[" + onOff(((Toggle)c).isOn) + "]";
        }
        if (c is Slider)
        {
            return "[" + ((Slider)c).value.ToString(CultureInfo.InvariantCulture) + "]";
        }
        if (c is Text)
        {
            return "[" + ((Text)c).text + "]";
        }
        if (c is Renderer)
        {
            Renderer r = (Renderer)c;
            Texture tex = r.sharedMaterial ? r.sharedMaterial.mainTexture : null;
            return "[" + onOff(r.enabled) + (tex ? " texture " + tex.width + "x" + tex.height : "")
                + (r.sharedMaterial && r.sharedMaterial.HasProperty("_TintColor") ? " tint " + r.sharedMaterial.GetColor("_TintColor") : "") + "]";
        }
        if (c is AudioSource)
        {
            AudioSource a = (AudioSource)c;
            return "[" + (a.clip ? a.clip.name : "no clip") + " volume " + a.volume.ToString(CultureInfo.InvariantCulture) + (a.isPlaying ? " playing" : "") + "]";
        }
        if (c is Animator)
        {
            return "[Blend " + ((Animator)c).GetFloat("Blend").ToString(CultureInfo.InvariantCulture) + "]";
        }
        if (c is Light)
        {
            return "[shadows " + ((Light)c).shadows + "]";
        }
        if (c is Behaviour)
        {
            return "[" + onOff(((Behaviour)c).enabled) + "]";
        }
        return "";
    }
}
