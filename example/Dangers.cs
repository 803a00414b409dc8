/*
 * Adds the level's save points, hide box, six scares, burning ritual, lamps and iron door to the
 * scene that BuildMainLevel is building. Small factories do the repeated wiring. Each one makes an
 * object at a fixed world spot and gives it a collider through Solid. Where the player can use the
 * object, it also gets a Finger hint and a Near trigger. Every scare component is disabled and
 * handed to a separate trigger object that holds it. The ritual slots look up their items by name,
 * so this must run after the pickups exist.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>The level's save points, hide box, scares, burning ritual, lights and props.</summary>
public static partial class Scenes
{
    /// <summary>
    /// ghostRender is the ghost model's renderer from BuildMainLevel, and it becomes the ritual's
    /// ghost renderer.
    /// </summary>
    static void BuildDangers(GameManager gm, GameObject hud, GameObject main, GameObject texts, GameObject player, EnemyAI ai, MeshRenderer ghostRender, ToolsManager tools)
    {
        // Save points.
        var paper = tools.m_SavePointPaper = Make("SavePaper").AddComponent<SavePointPaper>();
        // The same SavePointPaper is both the toolbox's save paper and the ads manager's save
        // point.
        gm.adsManager.savePoint = paper;
        paper.display = Ui("PaperDisplay", main);
        paper.m_PaperNumberText = Ui("PaperCount", paper.display).AddComponent<Text>();
        paper.animator = paper.display.AddComponent<Animator>();
        paper.saveClip = Clip("save");
        // SavePoint(0, -3, -3, 0, 0) puts a point at (-3, 1, -3) that spawns at (0, 0, 0), the
        // Hall spot; point 1 sits at (20, 1, -3) and spawns at (20, 0, -1).
        paper.savePointList = new[] { SavePoint(0, -3, -3, 0, 0), SavePoint(1, 20, -3, 20, -1) };

        // The hide box.
        var box = Solid<HideBox>(Make("HideBox", null, -10, 1, 10), 1.5f, 2, 1.5f);
        // Local (0, -1, 0) under the box at (-10, 1, 10) puts the hiding spot on the floor at
        // (-10, 0, 10); the exit is a root object two units further along x.
        box.hideTrs = Make("HideSpot", box.gameObject, 0, -1, 0).transform;
        box.exitTrs = Make("HideExit", null, -8, 0, 10).transform;
        box.fingerObject = Finger(box.gameObject);
        // A 4 by 3 by 4 trigger child is centred on the 1.5 by 2 by 1.5 solid box, so it is larger
        // than the default 3.
        Near<HideBox_Trigger>(box.gameObject, 4).hideBox = box;

        // Scares: three walked into, two looked at and clicked, one sound.
        var tv = Make("TV", null, 22, 1, 12).AddComponent<Horror_TV>();
        tv.render = Make("TVScreen", tv.gameObject).AddComponent<MeshRenderer>();
        tv.tvOrigionMat = new Material { name = "tvOff" };
        tv.flashMat = new Material { name = "tvFlash" };
        tv.tvLight = Make("TVLight", tv.gameObject, 0, 0, 0, false);
        tv.tvLight.AddComponent<Light>();
        tv.tips = Words("TVTips", texts, "The TV turned itself on...", "电视自己打开了……", "テレビが勝手についた……");
        tv.endTips = Words("TVEnd", texts, "It's gone quiet again.", "又安静下来了。", "また静かになった。");
        tv.locationTrs = Make("TVGhostPoint", null, 25, 0, 12).transform;
        tv.audioSource = tv.gameObject.AddComponent<AudioSource>();
        tv.audioSource.clip = Clip("tvNoise");
        WalkInScare("TVTrigger", 20, 10, tv);
        // Only the TV, painting and bath scares are stored on the GameManager; the coffin, rocker
        // and whisper are referenced here only by their triggers.
        gm.horrorTV = tv;

        var painting = Make("Painting", null, 20, 2, 4).AddComponent<Horror_Painting>();
        painting.painting = painting.gameObject;
        painting.paintingTrs = painting.transform;
        painting.ghostHand = Make("GhostHand", painting.gameObject).transform;
        painting.locationTrs = Make("PaintingGhostPoint", null, 25, 0, 5).transform;
        painting.tips = Words("PaintingTips", texts, "The woman in the painting moved.", "画里的女人动了。", "絵の中の女が動いた。");
        painting.endTips = Words("PaintingEnd", texts, "The painting is still again.", "画又静止了。", "絵はまた静かになった。");
        LookScare("PaintingFrame", 20, 1.5f, 3, painting);
        gm.horrorPainting = painting;

        var coffin = Make("Coffin", null, 17, 0.5f, 0).AddComponent<Horror_ShowObject>();
        coffin.horrorObject = Make("Corpse", coffin.gameObject, 0, 0.5f, 0, false);
        coffin.locationTrs = Make("CoffinGhostPoint", null, 15, 0, 5).transform;
        coffin.tips = Words("CoffinTips", texts, "Someone is lying in it.", "里面躺着一个人。", "中に誰かが横たわっている。");
        LookScare("CoffinLid", 17, 0.5f, 1, coffin);

        var yuShi = Make("YuShi", null, 20, 1, 22).AddComponent<Horror_YuShi>();
        yuShi.ghost = Make("YuShiCorpse", yuShi.gameObject);
        yuShi.animator = yuShi.gameObject.AddComponent<Animator>();
        yuShi.locationTrs = Make("YuShiGhostPoint", null, 25, 0, 22).transform;
        yuShi.tips = Words("YuShiTips", texts, "A body in the bath.", "浴缸里有具尸体。", "浴槽に死体が。");
        yuShi.endTips = Words("YuShiEnd", texts, "The bath is empty now.", "浴缸空了。", "浴槽は空になった。");
        yuShi.yuLianClip = Clip("splash");
        WalkInScare("YuShiTrigger", 20, 20, yuShi);
        gm.horrorYuShi = yuShi;

        var rocker = Make("Rocker", null, 28, 1, 20).AddComponent<Horror_PlayAnimator>();
        rocker.animator = rocker.gameObject.AddComponent<Animator>();
        rocker.audioClip = Clip("creak");
        rocker.locationTrs = Make("RockerGhostPoint", null, 28, 0, 24).transform;
        rocker.tips = Words("RockerTips", texts, "The chair is rocking by itself.", "椅子自己摇了起来。", "椅子がひとりでに揺れている。");
        WalkInScare("RockerTrigger", 28, 18, rocker);

        var whisper = Make("Whisper", null, 32, 1, 20).AddComponent<Horror_Sound>();
        whisper.audioClip = Clip("whisper");
        whisper.locationTrs = whisper.transform;
        WalkInScare("WhisperTrigger", 32, 18, whisper);

        // The burning ritual: five candles, the lighter, the wood and the paper money.
        var ritual = Make("Ritual", null, 0, 0, 32).AddComponent<BurnGhost>();
        ritual.candleFireList = new GameObject[5];
        for (int i = 0; i < 5; i++)
            ritual.candleFireList[i] = RitualSlot("CandleSlot" + i, i - 2, 33, "Candles", ritual).m_Object;
        // The lighter and paper slots are not stored; they reach the ritual through their own
        // m_BurnGhost link.
        RitualSlot("LighterSlot", -3, 30, "Lighter", ritual);
        ritual.woodObject = RitualSlot("WoodSlot", 3, 30, "Wood", ritual).m_Object;
        RitualSlot("PaperSlot", 0, 27, "PaperMoney", ritual);
        ritual.ghostRender = ghostRender;
        ritual.fireEffect = Make("RitualFire", ritual.gameObject).AddComponent<ParticleSystem>();
        ritual.deadFireEffect = Make("GhostFire", ritual.gameObject, 0, 0, 0, false).AddComponent<ParticleSystem>();
        ritual.ghostTrs = Make("RitualGhostPoint", null, 0, 0, 40).transform;
        // The ritual's ghost point is (0, 0, 40) and its death point is (0, 0, 34), one unit
        // beyond the candle row.
        ritual.ghostDeadTrs = Make("RitualGhostDeath", null, 0, 0, 34).transform;
        ritual.dissolveShader = new Shader { name = "Dissolve" };
        ritual.dissolvePattern = new Texture2D { name = "noise" };
        ritual.dissolveEmissionColor = Color.red;
        ritual.endTips = Words("EndTips", texts, "The fire takes her. The house is quiet at last.", "火焰吞没了她。房子终于安静了。", "炎が彼女を包む。家はようやく静かになった。");
        ritual.endMoive = Ui("Ending", hud, false);
        Label("EndText", ritual.endMoive, "THE END", "完", "終");
        ritual.daHuoJiClip = Clip("lighter");
        ritual.ghostDeadClip = Clip("ghostScream");
        ritual.endFireStartClip = Clip("fireStart");
        ritual.endFireAudio = ritual.gameObject.AddComponent<AudioSource>();
        ritual.endFireAudio.clip = Clip("fire");

        // Lights and props.
        Make("Candle", null, 1, 1.5f, -1).AddComponent<Light>().gameObject.AddComponent<LightCandle>();
        Lamp("LampNormal", 0, 3, 0, LightTwinkle.LightType.Normal);
        // Solid returns the LightTwinkle that Lamp already added and gives it a 6 by 3 by 6
        // trigger box above the Storeroom spot at (0, 0, 10).
        Solid<LightTwinkle>(Lamp("LampPlayer", 0, 1.5f, 10, LightTwinkle.LightType.PlayerTrigger).gameObject, 6, 3, 6, true);
        // The ghost lamp gets a smaller 4 by 3 by 4 trigger and sits above waypoint W1 of the
        // ghost's route.
        Solid<LightTwinkle>(Lamp("LampGhost", 70, 1.5f, 60, LightTwinkle.LightType.GhostTrigger).gameObject, 4, 3, 4, true);
        Make("Portrait", null, -4, 2, 0).AddComponent<LookAtPlayer>();
        var ironDoor = Make("IronDoor", null, 5, 1, 20).AddComponent<UnLockDoorRotate>();
        Make("IronDoorTips", ironDoor.gameObject, 0, 1.2f, 0);
        var note = Make("IronDoorNote", null, 5, 1, 18).AddComponent<UnLockTips>();
        note.tips = Words("IronDoorWords", texts, "The iron door has no lock. Push it.", "铁门没有锁，推开它。", "鉄の扉に鍵はない。押そう。");
        note.audioClip = Clip("paper");
        // The door and the note are also worked by main-panel buttons that call their methods
        // directly, which lets the host's click command reach them.
        Btn("OpenIronDoor", main, ironDoor.OpenTheDoor);
        Btn("ReadNote", main, note.ShowTips);
    }

    /// <summary>
    /// Builds a 0.5-unit solid cube at height 1 with a Finger hint and a default Near trigger. Its
    /// spawn transform is a separate root on the floor, so moving the point leaves the spawn where
    /// it is.
    /// </summary>
    static SavePoint SavePoint(int index, float x, float z, float spawnX, float spawnZ)
    {
        var point = Solid<SavePoint>(Make("SavePoint" + index, null, x, 1, z), 0.5f, 0.5f, 0.5f);
        point.saveIndex = index;
        point.animator = point.gameObject.AddComponent<Animator>();
        point.playerTrs = Make("Spawn" + index, null, spawnX, 0, spawnZ).transform;
        point.fingerObject = Finger(point.gameObject);
        Near<SavePoint_Trigger>(point.gameObject);
        return point;
    }

    /// <summary>
    /// Disables the scare and hangs it on a new 3 by 3 by 3 trigger box at (x, 1, z), which is a
    /// separate object from the scare itself.
    /// </summary>
    static void WalkInScare(string name, float x, float z, MonoBehaviour scare)
    {
        scare.enabled = false;
        Solid<Horror_Trigger>(Make(name, null, x, 1, z), 3, 3, 3, true).horrorScripts = scare;
    }

    /// <summary>
    /// Works like WalkInScare, but the box is solid, 1.5 by 1 by 0.3, set at height y, and carries
    /// a Finger hint.
    /// </summary>
    static void LookScare(string name, float x, float y, float z, MonoBehaviour scare)
    {
        scare.enabled = false;
        var trigger = Solid<Horror_RayTrigger>(Make(name, null, x, y, z), 1.5f, 1, 0.3f);
        trigger.horrorScripts = scare;
        trigger.fingerObject = Finger(trigger.gameObject);
    }

    /// <summary>
    /// The item comes from Host.Find, which prefers an active object with that name; if no object
    /// has the name, the GetComponent call throws. The slot's hidden m_Object sits 0.3 above it,
    /// and its trigger is 2 units, smaller than the default.
    /// </summary>
    static Burn_SetObject RitualSlot(string name, float x, float z, string pickup, BurnGhost ritual)
    {
        var slot = Solid<Burn_SetObject>(Make(name, null, x, 1, z), 0.5f, 0.5f, 0.5f);
        slot.m_UseItem = Host.Find(pickup).GetComponent<ItemSpecifics>();
        slot.m_Object = Make(name + "Object", slot.gameObject, 0, 0.3f, 0, false);
        slot.fingerObject = Finger(slot.gameObject);
        slot.m_BurnGhost = ritual;
        Near<Burn_SetObject_Trigger>(slot.gameObject, 2);
        return slot;
    }

    /// <summary>
    /// Every lamp gets a Light, a LightTwinkle of the given type and its own clip named buzz; no
    /// collider is added here.
    /// </summary>
    static LightTwinkle Lamp(string name, float x, float y, float z, LightTwinkle.LightType type)
    {
        var go = Make(name, null, x, y, z);
        go.AddComponent<Light>();
        var lamp = go.AddComponent<LightTwinkle>();
        lamp.lightType = type;
        lamp.twinkleClip = Clip("buzz");
        return lamp;
    }
}
