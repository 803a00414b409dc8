/*
 * Builds the main level in a fixed order: the GameManager and HUD roots, the player, the ghost and
 * its route, the named spots, the screen panels, the toolbox and its tools, the pickups, the doors
 * and diary, and last BuildDangers. Later parts reuse earlier ones. Pickups hang their icons and
 * previews under toolbox objects, and BuildDangers finds the ritual pickups by name. Moving a
 * block earlier can leave a later one without what it needs.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// The level, laid out around named spots that the player can go to: Hall (doors, drawer, cabinets,
/// key, diary, flashlight), Storeroom (batteries, salt, detector, ritual items), Altar (the ritual),
/// Gallery (scares), the hide box and its exit, and GhostYard near the ghost's route.
/// </summary>
public static partial class Scenes
{
    static void BuildMainLevel()
    {
        var gm = Make("GameManager").AddComponent<GameManager>();
        var hud = Ui("Canvas", null);
        var texts = Make("Texts");
        // Icons is inactive and sits 100 below the floor; every pickup icon and the empty-slot
        // holders go under it, so Host's listing leaves them out while Icons stays inactive.
        var icons = Make("Icons", null, 0, -100, 0, false);

        // The player and its cameras.
        var player = Make("Player");
        // Host finds the player by this tag.
        player.tag = "Player";
        var control = player.AddComponent<PlayerControl>();
        var body = player.AddComponent<CharacterController>();
        body.center = new Vector3(0, 1, 0);
        body.radius = 0.4f;
        player.AddComponent<AudioSource>().playOnAwake = false;
        // The eye is 1.6 above the player's origin and is named MainCamera, the name that Host's
        // look command turns.
        var eye = Make("MainCamera", player, 0, 1.6f, 0);
        eye.tag = "MainCamera";
        gm.cameraMain = eye.AddComponent<Camera>();
        eye.AddComponent<Animator>();
        gm.cameraAnimation = Make("AnimationCamera").AddComponent<Camera>();
        gm.cameraAnimation.enabled = false;
        control.deadTrs = Make("DeadView", player, 0, 0.3f, 0).transform;
        control.ghostHorrorTrs = Make("GhostHorrorPoint", player, 0, 0, 2).transform;
        control.slatEffect = Make("SaltEffect", eye).AddComponent<ParticleSystem>();
        var death = Ui("DeathScreen", hud, false);
        control.deadAnimator = death.AddComponent<Animator>();
        Label("DeathText", death, "You are dead.", "你死了。", "あなたは死んだ。");
        control.deadClip = Clip("death");
        gm.player = player;

        // The ghost and its route.
        var ghost = Make("Ghost", null, 60, 0, 60);
        ghost.tag = "Enemy";
        var ai = ghost.AddComponent<EnemyAI>();
        ai.agent = ghost.AddComponent<NavMeshAgent>();
        ai.agent.speed = 1.5f;
        ghost.AddComponent<Rigidbody>();
        ghost.AddComponent<CharacterController>().center = new Vector3(0, 1, 0);
        ghost.AddComponent<AudioSource>().playOnAwake = false;
        ghost.AddComponent<Animator>();
        var model = Make("GhostModel", ghost, 0, 1, 0);
        model.tag = "Ghost";
        // Solid adds both a 1 by 2 by 1 trigger box and the MeshRenderer to the model; the
        // renderer is passed on to become the ritual's ghost renderer.
        var ghostRender = Solid<MeshRenderer>(model, 1, 2, 1, true);
        ghost.AddComponent<GhostTwinkle>().ghost = model;
        ai.ghostHead = Make("GhostHead", ghost, 0, 1.7f, 0).transform;
        ai.hideEffect = Make("GhostHideEffect").AddComponent<ParticleSystem>();
        ai.damageClip = Clip("ghostHurt");
        ai.waypointRoute = Make("GhostRoute").AddComponent<WaypointsRoute>();
        // The three waypoints are W0 (60, 60), W1 (70, 60) and W2 (70, 70), all on the floor;
        // BuildDangers puts the ghost-trigger lamp above W1.
        ai.waypointRoute.waypoints = new[] { Make("W0", null, 60, 0, 60), Make("W1", null, 70, 0, 60), Make("W2", null, 70, 0, 70) }
            .Select(w => w.AddComponent<GizmosFlag>().transform).ToArray();
        gm.startTrs = Make("GhostStart").transform;
        var music = Make("Music").AddComponent<MusicControl>();
        music.audioSource = music.gameObject.AddComponent<AudioSource>();
        music.audioSource.clip = Clip("patrolMusic");
        music.audioSource.playOnAwake = false;

        // These are empty named spots on the floor, so goto Storeroom puts the player at (0, 0,
        // 10).
        foreach (var (name, x, z) in new[] { ("Hall", 0, 0), ("Storeroom", 0, 10), ("Altar", 0, 30), ("Gallery", 20, 0), ("GhostYard", 62, 50) })
            Make(name, null, x, 0, z);

        // Panels, buttons and texts of the screen.
        gm.controlPanel = Ui("ControlPanel", hud, false);
        gm.controlImage = Picture("ControlImage", gm.controlPanel);
        // The control image is centred at (150, 150) with a 300 by 300 rect, so it covers 0 to 300
        // on both axes.
        gm.controlImage.transform.position = new Vector3(150, 150, 0);
        ((RectTransform)gm.controlImage.transform).rect = new Rect(-150, -150, 300, 300);
        gm.touchPad = Ui("TouchPad", gm.controlPanel).AddComponent<ETCTouchPad>();
        var main = gm.mainPanel = Ui("MainPanel", hud, false);
        gm.storePanel = Ui("StorePanel", hud, false);
        gm.pausePanel = Ui("PausePanel", hud, false);
        gm.exitBoxButton = Btn("ExitBox", hud, gm.ExitBox, false).transform;
        gm.interTipsText = Ui("InterTips", hud).AddComponent<Text>();
        gm.interLocal = Words("OfflineNotice", texts, "Saving needs a connection.", "存档需要联网。", "セーブには接続が必要です。");
        // A hint line in Host's listing ends with the name of its finger's texture, so these names
        // show there when a finger's material uses them.
        gm.lockTexture = new Texture { name = "lock" };
        gm.fingerTexture = new Texture { name = "finger" };
        gm.ghostShowClip = Clip("ghostShow");
        gm.openTheDoorClip = Clip("doorOpen");
        gm.closeTheDoorClip = Clip("doorClose");
        gm.openTheDrawerClip = Clip("drawerOpen");
        gm.closeTheDrawerClip = Clip("drawerClose");
        gm.slatClip = Clip("saltThrow");
        gm.keyOpenClip = Clip("keyTurn");
        gm.doorLockClip = Clip("doorLocked");

        // The intro.
        gm.startMoive = Make("StartMovie", null, 0, 0, 0, false);
        gm.startMoivePanel = Ui("StartMoviePanel", hud);
        gm.startMoiveDialog = Words("IntroWords", texts, IntroPages);
        // The dialog panel and the print machine go under the HUD, while the Next button goes on
        // the intro panel beside StartGame.
        gm.printMachine = Printer(hud, gm.startMoivePanel);
        gm.dialogPanel = gm.printMachine.dialogPanel;
        gm.startGameButton = Btn("StartGame", gm.startMoivePanel, gm.StartGame).gameObject;

        // The toolbox and what it shows.
        var ads = gm.adsManager = Make("Ads").AddComponent<Ads_VungleManager>();
        var tools = gm.toolsManager = Make("Toolbox").AddComponent<ToolsManager>();
        tools.toolsPanel = Ui("ToolsPanel", hud, false);
        tools.buttonParent = Ui("Slots", tools.toolsPanel).transform;
        for (int i = 0; i < 6; i++)
        {
            // A fresh copy per pass is needed because a for loop shares one i; without it, every
            // slot would call CheckButton(6) once the loop ends.
            int index = i;
            var slot = Btn("Slot" + i, tools.buttonParent.gameObject, () => tools.CheckButton(index));
            slot.gameObject.AddComponent<Image>();
            slot.gameObject.AddComponent<ItemSpecifics>();
        }
        tools.useKeyButton = Btn("UseItem", tools.toolsPanel, tools.SetItemCurrent, false).gameObject;
        Btn("CloseTools", tools.toolsPanel, tools.CloseToolsPanel);
        // The preview stage is inactive and sits 50 below the floor; each pickup's preview object
        // is an inactive child of Preview.
        tools.toolsObject = Make("ToolsPreview", null, 0, -50, 0, false);
        tools.rotateObject = Make("Preview", tools.toolsObject).AddComponent<RotateObject>();
        tools.useKeyImage = Picture("ItemInHand", main, false);
        tools.buttonOrigionImage = Picture("EmptySlot", icons);
        // The empty item's image is the empty-slot picture, and its preview sits under the
        // rotating preview.
        tools.origionItem = Make("EmptyItem", icons).AddComponent<ItemSpecifics>();
        tools.origionItem.m_Image = tools.buttonOrigionImage;
        tools.origionItem.m_Object = Make("EmptyPreview", tools.rotateObject.gameObject);
        tools.currentItem = Make("CurrentItem", icons).AddComponent<ItemSpecifics>();
        tools.diaryObject = Ui("DiaryPanel", hud, false);
        tools.diaryText = Ui("DiaryText", tools.diaryObject).AddComponent<Text>();
        Btn("CloseDiary", tools.diaryObject, tools.HideDiary);
        tools.diaryClip = Clip("diaryOpen");
        tools.pickClip = Clip("pick");
        Btn("Tools", main, tools.ShowToolsPanel);
        Btn("Store", main, gm.ShowStorePanel);
        Btn("Pause", main, gm.GamePause);
        Btn("FreeBattery", gm.storePanel, ads.GetFree_Battery);
        Btn("FreeSalt", gm.storePanel, ads.GetFree_Slat);
        Btn("CloseStore", gm.storePanel, gm.CloseStorePanel);
        Btn("Resume", gm.pausePanel, gm.GameRemuse);
        Btn("Menu", gm.pausePanel, gm.BackToMain);

        var flashlight = tools.m_FlashLight = Make("FlashlightUnit").AddComponent<Flashlight>();
        // The beam is an inactive child of the eye, so it moves with the camera.
        flashlight.flashLight = Make("FlashlightBeam", eye, 0, 0, 0, false);
        flashlight.flashLight.AddComponent<Light>();
        flashlight.lightDisplay = Ui("FlashlightDisplay", main, false);
        flashlight.progressSlider = Picture("FlashlightPower", flashlight.lightDisplay);
        flashlight.switchToggle = Switch("FlashlightSwitch", flashlight.lightDisplay, false);
        flashlight.batteyDisplay = Ui("BatteryDisplay", main, false);
        flashlight.batteryNumberText = Ui("BatteryCount", flashlight.batteyDisplay).AddComponent<Text>();
        flashlight.flashLightAnimator = Ui("FlashlightPickupAnim", hud, false).AddComponent<Animator>();
        flashlight.batteryAnimator = Ui("BatteryPickupAnim", hud, false).AddComponent<Animator>();
        flashlight.openClip = Clip("flashlightSwitch");

        var detector = tools.m_DianChiBo = Make("DetectorUnit").AddComponent<DianChiBo>();
        detector.dianChiBo = Ui("DetectorDisplay", main, false);
        detector.toggle = Switch("DetectorSwitch", detector.dianChiBo, false);
        detector.toggle.targetGraphic = Picture("DetectorKnob", detector.dianChiBo);
        detector.numberText = Ui("DetectorNumber", detector.dianChiBo).AddComponent<Text>();
        detector.shineAnimator = Ui("DetectorShine", detector.dianChiBo).AddComponent<Animator>();
        detector.animator = Ui("DetectorPickupAnim", hud, false).AddComponent<Animator>();
        detector.dianChiBoClip = Clip("detectorHum");

        var salt = tools.m_Salt = Make("SaltUnit").AddComponent<Salt>();
        salt.display = Ui("SaltDisplay", main, false);
        salt.saltNumberText = Ui("SaltCount", salt.display).AddComponent<Text>();
        salt.animator = Ui("SaltPickupAnim", hud, false).AddComponent<Animator>();
        salt.tips = Words("SaltTips", texts, "Salt hurts ghosts. Touch it again to take it.", "盐能伤害鬼魂。再碰一次就能拿走。", "塩は幽霊を傷つける。もう一度触れて取ろう。");

        // Pickups. The cabinets start before the lighter that locks one of them.
        var cabinets = new[] { Cabinet("CabinetA", -1.5f), Cabinet("CabinetB", 1.5f) };
        var lockTips = Words("LockTips", texts, "It's locked. A key must open it.", "锁住了，需要钥匙。", "鍵がかかっている。");
        var key = Pickup("Key", ItemType.Key, "01_Key", 0, 0.9f, -2.5f, tools);
        var lighter = Pickup("Lighter", ItemType.Key, "10_DaHuoJi", 0, 0, 0, tools);
        // The lighter's use item is the key's ItemSpecifics, and its open objects are both
        // cabinets; the lighter itself lies at the Hall spot, (0, 0, 0).
        lighter.m_UseItem = key.GetComponent<ItemSpecifics>();
        lighter.lockTips = lockTips;
        lighter.openObject = cabinets;
        Pickup("FlashlightPickup", ItemType.FlashLight, "02_Flashlight", 2, 1, -2.5f, tools);
        Pickup("BatteryPickup", ItemType.Battery, "04_Battery", -2, 1, 12, tools);
        Pickup("SaltPickup", ItemType.Slat, "05_Salt", 2, 1, 12, tools);
        Pickup("DetectorPickup", ItemType.Sensors, "03_Detector", 0, 1, 13, tools);
        var candles = Pickup("Candles", ItemType.Key, "08_Candle", -2, 1, 8, tools);
        // Five candles, one for each of the five candle slots the ritual builds.
        candles.GetComponent<ItemSpecifics>().m_Count = 5;
        var wood = Pickup("Wood", ItemType.Key, "09_Wood", 2, 1, 8, tools);
        var paperMoney = Pickup("PaperMoney", ItemType.Key, "11_ZhiHuan", 0, 1, 7, tools);
        // The list holds exactly the five ItemType.Key pickups, in this order; the flashlight,
        // battery, salt and detector are left out.
        tools.itemSpecificsList = new[] { key, lighter, candles, wood, paperMoney }.Select(p => p.GetComponent<ItemSpecifics>()).ToArray();

        var door = Solid<OpenObject>(Make("Door", null, -3, 1, 0), 0.2f, 2, 1.2f);
        door.unLockType = OpenObject.UnLockType.Animator;
        door.animator = door.gameObject.AddComponent<Animator>();
        door.fingerObject = Finger(door.gameObject);
        var drawer = Solid<OpenObject>(Make("Drawer", null, 3, 0.5f, 0), 1, 0.6f, 1);
        drawer.unLockType = OpenObject.UnLockType.Drawer;
        // moveDistance is not public, so SetField writes it by reflection; (-0.8, 0, 0) is a slide
        // of 0.8 toward -x.
        SetField(drawer, "moveDistance", new Vector3(-0.8f, 0, 0));
        drawer.fingerObject = Finger(drawer.gameObject);
        // The 8-unit trigger centred on (0, 1, 0) spans x from -4 to 4, so it covers both the door
        // at x -3 and the drawer at x 3.
        Near<OpenObject_Trigger>(Make("HallDoors", null, 0, 1, 0), 8).unLockObject = new[] { door, drawer };

        var diary = Make("Diary", null, -2, 1, -2.5f);
        // The diary's three entries are English, Chinese and Japanese, the order every
        // Localization list here uses.
        diary.AddComponent<Localization>().textList = new[] { "Day 3. The thing in the hall only comes when the lights fail.", "第三天。走廊里的东西只在灯灭时出现。", "三日目。廊下のものは明かりが消えた時だけ来る。" };
        Solid<Diary>(diary, 0.4f, 0.1f, 0.4f).fingerObject = Finger(diary);
        Near<Diary_Trigger>(diary).diary = diary.GetComponent<Diary>();

        // Each cabinet is a solid body at z 5 plus a front drawer at z 4.9 that slides 1.2 toward
        // -z, with an m_ItemTrs spot 0.45 above its middle; A is at x -1.5 and B at 1.5.
        OpenObject Cabinet(string name, float x)
        {
            Solid<Transform>(Make(name + "Body", null, x, 1, 5), 1, 0.4f, 1);
            var cabinet = Solid<OpenObject>(Make(name, null, x, 0.5f, 4.9f), 1, 0.6f, 1);
            cabinet.unLockType = OpenObject.UnLockType.Drawer;
            SetField(cabinet, "moveDistance", new Vector3(0, 0, -1.2f));
            cabinet.m_ItemTrs = Make(name + "Inside", cabinet.gameObject, 0, 0.45f, 0).transform;
            cabinet.fingerObject = Finger(cabinet.gameObject);
            return cabinet;
        }

        // BuildDangers is called last, once the Candles, Lighter, Wood and PaperMoney pickups
        // exist for its ritual slots to find by name.
        BuildDangers(gm, hud, main, texts, player, ai, ghostRender, tools);
    }

    /// <summary>A pickup: its model first, its hint, its trigger, and the item that it gives.</summary>
    static PickItem Pickup(string name, ItemType type, string itemName, float x, float y, float z, ToolsManager tools)
    {
        var go = Make(name, null, x, y, z);
        Make(name + "Model", go);
        // The pickup's own box is solid and 0.3 per side; the separate default-size Near trigger
        // is what surrounds it.
        var item = Solid<ItemSpecifics>(go, 0.3f, 0.3f, 0.3f);
        item.m_ItemType = type;
        item.m_ItemName = itemName;
        // The icon goes under the empty-slot picture's parent, the inactive Icons object.
        item.m_Image = Picture(name + "Icon", tools.buttonOrigionImage.transform.parent.gameObject);
        item.m_Object = Make(name + "Preview", tools.rotateObject.gameObject, 0, 0, 0, false);
        var pick = go.AddComponent<PickItem>();
        pick.fingerObject = Finger(go);
        Near<PickItem_Trigger>(go);
        return pick;
    }

    /// <summary>
    /// Finds only non-public instance fields; a public or misspelled name makes GetField return
    /// null, and SetValue then throws.
    /// </summary>
    static void SetField(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}
