// The host's part: the twelve levels, as the level assets Unity would keep in Resources/LEVELS, with
// blank placeholder art. The drawn line runs along y = -1; the machine pours at the top left and the
// cups stand on tables at the bottom.
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using static Scene;

public static class Levels
{
    /// <summary>
    /// Matches uiManager.howManyLevels in Scene.Build. The loop registers assets 0 to 11.
    /// </summary>
    public const int Count = 12;

    public static void Build(GameObject drop, GameObject smoke)
    {
        for (int i = 0; i < Count; i++)
        {
            // Every fourth level has two cups: indexes 3, 7 and 11.
            int cups = i % 4 == 3 ? 2 : 1;
            var content = Content(i, cups, drop, smoke);
            // As a prefab, the content stays out of the scene and gets no messages until the game
            // instantiates it.
            Engine.MakePrefab(content);
            // Stored under the levels folder key plus the zero-based index. The names count from
            // 1.
            Resources.Put(new PrefKeys().levelsFolder + i, new level { name = "level " + (i + 1), levelName = "Level " + (i + 1), content = content, cupsCount = cups, maxLineDis = 10 });
        }
    }

    static GameObject Content(int index, int cups, GameObject drop, GameObject smoke)
    {
        var root = Make("level " + (index + 1));
        var t = root.transform;

        var solution = Make("solution", t);
        // The solution is three 0.67-wide segments centred at x -0.67, 0 and 0.67 on y = -1,
        // hidden at first.
        for (int i = 0; i < 3; i++) Sprite("segment", solution.transform, -0.67f + 0.67f * i, -1, 0.67f, 0.1f, "fixedTag").AddComponent<BoxCollider2D>();
        solution.SetActive(false);
        // The first level has no hint. The others get four points at x 0.5 to 2, relative to (-1,
        // -1).
        if (index > 0)
        {
            var hint = Make("hint", t, -1, -1);
            hint.tag = "hint";
            for (int i = 1; i <= 4; i++) Sprite("hintPoint", hint.transform, 0.5f * i, 0, 0.05f, 0.05f);
        }

        var machine = Make("coffeeMachine", t, -1.5f, 3.5f);
        var generator = machine.AddComponent<coffeeGenerator>();
        // 100 drops per cup, so 200 on two-cup levels.
        generator.count = 100 * cups;
        generator.spawnTime = 0.03f;
        generator.onePref = drop;
        generator.myOwnAnim = Animated(machine);
        generator.acAnimation = Make("machineSkeleton", machine.transform).AddComponent<SkeletonAnimation>();

        var cupList = new List<cupController>();
        for (int i = 0; i < cups; i++)
        {
            var table = Sprite("table", t, i == 0 ? 1.2f : -1.2f, -3.5f, 1.5f, 0.3f);
            table.AddComponent<BoxCollider2D>();
            var cup = Sprite("cup", table.transform, 0, 0.6f, 0.8f, 0.8f);
            cup.AddComponent<BoxCollider2D>().isTrigger = true;
            cupList.Add(cup.AddComponent<cupController>());
        }
        if (index == 0) Sprite("hand", t, 0, -1.6f, 0.5f, 0.5f).AddComponent<tutorial>();

        // Indexes 0 to 7 give pieces 0 to 7, and 8 to 11 reuse pieces 2 to 5. So index 8 has the
        // fan, its switch and a jumper, 9 a jumper, 10 a magnet and 11 spikes. Pieces 0 and 1 add
        // nothing.
        int piece = index < 8 ? index : index - 6;
        if (piece == 2)
        {
            var f = Piece("fan", t, 2, 1, 1, 1.5f).AddComponent<fan>();
            f.GetComponent<Collider2D>().isTrigger = true;
            f.direction = new Vector3(100, 0, 0);
            f.tags.Add("coffee");
            if (index == 8) Caller("switch", t, -2, 2).action.AddListener(f.StopFan);
        }
        if (piece == 3 || index == 8) Piece("jumper", t, -2, 0.5f, 0.6f, 0.2f).AddComponent<jumper>().tags.Add("coffee");
        if (piece == 4)
        {
            var magnet = Piece("magnet", t, 2, 2, 0.6f, 0.6f).AddComponent<ItemMagnet>();
            magnet.targetTag = "coffee";
            magnet.backSp = Sprite("back", magnet.transform, 0, 0, 1, 1).GetComponent<SpriteRenderer>();
            magnet.effect = Animated(Make("pull", magnet.transform), "pull");
            magnet.firstEffect = Animated(Make("firstPull", magnet.transform), "firstPull");
        }
        if (piece == 5)
        {
            var spikes = Caller("spikes", t, -2, -2);
            spikes.action.AddListener(spikes.restartLevel);
        }
        if (piece == 6)
        {
            var box = Piece("box", t, 2, -1, 0.5f, 0.5f);
            box.AddComponent<Rigidbody2D>().isKinematic = true;
            box.AddComponent<onDrawRigid>().mass = 2;
        }
        if (piece == 7) Make("chimney", t, -2, -4.5f).AddComponent<smokeEffecter>().pref = smoke;
        if (index == 9)
        {
            var ghost = Caller("ghostWall", t, 2, 0);
            Animated(ghost.gameObject, "fade");
            ghost.action.AddListener(ghost.invisibleEffect);
        }
        // Index 10 has one cup, so cupList[0] exists for the trapdoor to destroy.
        if (index == 10) Caller("trapdoor", t, 2, -2).action.AddListener(cupList[0].JustDestroyMe);
        return root;
    }

    static GameObject Piece(string name, Transform parent, float x, float y, float width, float height)
    {
        var g = Sprite(name, parent, x, y, width, height);
        g.AddComponent<BoxCollider2D>();
        return g;
    }

    static collCaller Caller(string name, Transform parent, float x, float y)
    {
        // Every trigger piece is 1 by 0.3, reacts to coffee drops and acts half a second later.
        var caller = Piece(name, parent, x, y, 1, 0.3f).AddComponent<collCaller>();
        caller.tags.Add("coffee");
        caller.actionDelay = 0.5f;
        return caller;
    }
}
