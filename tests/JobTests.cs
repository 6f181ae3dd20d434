using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// One test a job, through the scripts as the stand-in's frame drives them. They share the engine's static
// state, so they stay in one class, which xunit runs a test at a time, and each loads a fresh scene.
public class JobTests
{
    private static void Load(Action build)
    {
        Time.timeScale = 1f;
        Engine.AddScene("Test", build);
        SceneManager.LoadScene("Test");
        Engine.Frame();
    }

    private static void Play(double seconds)
    {
        for (var clock = Stopwatch.StartNew(); clock.Elapsed.TotalSeconds < seconds;)
            Engine.Frame();
    }

    private static string Output(Action action)
    {
        var console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        action();
        Console.SetOut(console);
        return output.ToString().Trim();
    }

    [Fact]
    public void DoorOpensAndClosesOnClickAndClosesByItself()
    {
        Load(() =>
        {
            var door = new GameObject("Door").AddComponent<Door>();
            door.gameObject.AddComponent<BoxCollider>();
            door.gameObject.AddComponent<AudioSource>().clip = new AudioClip { name = "DoorSound" };
            door.DoorPiecePrefab = new GameObject("DoorPiece");
            door.OpenAnimationTime = 0.3f;
            door.MaxOpenTime = 0.6f;
        });
        Engine.Frame();
        var door = GameObject.Find("Door").GetComponent<Door>();
        var collider = door.GetComponent<BoxCollider>();
        Assert.Equal(8, door.transform.childCount);
        Assert.Equal(90f, door.transform.GetChild(2).localRotation.eulerAngles.y);

        Assert.Equal("Door plays DoorSound", Output(door.Click));
        Play(0.1);
        Assert.Empty(Output(door.Click));
        var front = door.transform.GetChild(0).localPosition;
        var side = door.transform.GetChild(2).localPosition;
        Assert.True(front.z < 0 && Math.Abs(front.x) < 1e-4 && side.x < 0 && Math.Abs(side.z) < 1e-4);
        Assert.True(collider.enabled);
        Play(0.3);
        Assert.False(collider.enabled);

        side = door.transform.GetChild(2).localPosition;
        door.Click();
        Play(0.4);
        Assert.True(collider.enabled && door.transform.GetChild(2).localPosition.x > side.x);

        door.Click();
        Assert.Contains("Door plays DoorSound", Output(() => Play(1.1)));
        Assert.True(collider.enabled);
    }

    [Fact]
    public void DestroyerRemovesItsObjectAfterLifeTime()
    {
        Load(() =>
        {
            new GameObject("Now").AddComponent<Destroyer>();
            new GameObject("Later").AddComponent<Destroyer>().lifeTime = 0.2f;
        });
        Engine.Frame();
        Assert.Null(GameObject.Find("Now"));
        Assert.NotNull(GameObject.Find("Later"));
        Play(0.3);
        Assert.Null(GameObject.Find("Later"));
    }

    [Fact]
    public void BackpackWeighsItsTools()
    {
        Load(() => new GameObject("Backpack").AddComponent<ToolBackpack>());
        var backpack = GameObject.Find("Backpack").GetComponent<ToolBackpack>();
        Assert.Equal(0, backpack.Weight);
        var gameObject = backpack.gameObject;
        backpack.tools.AddRange(new Tool[] { gameObject.AddComponent<FireExtinguisher>(), gameObject.AddComponent<Fuse>(),
            gameObject.AddComponent<Riveter>(), gameObject.AddComponent<SteelSheet>(), gameObject.GetComponent<Fuse>() });
        Engine.Frame("1");
        Assert.Equal(500, backpack.Weight);
    }

    [Fact]
    public void EscapePausesAndContinueResumes()
    {
        Load(() => new GameObject("Canvas").transform.SetParent(new GameObject("Player").AddComponent<MainSceneMenu>().transform));
        var menu = GameObject.Find("Player").GetComponent<MainSceneMenu>();
        var canvas = GameObject.Find("Canvas");
        canvas.SetActive(false);
        Time.timeScale = 0f;
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        foreach (var (input, paused) in new[] { ("", false), ("Escape", true), ("Escape", false), ("Escape", true) })
        {
            Engine.Frame(input);
            Assert.Equal(paused, canvas.activeSelf);
            Assert.Equal(paused ? 0f : 1f, Time.timeScale);
            Assert.Equal(paused ? CursorLockMode.None : CursorLockMode.Locked, Cursor.lockState);
            Assert.Equal(paused, Cursor.visible);
        }
        menu.Continue();
        Assert.True(!canvas.activeSelf && Time.timeScale == 1f && Cursor.lockState == CursorLockMode.Locked && !Cursor.visible);
    }

    [Fact]
    public void MenuNavigationSelectsTheDefaultOnInputWhileNothingIsSelected()
    {
        Load(() =>
        {
            new GameObject("EventSystem").AddComponent<EventSystem>();
            new GameObject("Other").AddComponent<Selectable>();
            new GameObject("Navigation").AddComponent<MenuNavigation>().defaultSelection = new GameObject("Play").AddComponent<Selectable>();
        });
        var events = EventSystem.current;
        events.SetSelectedGameObject(GameObject.Find("Other"));
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        Engine.Frame("Cancel");
        Assert.True(events.currentSelectedGameObject == null && Cursor.lockState == CursorLockMode.None && Cursor.visible);

        foreach (var input in new[] { "Submit", "Horizontal", "Vertical" })
        {
            events.SetSelectedGameObject(null);
            Engine.Frame(input);
            Assert.Equal("Play", events.currentSelectedGameObject.name);
        }
        events.SetSelectedGameObject(GameObject.Find("Other"));
        Engine.Frame("Submit");
        Assert.Equal("Other", events.currentSelectedGameObject.name);
    }

    [Fact]
    public void SelectedButtonLoadsItsSceneOnSubmitAndQuitQuits()
    {
        Engine.AddScene("Target", () => new GameObject("Arrived"));
        Load(() =>
        {
            new GameObject("EventSystem").AddComponent<EventSystem>();
            new GameObject("Play").AddComponent<LoadSceneButton>().sceneName = "Target";
            new GameObject("Nowhere").AddComponent<LoadSceneButton>().sceneName = "Missing";
        });
        var play = GameObject.Find("Play");
        EventSystem.current.SetSelectedGameObject(GameObject.Find("Nowhere"));
        Assert.StartsWith("Error", Output(() => Engine.Frame("Submit")));
        Assert.Equal("Test", SceneManager.GetActiveScene().name);

        var quits = 0;
        Action quit = () => quits++;
        Application.quitting += quit;
        Assert.Equal("MURIO EL JUEGO", Output(play.GetComponent<LoadSceneButton>().Quit));
        Application.quitting -= quit;
        Assert.Equal(1, quits);

        EventSystem.current.SetSelectedGameObject(play);
        Engine.Frame("Submit");
        Assert.Equal("Target", SceneManager.GetActiveScene().name);
        Assert.Equal("Arrived", Assert.Single(SceneManager.GetActiveScene().GetRootGameObjects()).name);
    }

    [Fact]
    public void ToggleShowsThePanelAndCancelHidesIt()
    {
        Load(() =>
        {
            new GameObject("EventSystem").AddComponent<EventSystem>();
            var toggle = new GameObject("Options").AddComponent<ToggleGameObjectButton>();
            toggle.objectToToggle = new GameObject("Panel");
            toggle.objectToToggle.SetActive(false);
            toggle.resetSelectionAfterClick = true;
        });
        var toggle = GameObject.Find("Options").GetComponent<ToggleGameObjectButton>();
        EventSystem.current.SetSelectedGameObject(toggle.gameObject);
        Engine.Frame("Cancel");
        Assert.Same(toggle.gameObject, EventSystem.current.currentSelectedGameObject);

        toggle.SetGameObjectActive(true);
        Assert.True(toggle.objectToToggle.activeSelf && EventSystem.current.currentSelectedGameObject == null);
        Engine.Frame("Cancel");
        Assert.False(toggle.objectToToggle.activeSelf);
    }

    [Fact]
    public void EachWarningPlaysItsOwnClipOnTheOneSource()
    {
        Load(() =>
        {
            new GameObject("Warnings").AddComponent<AudioSource>();
            var warnings = GameObject.Find("Warnings").AddComponent<WarningPlayer>();
            foreach (var field in typeof(WarningPlayer).GetFields())
                field.SetValue(warnings, new AudioClip { name = field.Name });
        });
        Engine.Frame();
        var player = GameObject.Find("Warnings").GetComponent<WarningPlayer>();
        foreach (var field in typeof(WarningPlayer).GetFields())
            Assert.Equal("Warnings plays " + field.Name, Output(() => typeof(WarningPlayer).GetMethod("Play" + field.Name).Invoke(player, null)));
    }
}
