using System;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The game's three scenes, built in code as the engine's scene files would hold them, and registered
/// with the engine by name. Art is blank; texts come in English, Chinese and Japanese.
/// </summary>
public static partial class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene("Start", BuildStart);
        Engine.RegisterScene("Loading", BuildLoading);
        Engine.RegisterScene("MainLevel", BuildMainLevel);
    }

    static void BuildStart()
    {
        var canvas = Ui("Canvas", null);
        Label("Title", canvas, "The Haunted House", "鬼屋", "幽霊屋敷");
        var manager = Make("StartManager").AddComponent<StartManager>();
        var ads = Make("Ads").AddComponent<Ads_VungleManager>();
        manager.adsManager = ads;
        manager.soundToggle = Switch("Sound", canvas, true);
        manager.contioneObject = Btn("Continue", canvas, manager.ContioneGame).gameObject;
        Btn("NewGame", canvas, manager.NewGame);
        Btn("MoreGames", canvas, manager.MoreGame);

        manager.enterPanel = Ui("WipeQuestion", canvas, false);
        Label("Question", manager.enterPanel, "Start over and lose your save?", "重新开始将删除存档？", "セーブを消して最初から？");
        Btn("Yes", manager.enterPanel, manager.ClearData);
        Btn("No", manager.enterPanel, manager.NoClearData);

        manager.moiveObject = Ui("Intro", canvas, false);
        manager.dialogLocal = Words("IntroWords", manager.moiveObject, IntroPages);
        manager.printMachine = Printer(manager.moiveObject, manager.moiveObject);
        Btn("StartGame", manager.moiveObject, manager.StartGame);
    }

    static readonly string[] IntroPages =
    {
        "My sister went into the old house./She never came back./Tonight I go in after her.",
        "妹妹走进了那座老房子。/她再也没有回来。/今晚我要进去找她。",
        "妹はあの古い家に入った。/二度と戻らなかった。/今夜、私は彼女を追う。",
    };

    /// <summary>
    /// The print machine starts off; its Next button turns it off and on again, so each press drops
    /// the page shown and types the next, and the first press types the first page.
    /// </summary>
    static PrintMachine Printer(GameObject parent, GameObject nextParent)
    {
        var panel = Ui("DialogPanel", parent, false);
        var machine = Ui("PrintMachine", parent, false).AddComponent<PrintMachine>();
        machine.dialogPanel = panel;
        machine.printText = Ui("DialogText", panel).AddComponent<Text>();
        machine.letterPause = 0.05f;
        Btn("Next", nextParent, () =>
        {
            machine.gameObject.SetActive(false);
            machine.gameObject.SetActive(true);
        });
        return machine;
    }

    static void BuildLoading()
    {
        var loading = Make("Loading").AddComponent<Loading>();
        loading.progress_Lab = Ui("Progress", Ui("Canvas", null)).AddComponent<Text>();
    }

    // Helpers that stand for the editor's work of placing objects and filling their fields.

    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, bool active = true)
    {
        var go = new GameObject(name);
        return Place(go, parent, new Vector3(x, y, z), active);
    }

    static GameObject Ui(string name, GameObject parent, bool active = true) =>
        Place(new GameObject(name, typeof(RectTransform)), parent, Vector3.zero, active);

    static GameObject Place(GameObject go, GameObject parent, Vector3 position, bool active)
    {
        if (parent != null) go.transform.SetParent(parent.transform);
        go.transform.localPosition = position;
        go.SetActive(active);
        return go;
    }

    static Localization Words(string name, GameObject parent, params string[] texts)
    {
        var local = (parent == null || parent.transform is RectTransform ? Ui(name, parent) : Make(name, parent)).AddComponent<Localization>();
        local.textList = texts;
        return local;
    }

    static Text Label(string name, GameObject parent, params string[] texts)
    {
        var text = Ui(name, parent).AddComponent<Text>();
        text.gameObject.AddComponent<Localization>().textList = texts;
        return text;
    }

    static Button Btn(string name, GameObject parent, UnityAction click, bool active = true)
    {
        var button = Ui(name, parent, active).AddComponent<Button>();
        button.onClick.AddListener(click);
        return button;
    }

    static Toggle Switch(string name, GameObject parent, bool on)
    {
        var toggle = Ui(name, parent).AddComponent<Toggle>();
        toggle.isOn = on;
        return toggle;
    }

    static Image Picture(string name, GameObject parent, bool active = true)
    {
        var image = Ui(name, parent, active).AddComponent<Image>();
        image.sprite = new Sprite { name = name };
        return image;
    }

    static AudioClip Clip(string name) => new AudioClip { name = name };

    static T Solid<T>(GameObject go, float sx = 1, float sy = 1, float sz = 1, bool trigger = false) where T : Component
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(sx, sy, sz);
        box.isTrigger = trigger;
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    /// <summary>The hint shown over an object that can be used; its picture is the finger or the lock.</summary>
    static GameObject Finger(GameObject owner)
    {
        var finger = Make("Finger", owner, 0, 0.6f, 0);
        finger.AddComponent<MeshRenderer>();
        return finger;
    }

    /// <summary>A trigger child that reports the player walking near its parent.</summary>
    static T Near<T>(GameObject owner, float size = 3) where T : Component
    {
        var go = Make(owner.name + "Trigger", owner);
        return Solid<T>(go, size, 3, size, true);
    }
}
