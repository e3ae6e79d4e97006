// The tutorial objects of GameScene, built while TutorialMgr.Tutorial is true (the first run):
// the hints on the screen (TutorialCanvas), the dark backdrop in the world (TutorialBG) with the
// cut-out over the first marker spot (TutorialMaskSprite), and the trigger cubes the player walks
// into (TutoCube*). The tutorial goals (TutoGoalPrefab1..4), which the rotate buttons look up in
// every mode, and the message canvas are built by GameScenes.Game; here the goals are put over
// their cubes.
using UnityEngine;
using static Builder;

static class Tutorial
{
    // The tutorial's spots on stage 1 (a point on a face of the stage and that face's outward
    // normal), in the order of the steps, with the cube that fires the step (centred half a unit
    // out from the face) and the goal shown over it:
    // 1 the first marker, inside the area Marker.TutorialHitTouch accepts (x 2.29..4.5, z 4.3..6.1)
    //   where the floor (top y = 0) reaches it; 2 the map rotation talk, on the floor; 3 the P
    //   button talk and 4 the jump talk (two cubes), on the face x = 4.5 of a wall standing on the
    //   floor's +x edge, which the tutorial's left turn (about -z, seen from the P button's view)
    //   lays down as the floor the player lands on. The real goal (Goal_Locator, on the floor) is
    //   reached by turning back.
    static readonly (string cube, string goal, Vector3 spot, Vector3 normal)[] s_spots =
    {
        ("TutoCube1", "TutoGoalPrefab1", new Vector3(3.4f, 0f, 4.4f), Vector3.up),
        ("TutoCube2", "TutoGoalPrefab2", new Vector3(-3f, 0f, 3f), Vector3.up),
        ("TutoCube3", "TutoGoalPrefab4", new Vector3(4.5f, 5.5f, 3f), Vector3.left),
        ("TutoCube4", "TutoGoalPrefab3", new Vector3(4.5f, 5.5f, -2f), Vector3.left),
        ("TutoCube4 (1)", null, new Vector3(4.5f, 2.5f, -2f), Vector3.left),
    };

    public static void Objects(Transform baseCanvas)
    {
        GameObject hints = Canvas("TutorialCanvas");
        Add<TutorialCanvas>(hints);
        Transform t = hints.transform;

        // 1 (MesCanvas.MessageHide, first talk): tap the lit floor; a hand taps, a ripple spreads.
        Transform marker = Hint("TutorialBGImage", t);
        Hand(marker, new Vector3(-186, -516, 0));
        Ripple(marker, new Vector3(-258, -440, 0));

        // 2 (after the first cube's talk): drag; the hand slides right under a growing arrow.
        Transform move = Hint("TutorialBGImage2", t);
        Hand(move, new Vector3(-350, -78, 0));
        Ripple(move, new Vector3(-424, -4, 0));
        GameObject arrow = UI("ArrowImage", move, 108, 1000, 864, 120);
        Image(arrow, "TutorialArrow", false);
        Add<TutorialArrow>(arrow, ("m_waitTime", 0.5f));

        // 3 (CameraMgr, after the drag): twist with two fingers; the icon turns 90 degrees.
        Transform twist = Hint("TutorialBGImage3", t);
        GameObject rotation = UI("RotationImage", twist, 340, 760, 400, 400);
        Image(rotation, "TutorialRotation", false);
        Add<TutorialRotation>(rotation, ("m_waitTime", 0.5f));

        // 4 (map button, P button, rotate left): the scripts move this hand to each button.
        Transform buttons = Hint("TutorialBGImage4", t);
        Hand(buttons, new Vector3(-310, -850, 0));

        GameObject bg = Obj("TutorialBG");
        Obj("TutorialBGSprite", bg.transform).AddComponent<SpriteRenderer>().enabled = false;
        GameObject mask = Obj("TutorialMaskSprite");
        mask.transform.position = s_spots[0].spot;
        mask.AddComponent<SpriteMask>().enabled = false;

        foreach (var (cube, goal, spot, normal) in s_spots)
        {
            // A trigger over the spot, tagged "Tutorial" (Player.OnTriggerEnter).
            GameObject c = Obj(cube);
            c.tag = "Tutorial";
            c.transform.position = spot + normal * 0.5f;
            c.AddComponent<BoxCollider>().isTrigger = true;
            if (goal != null)
            {
                Transform g = GameObject.Find(goal).transform;
                g.position = spot;
                g.rotation = Quaternion.FromToRotation(Vector3.up, normal);
            }
        }
    }

    // A hint panel over the screen, hidden until its step; it takes no touch.
    static Transform Hint(string name, Transform canvas)
    {
        GameObject hint = UI(name, canvas, active: false);
        Image(hint, name, false);
        return hint.transform;
    }

    static void Hand(Transform hint, Vector3 pos)
    {
        GameObject hand = UI("HandImage", hint, 440, 860, 200, 200);
        Image(hand, "HandImage", false);
        hand.transform.localPosition = pos;
        Add<TutorialHand>(hand, ("m_waitTime", 0.5f));
    }

    static void Ripple(Transform hint, Vector3 pos)
    {
        GameObject ripple = UI("RippleImage", hint, 440, 860, 200, 200);
        Image(ripple, "RippleImage", false);
        ripple.transform.localPosition = pos;
        Add<TutorialRipple>(ripple, ("m_speed", 1f));
    }
}
