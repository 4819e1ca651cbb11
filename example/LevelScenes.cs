using UnityEngine;

/// <summary>Registers the level scenes: build index 2 (tutorial) and every level the level table and the challenge setup name, all built by Arena.</summary>
public static class LevelScenes
{
    public static void Register()
    {
        Prefabs.Build();
        Host.RegisterScene(Content.tutorial.scene, () => Arena.Build(Content.tutorial));
        foreach (Content.LevelDef level in Content.levels)
        {
            Content.LevelDef l = level;
            Host.RegisterScene(l.scene, () => Arena.Build(l));
        }
    }
}
