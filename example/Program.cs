// The start: does the engine's part for the scripts in src/. It loads a scene, fills each script's public
// fields with objects named after them, runs the frames and hands a click to OnMouseDown.
//   LevelN [Name=value ...]   plays level N for 30 s, each Name=value set in Globals before the first frame
//   select N                  clicks level N on the level select, then plays the level that loads
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    static readonly string[] Hidden = { "Explode1", "Explode2", "Explode3", "Explode4", "Explode5", "Explode6",
        "ExplodeFinish", "SadMusic", "BossMusic", "WinMusic", "ActiveEnemy1", "Shield1", "Boss", "Boss2",
        "ResultsPanel", "MissionFailed", "MissionPassed", "NextButton", "RetryButton" };

    public static GameManager Manager;

    public static int Main(string[] args)
    {
        if (args.Length == 2 && args[0] == "select")
        {
            Select(int.Parse(args[1]));
            if (SceneManager.GetActiveScene().buildIndex == 0)
            {
                Console.WriteLine("no level loaded");
                return 0;
            }
        }
        else if (args.Length > 0 && args[0].StartsWith("Level"))
        {
            Load(args);
        }
        else
        {
            Console.WriteLine("usage: LevelN [Name=value ...] | select N");
            return 1;
        }
        Engine.Play(30);
        Console.WriteLine("ShieldSlider " + Manager.ShieldSlider.value + ", HealthSlider " + Manager.HealthSlider.value);
        return 0;
    }

    public static void Load(params string[] args)
    {
        SceneManager.Scenes = new[] { "LevelSelect", "Level1", "Level2", "Level3" };
        SceneManager.sceneLoaded = Fill;
        SceneManager.LoadScene(Array.IndexOf(SceneManager.Scenes, args[0]));
        Engine.LoadPending();
        foreach (string[] pair in args.Skip(1).Select(a => a.Split('=')))
        {
            typeof(Globals).GetField(pair[0]).SetValue(null, int.Parse(pair[1]));
        }
    }

    public static void Select(int level)
    {
        Load("LevelSelect");
        Engine.Frame(1f / 60);
        Engine.Objects.First(o => o.name == "Level" + level).SendMessage("OnMouseDown");
        Engine.Frame(1f / 60);
    }

    static void Fill(Scene scene)
    {
        if (scene.buildIndex == 0)
        {
            new GameObject("LevelSelectManager").AddComponent<LevelSelectManager>();
            for (int level = 1; level <= 3; level++)
            {
                new GameObject("Level" + level).AddComponent<LevelClick>().level = level;
            }
            return;
        }
        GameObject manager = new GameObject("GameManager");
        manager.AddComponent<AudioSource>();
        Manager = manager.AddComponent<GameManager>();
        foreach (FieldInfo field in typeof(GameManager).GetFields().Where(f => f.DeclaringType == typeof(GameManager) && f.FieldType != typeof(int)))
        {
            GameObject part = new GameObject(field.Name);
            part.SetActive(!Hidden.Contains(field.Name));
            if (field.Name == "WinPanel" || field.Name == "LosePanel")
            {
                part.AddComponent<CanvasGroup>().alpha = 0;
            }
            field.SetValue(Manager, field.FieldType == typeof(Slider) ? part.AddComponent<Slider>() : part);
        }
    }
}
