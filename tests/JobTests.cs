/*
 * Each test builds a few objects, drives the game's scripts with Engine.Frame and checks objects,
 * Time, Cursor and the captured console text. The constructor runs before every test: it redirects
 * the console, restores timeScale and loads a scene whose builder makes nothing. Output returns
 * the captured text and then empties it, so a check sees only what came after the previous call.
 * Play runs frames back to back for real seconds, and those seconds add to game time only as
 * timeScale allows.
 */
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// One test a job, through the scripts as the stand-in's frame drives them. They share the engine's static
// state, so they stay in one class, which xunit runs a test at a time, and each starts from an empty scene.
public class JobTests
{
    private readonly StringWriter output = new StringWriter();

    public JobTests()
    {
        Console.SetOut(output);
        // A test that ends paused would otherwise leave the next one with game time frozen.
        Time.timeScale = 1f;
        Engine.AddScene("Test", () => { });
        SceneManager.LoadScene("Test");
        // LoadScene only marks the scene pending. This frame clears the roots and the pending
        // destroys that a previous test left, then runs the empty builder.
        Engine.Frame();
    }

    // What the console got since the last call: sounds, logs and errors.
    private string Output()
    {
        var text = output.ToString().Trim();
        output.GetStringBuilder().Clear();
        return text;
    }

    /// <summary>
    /// With timeScale 0, every frame's deltaTime is 0, so only wall time passes. At 1, game time
    /// grows by about the seconds given.
    /// </summary>
    private static void Play(double seconds)
    {
        for (var clock = Stopwatch.StartNew(); clock.Elapsed.TotalSeconds < seconds;)
            Engine.Frame();
    }

    [Fact]
    public void DoorOpensAndClosesOnClickAndClosesByItself()
    {
        var door = new GameObject("Door").AddComponent<Door>();
        var collider = door.gameObject.AddComponent<BoxCollider>();
        door.gameObject.AddComponent<AudioSource>().clip = new AudioClip { name = "DoorSound" };
        door.DoorPiecePrefab = new GameObject("DoorPiece");
        door.OpenAnimationTime = 0.3f;
        door.MaxOpenTime = 0.6f;
        // This first frame runs Door's Start. Afterwards the test expects eight pieces under the
        // door, with the third turned 90 degrees about y.
        Engine.Frame();
        Assert.Equal(8, door.transform.childCount);
        Assert.Equal(90f, door.transform.GetChild(2).localRotation.eulerAngles.y);

        door.Click();
        Assert.Equal("Door plays DoorSound", Output());
        Play(0.1);
        // At 0.1 s into the 0.3 s opening, a second click is expected to do nothing, not even play
        // the sound.
        door.Click();
        Assert.Empty(Output());
        var front = door.transform.GetChild(0).localPosition;
        var side = door.transform.GetChild(2).localPosition;
        // Partway through the opening, the front piece has moved toward negative z, the side piece
        // toward negative x, and the collider is still on.
        Assert.True(front.z < 0 && Math.Abs(front.x) < 1e-4 && side.x < 0 && Math.Abs(side.z) < 1e-4 && collider.enabled);
        // A pause holds the pieces where they are, and the door neither open nor closed.
        Time.timeScale = 0f;
        Play(0.3);
        Assert.True(collider.enabled && door.transform.GetChild(0).localPosition.z == front.z);
        Time.timeScale = 1f;
        // The 0.1 s before the pause plus 0.3 s now pass the 0.3 s opening, so the pieces rest at
        // z -10 and the collider is off.
        Play(0.3);
        Assert.True(!collider.enabled && door.transform.GetChild(0).localPosition.z == -10f);

        door.Click();
        // Closing takes the same 0.3 s, so 0.4 s brings the pieces back to z 0 and turns the
        // collider on again.
        Play(0.4);
        Assert.True(collider.enabled && door.transform.GetChild(0).localPosition.z == 0f);

        door.Click();
        Play(0.4);
        Output();
        Time.timeScale = 0f;
        Play(0.4);
        Assert.Empty(Output());
        Time.timeScale = 1f;
        // The door has been open for 0.4 s of game time and the paused 0.4 s add nothing. Another
        // 0.7 s passes the 0.6 s MaxOpenTime, so the door closes by itself with its sound.
        Play(0.7);
        Assert.True(collider.enabled && Output() == "Door plays DoorSound");
    }

    [Fact]
    public void DestroyerRemovesItsObjectAfterLifeTime()
    {
        new GameObject("Now").AddComponent<Destroyer>();
        new GameObject("Later").AddComponent<Destroyer>().lifeTime = 0.2f;
        // With no lifeTime set, Now is expected gone after one frame. Later, at 0.2 s, is still
        // there.
        Engine.Frame();
        Assert.True(GameObject.Find("Now") == null && GameObject.Find("Later") != null);
        Play(0.3);
        Assert.Null(GameObject.Find("Later"));
    }

    [Fact]
    public void BackpackWeighsItsTools()
    {
        var backpack = new GameObject("Backpack").AddComponent<ToolBackpack>();
        var gameObject = backpack.gameObject;
        Assert.Equal(0, backpack.Weight);
        // GetComponent returns the Fuse already in the list, so one Fuse counts twice toward the
        // expected 500.
        backpack.tools.AddRange(new Tool[] { gameObject.AddComponent<FireExtinguisher>(), gameObject.AddComponent<Fuse>(),
            gameObject.AddComponent<Riveter>(), gameObject.AddComponent<SteelSheet>(), gameObject.GetComponent<Fuse>() });
        // The total is checked only after a frame with the key 1 held; before any frame it reads
        // 0.
        Engine.Frame("1");
        Assert.Equal(500, backpack.Weight);
    }

    [Fact]
    public void EscapePausesAndContinueResumes()
    {
        var menu = new GameObject("Player").AddComponent<MainSceneMenu>();
        var canvas = new GameObject("Canvas");
        canvas.transform.SetParent(menu.transform);
        canvas.SetActive(false);
        Time.timeScale = 0f;
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        // The first frame, with nothing pressed, is expected to unpause even though timeScale was
        // set to 0. Each Escape after it flips between paused, with the canvas shown and the
        // cursor free, and running.
        foreach (var (input, paused) in new[] { ("", false), ("Escape", true), ("Escape", false), ("Escape", true) })
        {
            Engine.Frame(input);
            Assert.Equal((paused, paused ? 0f : 1f, paused ? CursorLockMode.None : CursorLockMode.Locked, paused),
                (canvas.activeSelf, Time.timeScale, Cursor.lockState, Cursor.visible));
        }
        menu.Continue();
        Assert.True(!canvas.activeSelf && Time.timeScale == 1f && Cursor.lockState == CursorLockMode.Locked && !Cursor.visible);
    }

    [Fact]
    public void MenuNavigationSelectsTheDefaultOnInputWhileNothingIsSelected()
    {
        var events = new GameObject("EventSystem").AddComponent<EventSystem>();
        var other = new GameObject("Other");
        new GameObject("Navigation").AddComponent<MenuNavigation>().defaultSelection = new GameObject("Play").AddComponent<Selectable>();
        events.SetSelectedGameObject(other);
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        // Cancel is expected to clear the selection and to free and show the cursor.
        Engine.Frame("Cancel");
        Assert.True(events.currentSelectedGameObject == null && Cursor.lockState == CursorLockMode.None && Cursor.visible);

        // With nothing selected, each of these inputs selects the default. With something
        // selected, Submit leaves the selection alone.
        foreach (var input in new[] { "Submit", "Horizontal", "Vertical" })
        {
            events.SetSelectedGameObject(null);
            Engine.Frame(input);
            Assert.Equal("Play", events.currentSelectedGameObject.name);
        }
        events.SetSelectedGameObject(other);
        Engine.Frame("Submit");
        Assert.Same(other, events.currentSelectedGameObject);
    }

    [Fact]
    public void SelectedButtonLoadsItsSceneOnSubmitAndQuitQuits()
    {
        Engine.AddScene("Target", () => new GameObject("Arrived"));
        var events = new GameObject("EventSystem").AddComponent<EventSystem>();
        var play = new GameObject("Play").AddComponent<LoadSceneButton>();
        play.sceneName = "Target";
        var nowhere = new GameObject("Nowhere").AddComponent<LoadSceneButton>();
        nowhere.sceneName = "Missing";
        events.SetSelectedGameObject(nowhere.gameObject);
        // An unknown scene only prints an error and marks nothing pending, so the frame keeps the
        // Test scene.
        Engine.Frame("Submit");
        Assert.StartsWith("Error", Output());
        Assert.Equal("Test", SceneManager.GetActiveScene().name);

        var quits = 0;
        Action quit = () => quits++;
        // The handler is removed right after the call, so it counts only this one Quit.
        Application.quitting += quit;
        play.Quit();
        Application.quitting -= quit;
        Assert.Equal((1, "MURIO EL JUEGO"), (quits, Output()));

        events.SetSelectedGameObject(play.gameObject);
        Engine.Frame("Submit");
        // The load clears every root before the builder runs, so the single root left is Arrived.
        Assert.Equal("Arrived", Assert.Single(SceneManager.GetActiveScene().GetRootGameObjects()).name);
    }

    [Fact]
    public void ToggleShowsThePanelAndCancelHidesIt()
    {
        var events = new GameObject("EventSystem").AddComponent<EventSystem>();
        var toggle = new GameObject("Options").AddComponent<ToggleGameObjectButton>();
        toggle.objectToToggle = new GameObject("Panel");
        toggle.objectToToggle.SetActive(false);
        toggle.resetSelectionAfterClick = true;
        events.SetSelectedGameObject(toggle.gameObject);
        Engine.Frame("Cancel");
        Assert.Same(toggle.gameObject, events.currentSelectedGameObject);

        toggle.SetGameObjectActive(true);
        // With resetSelectionAfterClick set, showing the panel also clears the selection.
        Assert.True(toggle.objectToToggle.activeSelf && events.currentSelectedGameObject == null);
        Engine.Frame("Cancel");
        Assert.False(toggle.objectToToggle.activeSelf);
    }

    [Fact]
    public void EachWarningPlaysItsOwnClipOnTheOneSource()
    {
        var player = new GameObject("Warnings").AddComponent<WarningPlayer>();
        player.gameObject.AddComponent<AudioSource>();
        foreach (var field in typeof(WarningPlayer).GetFields())
            field.SetValue(player, new AudioClip { name = field.Name });
        Engine.Frame();
        foreach (var field in typeof(WarningPlayer).GetFields())
        {
            // Each field X has a matching method PlayX, which is expected to play the clip named X
            // on the Warnings source.
            typeof(WarningPlayer).GetMethod("Play" + field.Name).Invoke(player, null);
            Assert.Equal("Warnings plays " + field.Name, Output());
        }
    }
}
