/*
 * Checks the game's smaller parts one by one, outside any scene, each built by hand on a bare
 * GameObject. Harness.Build keeps an object inactive while the Set helper fills its private
 * fields, so those values are in place before Awake, as a scene file would have them. The scroll
 * list is driven by hand-made drag events, and results are read back from the components, from
 * PlayerPrefs directly, and from the console lines the audio stub writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// The caller's jobs: local data, the recycling scroll list and the small parts.
/// </summary>
public class PartsTests : Harness
{
    [Serializable]
    public class Saved
    {
        public int score;
    }

    [Fact]
    public void LocalDataKeepsEachTypeUnderItsKeyAndIgnoresEmptyKeys()
    {
        var local = new GameObject("Local").AddComponent<LocalData>();
        local.SetBool("sound", true);
        local.SetInt("coins", 12);
        local.SetFloat("volume", 0.5f);
        local.SetString("username", "Blaze");
        local.Set("save", new Saved { score = 7 });
        // Writes under the empty or null key must be dropped: neither the 5 nor "lost" may reach
        // the store.
        local.SetInt("", 5);
        local.SetString("", "lost");
        local.SetString(null, "lost");

        Assert.True(local.GetBool("sound"));
        Assert.Equal(12, local.GetInt("coins"));
        Assert.Equal(0.5f, local.GetFloat("volume"));
        Assert.Equal("Blaze", local.GetString("username"));
        Assert.Equal(7, local.Get<Saved>("save").score);
        Assert.Equal(3, local.Get("missing", new Saved { score = 3 }).score);
        // Nothing is written under the empty key, and what the store might hold there is never read.
        Assert.Equal((0, "kept"), (PlayerPrefs.GetInt("", 0), PlayerPrefs.GetString("", "kept")));
        PlayerPrefs.SetInt("", 5);
        // The store now holds 5 under the empty key, yet LocalData still answers with the given
        // default 9.
        Assert.Equal(9, local.GetInt("", 9));
        PlayerPrefs.SetString("", "lost");
        Assert.Equal("kept", local.GetString("", "kept"));
    }

    [Fact]
    public void ScrollListRecyclesASmallPoolOverManyElementsWhileDragging()
    {
        var shown = new Dictionary<GameObject, int>();
        var scroll = Build<ScrollView>("List", view =>
        {
            view.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(300f, 500f);
            var template = new GameObject("Row").AddComponent<RectTransform>();
            template.sizeDelta = new Vector2(300f, 100f);
            template.SetParent(view.transform, false);
            view.Set("m_Template", template.gameObject).Set("m_ExtraChildrenCount", 2).Set("m_Drag", 1000f);
            // Rows are reused, so each call overwrites the row's entry with the element it now
            // shows; after setting 30 elements the 500-high view with 100-high rows is expected to
            // hold a pool of 8.
            view.OnNewElement += (index, row, slot) => shown[row] = index;
        });
        scroll.ElementsCount = 30;
        Assert.Equal(8, scroll.Children.Count);

        // Every row shows the element that belongs at its height, and the shown ones follow on.
        void AssertRowsInOrder(int first)
        {
            // Sorted top first, the rows must show first to first+7, and y plus 100 times the
            // index must be the same for all of them: with element 0 at y 0, element 3 sits at
            // -300. Rounding to three places absorbs float error.
            var rows = scroll.Children.OrderByDescending(row => row.anchoredPosition.y).ToList();
            Assert.Equal(Enumerable.Range(first, 8), rows.Select(row => shown[row.gameObject]));
            Assert.Single(rows.Select(row => Math.Round(row.anchoredPosition.y + 100f * shown[row.gameObject], 3)).Distinct());
        }

        void Drag(float delta, int times)
        {
            scroll.OnBeginDrag(new PointerEventData());
            for (int i = 0; i < times; i++)
            {
                scroll.OnDrag(new PointerEventData { delta = new Vector2(0f, delta) });
            }
            scroll.OnEndDrag(new PointerEventData());
        }

        AssertRowsInOrder(0);
        Drag(50f, 20);
        var top = scroll.Children.Min(row => shown[row.gameObject]);
        // Twenty 50-pixel drags move 1000 pixels, ten rows of 100; the test pins the new top
        // element only between 6 and 22.
        Assert.InRange(top, 6, 22);
        AssertRowsInOrder(top);
        // Forty drags back cover 2000 pixels, more than went forward, so the list must stop at its
        // first element with that row at y 0.
        Drag(-50f, 40);
        AssertRowsInOrder(0);
        Assert.Equal(0f, scroll.Children.Max(row => row.anchoredPosition.y));

        // Cleared after the rows went round, the list starts again from its first element.
        Drag(50f, 20);
        scroll.Clear();
        scroll.ElementsCount = 30;
        AssertRowsInOrder(0);
        Drag(50f, 20);
        // The same drag from the fresh start ends on the same top element as the first time.
        AssertRowsInOrder(top);
    }

    [Fact]
    public void ComponentsManagerRegistersEachObjectOnce()
    {
        var manager = new ComponentsManager<LocalData>();
        var removed = new List<LocalData>();
        manager.Unregistered += removed.Add;
        var first = new GameObject("A").AddComponent<LocalData>();
        var second = new GameObject("B").AddComponent<LocalData>();

        Assert.True(manager.Register(first));
        Assert.False(manager.Register(first));
        Assert.True(manager.Register(second));
        Assert.Same(second, manager.Get(second.gameObject));
        Assert.True(manager.Unregister(first));
        Assert.False(manager.Unregister(first));
        Assert.Null(manager.Get(first.gameObject));
        manager.Clear();

        // Unregistered fires for the explicit Unregister of first and for second when Clear
        // empties the list; the repeated Unregister returned false and raised nothing, so first
        // appears once.
        Assert.Equal(new[] { first, second }, removed);
        Assert.Empty(manager.List);
    }

    [Fact]
    public void SmallPartsDoTheirOneThing()
    {
        var validator = new TMP_DigitValidator();
        string text = "";
        int caret = 0;
        Assert.Equal('7', validator.Validate(ref text, ref caret, '7'));
        // A rejected character comes back as 0 and leaves text and caret where the accepted '7'
        // put them: "7" and 1.
        Assert.Equal((char)0, validator.Validate(ref text, ref caret, 'x'));
        Assert.Equal(("7", 1), (text, caret));

        for (int i = 0; i < 50; i++)
        {
            var color = ColorUtils.RandomPleasing();
            Assert.All(new[] { color.r, color.g, color.b }, c => Assert.InRange(c, 0.25f, 0.9f));
        }

        var version = Build<TextMeshProUGUI>("Version", label => label.gameObject.AddComponent<VersionLabel>());
        Assert.Equal("v1.0.0", version.text);

        Screen.SetSize(1920, 1080);
        var menuCamera = Build<MenuCamera>("MenuCamera", camera => { });
        var camera = Build<Camera>("Camera", main => main.gameObject.tag = "MainCamera");
        camera.transform.position = new Vector3(0f, 0f, -10f);
        var label = Build<Billboard>("Label", billboard => billboard.transform.position = new Vector3(3f, 0f, 0f));
        Engine.Step();

        Assert.Equal(-250f, menuCamera.transform.position.z);
        // With the camera at (0, 0, -10) and the label at (3, 0, 0), the line from camera to label
        // is (3, 0, 10), and the label's forward must point along it after one Step.
        Assert.True((label.transform.forward - new Vector3(3f, 0f, 10f).normalized).magnitude < 0.001f);
    }

    [Fact]
    public void AudioManagerPlaysEachSoundOnItsOwnSource()
    {
        var ui = new GameObject("UI").AddComponent<AudioSource>();
        var game = new GameObject("Game").AddComponent<AudioSource>();
        var audio = Build<AudioManager>("Audio", manager => manager
            .Set("m_UISoundsSource", ui).Set("m_GameSoundsSource", game)
            .Set("m_ButtonSound", new AudioClip("button")).Set("m_ErrorSound", new AudioClip("error")));

        audio.PlayButton();
        Assert.InRange(ui.pitch, 0.7f, 1.3f);
        Assert.Equal(0.7f, ui.volume);
        audio.PlayGame(new AudioClip("fire"), 0.4f, 1.5f);
        audio.PlayGame(null, 1f, 1f);
        audio.PlayError();

        Assert.Equal((0.4f, 1.5f), (game.volume, game.pitch));
        Assert.Equal((1f, 1f), (ui.volume, ui.pitch));
        // The null clip changes nothing: the game source keeps 0.4 and 1.5, and only three sounds
        // are logged, the clip name being the second word of each "[audio]" line; the error sound
        // resets the UI source to volume 1, pitch 1.
        Assert.Equal(new[] { "button", "fire", "error" }, Output.ToString().Split('\n').Where(l => l.StartsWith("[audio]")).Select(l => l.Split(' ')[1]));
    }
}
