/*
 * Loads a saved painted texture onto the character it is attached to. On enable it takes the first
 * child's SkinnedMeshRenderer material and, if the matching dorothy_NN.png exists in
 * persistentDataPath, reads it into a texture and assigns it. With no file, the material keeps its
 * texture. In the world scene NN comes from the object's own name, which World_Manager sets;
 * elsewhere it comes from World_Manager.m_charactorNumber.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using System.IO;

public class World_TextureManager : MonoBehaviour
{
    Material mat;

    Texture2D tex;
    byte[] imageData;
    FileStream fs;
    string sceneName;
    
	void OnEnable ()
    {
        // The world and hologram scenes set sceneName, and every scene takes the material.
        switch (SceneManager.GetActiveScene().name)
        {
            case "02_Dorothy_World":
                {
                    sceneName = "world";
                    mat = transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material;
                }
                break;

            case "04_Dorothy_Holo":
                {
                    sceneName = "holo";
                    mat = transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material;
                }
                break;

            default:
                mat = transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material;
                break;
        }

        // LoadImage resizes the texture to the PNG's size, so this starting size matters only when
        // no file is loaded. A later enable reloads the same texture.
        if (tex == null)
            tex = new Texture2D((int)PublicData.GetTextures().x, (int)PublicData.GetTextures().y);
        tex.wrapMode = TextureWrapMode.Clamp;

        if (sceneName == "world")
        {
            // The name must be numeric: "3" looks for dorothy_03.png, and a non-numeric name
            // throws.
            if (File.Exists(Application.persistentDataPath + "/dorothy_" + string.Format("{0:00}", int.Parse(name)) + ".png"))
            {
                fs = new FileStream(Application.persistentDataPath + "/dorothy_" + string.Format("{0:00}", int.Parse(name)) + ".png", FileMode.Open, FileAccess.Read);
                imageData = new byte[fs.Length];
                fs.Read(imageData, 0, (int)fs.Length);

                tex.LoadImage(imageData);
                mat.mainTexture = tex;
            }
        }
        else
        {
            if (File.Exists(Application.persistentDataPath + "/dorothy_" + string.Format("{0:00}", World_Manager.m_charactorNumber) + ".png"))
            {
                fs = new FileStream(Application.persistentDataPath + "/dorothy_" + string.Format("{0:00}", World_Manager.m_charactorNumber) + ".png", FileMode.Open, FileAccess.Read);
                imageData = new byte[fs.Length];
                fs.Read(imageData, 0, (int)fs.Length);

                tex.LoadImage(imageData);
                mat.mainTexture = tex;
            }
        }
        
        // fs is null when no file has been opened yet. On a later enable with no file, it still
        // holds the stream closed earlier.
        if(fs != null)
            fs.Close();
    }
}
