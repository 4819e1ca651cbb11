using UnityEngine;
using UnityEngine.UI;

/// <summary>Registers every scene builder with the engine host; small helpers the builders share.</summary>
public static class Scenes
{
    public static void RegisterAll()
    {
        Host.RegisterScene(0, BootScene.Build);
        Host.RegisterScene(1, MenuScene.Build);
        LevelScenes.Register();
    }

    /// <summary>A plain object under parent (or at the root), active or not.</summary>
    public static GameObject Panel(string name, Transform parent, bool active)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        if (!active) go.SetActive(false);
        return go;
    }

    /// <summary>A UI Text on its own object named after the field that points at it.</summary>
    public static Text Label(string name, Transform parent, string text, bool active = true)
    {
        var t = Panel(name, parent, active).AddComponent<Text>();
        t.text = text;
        t.color = Color.white;
        return t;
    }

    public static Image Img(string name, Transform parent, Sprite sprite = null)
    {
        var i = Panel(name, parent, true).AddComponent<Image>();
        i.sprite = sprite;
        return i;
    }

    public static Sprite Sprite(string name) { return (Sprite)Placeholders.MakeAsset(typeof(Sprite), name); }

    /// <summary>A blank clip with a name and a length in seconds.</summary>
    public static AudioClip Clip(string name, float length)
    {
        var clip = (AudioClip)Placeholders.MakeAsset(typeof(AudioClip), name);
        clip.length = length;
        return clip;
    }
}
