// The placeholder prefabs for the Models/... paths the scripts load with Resources.Load: only the
// children, components, tags and layers the scripts look up, with plain sizes. A stage is a flat
// 9 x 9 floor whose top is at y = 0 (the col prefab, on the "Stage" layer) with its locators.
using System;
using UnityEngine;
using static Builder;

static class Prefabs
{
    // The stage's locators (name, x, z on the floor): Stage1.GetInstance users (Player, Goal,
    // EmblemMgr.GetInstance) and the Start paths (Player "player1", EmblemMgr "Emblem_Locator_N").
    static readonly (string name, float x, float z)[] s_locators =
    {
        ("Player_Locator", 0f, 3f), ("player1", 0f, 3f), ("Goal_Locator", 0f, -3f),
        ("emblem", -3f, 0f), ("emblem8", 3f, 0f), ("emblem9", -3f, -3f), ("emblem10", 3f, -3f),
        ("Emblem_Locator_1", -3f, 0f), ("Emblem_Locator_2", 3f, 0f), ("Emblem_Locator_3", -3f, -3f), ("Emblem_Locator_4", 3f, -3f),
    };

    // The player's placeholder controller: what Control.cs and Player.cs wait for. Jump and
    // Rolling stay (their normalizedTime grows past 1) until the next trigger; Landing ends in Wait.
    static readonly (string state, float length, string next, string trigger)[] s_playerStates =
    {
        ("Wait", 1f, null, null), ("Run", 0.5f, null, null), ("Jump", 0.4f, "", "IsJump"),
        ("Descent", 0.5f, null, "IsDescent"), ("Fall", 0.5f, null, "IsFall"),
        ("Landing", 0.3f, "Wait", "IsLanding"), ("Rolling", 0.5f, "", "IsRolling"),
    };

    public static void Register()
    {
        for (int n = 1; n <= 5; n++)
        {
            string s = "stage" + n;
            Runtime.RegisterPrefab($"Models/Stage/{s}/{s}Prefab", Stage(s + "Prefab"));
            Runtime.RegisterPrefab($"Models/Stage/{s}/{s}ColPrefab", StageCol(s + "ColPrefab"));
            Runtime.RegisterPrefab($"Models/Stage/{s}/{s}_BackGround_Prefab", Obj(s + "_BackGround_Prefab"));
            Runtime.RegisterPrefab($"Models/Stage/{s}/{s}_Particle", Obj(s + "_Particle"));
        }
        Runtime.RegisterPrefab("Models/Player/player_Prefab3", Player("player_Prefab3"));
        Runtime.RegisterPrefab("Models/Player/player_Prefab", Player("player_Prefab"));
        GameObject probe = Plain("moveCol", typeof(MeshRenderer));
        probe.AddComponent<MoveCol>();
        probe.transform.localScale = Vector3.one * 0.3f;
        Runtime.RegisterPrefab("Models/Player/moveCol", probe);

        GameObject marker = Obj("Player_MoveMaker_Prefab");
        marker.AddComponent<Marker>();
        Trigger(Obj("MoveMarker", marker.transform), "Marker", 0.3f, 0f).AddComponent<MeshRenderer>();
        Runtime.RegisterPrefab("Models/Marker/Player_MoveMaker_Prefab", marker);
        GameObject fallSpot = Plain("Sphere", typeof(MeshRenderer), typeof(SphereCollider));
        fallSpot.layer = LayerMask.NameToLayer("FallObj");
        fallSpot.transform.localScale = Vector3.one * 0.5f;
        Runtime.RegisterPrefab("Models/Marker/Sphere", fallSpot);
        Runtime.RegisterPrefab("Models/Marker/FallPlanePrefab", Plain("FallPlanePrefab", typeof(MeshRenderer)));

        GameObject goal = Twists(Obj("GoalPrefab"));
        goal.AddComponent<Goal>();
        Trigger(goal, "Goal", 0.5f, 0.5f);
        Runtime.RegisterPrefab("Models/Goal/GoalPrefab", goal);
        Runtime.RegisterPrefab("Models/Goal/Particle System (goal) 1", Plain("Particle System (goal) 1", typeof(ParticleSystem)));

        for (int i = 1; i <= 4; i++)
        {
            GameObject emblem = Obj($"Stage_Emblem{i}_Prefab");
            emblem.AddComponent<Emblem>();
            Trigger(Obj("Emblem", emblem.transform), "Emblem", 0.4f, 0.5f).AddComponent<MeshRenderer>();
            Runtime.RegisterPrefab($"Models/Emblem/Stage_Emblem{i}_Prefab", emblem);
        }
    }

    // An object with the given components and their default values.
    static GameObject Plain(string name, params Type[] components)
    {
        GameObject go = Obj(name);
        foreach (Type t in components)
        {
            go.AddComponent(t);
        }
        return go;
    }

    // A tagged sphere trigger, its centre raised above the object's origin.
    static GameObject Trigger(GameObject go, string tag, float radius, float height)
    {
        go.tag = tag;
        SphereCollider c = go.AddComponent<SphereCollider>();
        c.isTrigger = true;
        c.radius = radius;
        c.center = new Vector3(0f, height, 0f);
        return go;
    }

    // The goal's look: a renderer, and the two "twist" children, each with a "twist (1)" below,
    // each with its renderer and animator.
    public static GameObject Twists(GameObject root)
    {
        root.AddComponent<MeshRenderer>();
        foreach (string name in new[] { "twist", "twist (1)" })
        {
            GameObject twist = Obj(name, root.transform);
            foreach (GameObject part in new[] { twist, Obj("twist (1)", twist.transform) })
            {
                part.AddComponent<MeshRenderer>();
                part.AddComponent<Animator>();
            }
        }
        return root;
    }

    // The stage model with its locators on the floor (y = 0).
    static GameObject Stage(string name)
    {
        GameObject stage = Plain(name, typeof(Stage1));
        foreach (var (locator, x, z) in s_locators)
        {
            Obj(locator, stage.transform).transform.localPosition = new Vector3(x, 0f, z);
        }
        return stage;
    }

    // The stage's collision on the "Stage" layer: a 9 x 9 floor, 1 thick, its top at y = 0; stage
    // 1 also has a wall on the floor's +x edge, which the tutorial's left turn lays down as the
    // floor the player lands on.
    static GameObject StageCol(string name)
    {
        GameObject col = Obj(name);
        foreach (var (part, center, size) in new[] { ("Floor", new Vector3(0f, -0.5f, 0f), new Vector3(9f, 1f, 9f)), ("Wall", new Vector3(5f, 3.5f, 0f), new Vector3(1f, 9f, 9f)) })
        {
            if (part == "Wall" && name != "stage1ColPrefab")
            {
                continue;
            }
            GameObject o = Obj(part, col.transform);
            o.layer = LayerMask.NameToLayer("Stage");
            BoxCollider box = o.AddComponent<BoxCollider>();
            box.center = center;
            box.size = size;
        }
        return col;
    }

    // The player: Player, Rigidbody, the contact sphere (a trigger, none until Rolling grows it;
    // Player.RotateAction empties it again) and the animator on the root; the capsule on the model child, which is imported at 1/100 scale (so
    // Player's radii 3 and 28 are 0.03 and 0.28), from the feet 0.517 below the root to the head.
    static GameObject Player(string name)
    {
        GameObject player = Obj(name);
        player.AddComponent<Player>();
        player.AddComponent<Rigidbody>();
        SphereCollider contact = player.AddComponent<SphereCollider>();
        contact.isTrigger = true;
        contact.radius = 0f;
        player.AddComponent<Animator>().runtimeAnimatorController = Controller(s_playerStates, ("Run", "Run", "Wait"));
        GameObject model = Obj("player_model", player.transform);
        model.transform.localScale = Vector3.one * 0.01f;
        CapsuleCollider capsule = model.AddComponent<CapsuleCollider>();
        capsule.radius = 28f;
        capsule.height = 103.4f;
        return player;
    }

    // A placeholder controller: its states (the first is the start state), the triggers that enter
    // them, and bools (parameter, state when true, state when false).
    public static RuntimeAnimatorController Controller((string state, float length, string next, string trigger)[] states, params (string param, string onTrue, string onFalse)[] bools)
    {
        RuntimeAnimatorController c = new RuntimeAnimatorController();
        foreach (var (state, length, next, trigger) in states)
        {
            c.AddState(state, length, next);
            if (trigger != null)
            {
                c.AddTrigger(trigger, state);
            }
        }
        foreach (var (param, onTrue, onFalse) in bools)
        {
            c.AddBool(param, true, onTrue);
            c.AddBool(param, false, onFalse);
        }
        return c;
    }
}
