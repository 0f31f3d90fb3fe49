/*
 * Builds the three playable scenes in code. Launch registers one builder delegate per scene with
 * Engine, in build-index order, and loads index 0. Each builder starts with Common, which creates
 * the language settings, camera, canvas, sniper UI and success and failed menus, and returns them
 * in a Rig. The builder then adds its round manager and wires it through Menus, creates its
 * characters with Character, and connects its sniper script through Aim. The success menus' target
 * scenes chain Gameplay1 to Gameplay2 to Gameplay3 and back to Gameplay1.
 */
using System.Collections.Generic;
using HighlightPlus;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The scene files' part: builds Gameplay1 (red light), Gameplay2 (glass bridge) and Gameplay3
/// (crowd) with their objects, components and wired fields, as build indexes 0 to 2.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Aim turns this layer number into the layer mask 1 &lt;&lt; 8 = 256.
    /// </summary>
    public const int CharacterLayer = 8;
    /// <summary>
    /// Program.DragTo divides by this same value, so the drags it prints match what the sniper
    /// scripts apply.
    /// </summary>
    public const float Sensitivity = 0.1f;

    /// <summary>What a round's manager and sniper script are wired to.</summary>
    class Rig
    {
        /// <summary>
        /// Common fills these fields. Aim and Menus then copy them into the scene's scripts.
        /// </summary>
        public GameObject camera, sniper, scope, wangmei, success, failed;
        public TouchArea touch;
        public Text day;
    }

    /// <summary>Registers the three scenes and loads index 0.</summary>
    public static void Launch(bool cn = false, bool collectText = false, bool mouse = false)
    {
        // Registration order fixes the build indexes: Gameplay1 is 0, Gameplay2 is 1 and Gameplay3
        // is 2. The lambdas capture the flags, so every reload rebuilds a scene with the same
        // options. Only Gameplay1 uses cn and mouse.
        Engine.AddScene("Gameplay1", () => Gameplay1(cn, collectText, mouse));
        Engine.AddScene("Gameplay2", () => Gameplay2(collectText));
        Engine.AddScene("Gameplay3", () => Gameplay3(collectText));
        SceneManager.LoadScene(0);
        // LoadScene only requests the load; this Step performs it at the end of the frame and
        // activates the new objects.
        Engine.Step();
    }

    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        // The position is set after parenting, so the coordinates are world positions whatever the
        // parent is.
        go.transform.position = new Vector3(x, y, z);
        go.SetActive(active);
        return go;
    }

    static Text Label(string name, Transform parent, string text)
    {
        Text label = Obj(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Collider Box(GameObject go, float centerY, float x, float y, float z)
    {
        Collider box = go.AddComponent<Collider>();
        // centerY raises the box's centre from the object's origin. Box(go, 1, w, 2, w), for
        // example, spans y = 0 to 2, from the feet up.
        box.center = new Vector3(0, centerY, 0);
        box.size = new Vector3(x, y, z);
        return box;
    }

    /// <summary>A character on CharacterLayer with its two bodies and its hit effect.</summary>
    static GameObject Character(string name, Transform parent, float x, float z, float width, bool active = true)
    {
        // Characters sit at y = 0. Their collider is width × 2 × width, centred 1 unit up, on
        // CharacterLayer so that sniper rays can hit them.
        GameObject go = Obj(name, parent, x, 0, z, active);
        go.layer = CharacterLayer;
        Box(go, 1, width, 2, width);
        // The two bodies must be the first two children, because Bodies and the Gameplay2 racer
        // collider both reach them by child index.
        Obj("Body A", go.transform);
        Obj("Body B", go.transform);
        go.AddComponent<ParticleSystem>();
        go.AddComponent<Animator>();
        return go;
    }

    /// <summary>
    /// Only valid for objects made by Character; an object with fewer than two children makes
    /// GetChild fail.
    /// </summary>
    static List<GameObject> Bodies(GameObject go) => new List<GameObject> { go.transform.GetChild(0).gameObject, go.transform.GetChild(1).gameObject };

    static HighlightEffect Outline(GameObject go)
    {
        HighlightEffect outline = go.AddComponent<HighlightEffect>();
        // Outlines start off, so no character shows a highlight when the scene opens.
        outline.enabled = false;
        return outline;
    }

    static GameObject Menu(string name, Transform canvas, string zh, string en, string button, string translation, string target, bool gameplay3)
    {
        // Menus start inactive.
        GameObject menu = Obj(name, canvas, active: false);
        menu.AddComponent<InertEnable>();
        SceneManagment scenes = menu.AddComponent<SceneManagment>();
        scenes.TargetScene = target;
        scenes.Gameplay3 = gameplay3;
        // The menu carries a Chinese title and an English title, each tagged with Chinese_show for
        // its language. The button label gets a translation string through ItemTransalte.
        Label("Title", menu.transform, zh).gameObject.AddComponent<Chinese_show>().chinaShow = Chinese_show.showType.chinese_show;
        Label("Title EN", menu.transform, en).gameObject.AddComponent<Chinese_show>().chinaShow = Chinese_show.showType.english_show;
        Label("Button", menu.transform, button).gameObject.AddComponent<ItemTransalte>().transstr = translation;
        return menu;
    }

    /// <summary>What every scene has: the language settings, the sniper rig, the UI and menus.</summary>
    static Rig Common(bool collectText, float cameraY, float cameraZ, string next, bool gameplay3)
    {
        LanguageManager language = Obj("LanguageManager").AddComponent<LanguageManager>();
        // Always starts as Chinese, whatever the --cn flag says; the font is a plain Font named
        // "Arial".
        language.isChinese = true;
        language.font = new Font { name = "Arial" };
        language.printTextArrr = collectText;

        Rig rig = new Rig();
        rig.touch = Obj("TouchArea").AddComponent<TouchArea>();
        rig.camera = Obj("Main Camera", null, 0, cameraY, cameraZ);
        rig.camera.AddComponent<Camera>();
        rig.camera.AddComponent<CameraShake>();
        // The same Animator that the camera gets here is handed to CameraShakeProjectile as its
        // shake animator.
        rig.camera.AddComponent<CameraShakeProjectile>().CamerShakeAnimator = rig.camera.AddComponent<Animator>();

        Transform canvas = Obj("Canvas").transform;
        rig.sniper = Obj("Sniper", canvas);
        // The scope overlay and the wangmei panel start hidden. The "close" object exists only as
        // a child of wangmei.
        rig.scope = Obj("Scope", canvas, active: false);
        rig.wangmei = Obj("wangmei", canvas, active: false);
        Obj("close", rig.wangmei.transform);
        rig.day = Label("Day", canvas, "");
        rig.success = Menu("SuccesMenu", canvas, "成功", "Success", "下一关", "Next level", next, gameplay3);
        // The failed menu has no target scene and never takes the Gameplay3 flag. Only the success
        // menu carries the next scene.
        rig.failed = Menu("FailedMenu", canvas, "失败", "Failed", "再试一次", "Try again", null, false);
        // The two menus get different effects: the success effect has a destroyMe timer of 3, and
        // the failed effect shakes the camera and has a destroy component.
        Obj("Effect", rig.success.transform).AddComponent<destroyMe>().deathtimer = 3;
        GameObject effect = Obj("Effect", rig.failed.transform);
        effect.AddComponent<CameraShakeCaller>();
        effect.AddComponent<destroy>();
        return rig;
    }

    /// <summary>Wires a round's sniper script (FpsCamera, SniperGameplay_2, SniperController_3).</summary>
    static void Aim(Rig rig, dynamic sniper, dynamic gameManager)
    {
        // sniper is dynamic so that one routine serves all three script types by member name. A
        // type that lacks one of these members throws a binder exception at run time rather than
        // at compile time.
        sniper.CharacterLayer = 1 << CharacterLayer;
        sniper.fixedtouch = rig.touch;
        sniper.Sniper = rig.sniper;
        sniper.Sensitivity = Sensitivity;
        sniper.gameManager = gameManager;
        sniper.Scope = rig.scope;
        sniper.cam = rig.camera.GetComponent<Camera>();
        sniper.wangmei = rig.wangmei;
    }

    /// <summary>Wires what every round manager shows.</summary>
    static void Menus(Rig rig, dynamic gameManager)
    {
        // The AudioSource is added to the manager's own GameObject.
        gameManager.AS = ((MonoBehaviour)gameManager).gameObject.AddComponent<AudioSource>();
        gameManager.Day = rig.day;
        gameManager.SuccesMenu = rig.success;
        gameManager.FailedMenu = rig.failed;
    }

    static void Gameplay1(bool cn, bool collectText, bool mouse)
    {
        // ADManager, the ad canvas and its test objects are built only in Gameplay1.
        GameObject ad = Obj("ADManager");
        ad.AddComponent<ADManager>().Locale_area = cn ? ADManager.gnhw.CN : ADManager.gnhw.EN;
        Transform adCanvas = Obj("Canvas", ad.transform).transform;
        Obj("Image", adCanvas);
        Transform test = Obj("ADTest", adCanvas).transform;
        Obj("InsertTest", test);
        Obj("bannerTest", test).AddComponent<RectTransform>().rect = new Rect(0, 0, 1080, 100);
        Obj("videoTest", test);
        Obj("gameCenterDialog", test);
        Obj("MoreGames", adCanvas).AddComponent<ADGGType>();
        Obj("Loading").AddComponent<loadingEnable>();

        // Gameplay1's camera stands at y = 15, z = -90.
        Rig rig = Common(collectText, 15, -90, "Gameplay2", false);
        GameManager gm = Obj("GameManager").AddComponent<GameManager>();
        Menus(rig, gm);
        gm.DollSoundAS = gm.gameObject.AddComponent<AudioSource>();
        gm.DollHead = Obj("DollHead", null, 0, 3, -10);
        gm.DollHead.AddComponent<Animator>().enabled = false;
        GameObject finish = Obj("Finish");
        finish.tag = "Finish";
        // A trigger 30 units wide at z = 0, tagged Finish, serves as the finish line.
        Box(finish, 1, 30, 2, 1).isTrigger = true;
        gm.FinishLine = finish.AddComponent<MeshRenderer>();
        // Day's parent is the Canvas, so RemainingWindow and its two counters sit on the canvas,
        // hidden at first.
        gm.RemainingWindow = Obj("RemainingWindow", rig.day.transform.parent, active: false);
        gm.LosersTotal = Label("LosersTotal", gm.RemainingWindow.transform, "0");
        gm.RemainingLosers = Label("RemainingLosers", gm.RemainingWindow.transform, "0");

        gm.CharactersParent = Obj("CharactersParent").transform;
        for (int i = 0; i < 12; i++)
        {
            // The 12 runners stand at x = -11, -9, …, 11 and z = 40. The 180° yaw turns them to
            // face -z, toward the finish at z = 0.
            GameObject go = Character("Runner " + (i + 1), gm.CharactersParent, -11 + 2 * i, 40, 1.5f);
            go.tag = "Racer";
            go.transform.rotation = Quaternion.Euler(0, 180, 0);
            CharactesrController runner = go.AddComponent<CharactesrController>();
            runner.rb = go.AddComponent<Rigidbody>();
            // Kinematic, so the physics step does not move them by itself.
            runner.rb.isKinematic = true;
            runner.animator = go.GetComponent<Animator>();
            runner.hitEffect = go.GetComponent<ParticleSystem>();
            runner.Leaser = go.AddComponent<LineRenderer>();
            runner.Leaser.enabled = false;
            runner.outline = Outline(go);
            runner.Players = Bodies(go);
            runner.overrideControllers = new List<AnimatorOverrideController> { new AnimatorOverrideController(), new AnimatorOverrideController() };
            // Speeds repeat every four runners: i = 0 gives 3, 1 gives 3.5, 2 gives 4 and 3 gives
            // 4.5, and i = 4 starts again at 3.
            runner.speed = 3 + i % 4 * 0.5f;
        }

        // With --mouse the camera gets a ScopeController instead of FpsCamera. Program.DragTo
        // looks for that component to pick which formula it uses.
        if (mouse)
        {
            ScopeController scope = rig.camera.AddComponent<ScopeController>();
            scope.CharacterLayer = 1 << CharacterLayer;
            scope.gameManager = gm;
            scope.Scope = rig.scope;
            scope.cam = rig.camera.GetComponent<Camera>();
        }
        else
        {
            Aim(rig, rig.camera.AddComponent<FpsCamera>(), gm);
        }
    }

    static void Gameplay2(bool collectText)
    {
        // Gameplay2's camera stands at y = 20, z = -20.
        Rig rig = Common(collectText, 20, -20, "Gameplay3", false);
        GameManager_2 gm = Obj("GameManager").AddComponent<GameManager_2>();
        Menus(rig, gm);
        gm.cam = rig.camera.GetComponent<Camera>();
        // A 6 × 1 × 10 floor centred at z = -5 with its top at y = 0, the area where the racers
        // start.
        Box(Obj("Floor", null, 0, 0, -5), -0.5f, 6, 1, 10);
        gm.JumpingEdge = Obj("JumpingEdge").transform;
        gm.StepsParent = Obj("StepsParent").transform;
        // Rows 1 to 5 lie at z = 4, 8, …, 20. Each row has a left pane and a right pane at x =
        // ±1.5, tagged Glass.
        for (int row = 1; row <= 5; row++)
        {
            GameObject steps = Obj("Row " + row, gm.StepsParent, 0, 0, 4 * row);
            steps.AddComponent<RandomGlass>();
            foreach (float x in new[] { -1.5f, 1.5f })
            {
                GameObject pane = Obj(x < 0 ? "Left" : "Right", steps.transform, x, 0, 4 * row);
                pane.tag = "Glass";
                Box(pane, -0.1f, 2, 0.2f, 2);
                pane.AddComponent<MeshRenderer>();
            }
        }
        // The finishing platform at z = 25 lies past the last glass row at z = 20.
        GameObject final = Obj("finalPos", null, 0, 0, 25);
        final.tag = "Finish";
        Box(final, -0.5f, 6, 1, 4);
        gm.finalPos = final.transform;

        Transform racers = Obj("Racers").transform;
        racers.gameObject.AddComponent<CharactersParent>();
        for (int i = 0; i < 6; i++)
        {
            // All six racers start at x = 0, z = -8, but only the first one is active.
            GameObject go = Character("Racer " + (i + 1), racers, 0, -8, 0.8f, i == 0);
            RacerController racer = go.AddComponent<RacerController>();
            racer.gameManager = gm;
            racer.rb = go.AddComponent<Rigidbody>();
            // On a body part outside CharacterLayer, so a shot racer is not shot again.
            racer.BodeyCol = Box(go.transform.GetChild(0).gameObject, 1, 0.8f, 2, 0.8f);
            racer.BodeyCol.enabled = false;
            racer.outline = Outline(go);
            racer.hitEffect = go.GetComponent<ParticleSystem>();
            racer.animator = go.GetComponent<Animator>();
            racer.launcher = go.AddComponent<Jumping>();
            racer.RacerBodeys = Bodies(go);
        }
        Aim(rig, rig.camera.AddComponent<SniperGameplay_2>(), gm);
    }

    static void Gameplay3(bool collectText)
    {
        // Gameplay3's camera stands low at y = 1, z = -30. Its success menu gets the gameplay3
        // flag and leads back to Gameplay1.
        Rig rig = Common(collectText, 1, -30, "Gameplay1", true);
        GameManager_3 gm = Obj("GameManager").AddComponent<GameManager_3>();
        Menus(rig, gm);
        gm.pickLosers = Obj("PickLosers").AddComponent<PickLosers>();
        for (int i = 0; i < 8; i++)
        {
            // The eight people stand at x = -7, -5, …, 7 and z = 30, as children of PickLosers.
            GameObject go = Character("Person " + (i + 1), gm.pickLosers.transform, -7 + 2 * i, 30, 1.5f);
            Character_Gameplay_3 person = go.AddComponent<Character_Gameplay_3>();
            person.animator = go.GetComponent<Animator>();
            person.hitEffect = go.GetComponent<ParticleSystem>();
            person.outLine = Outline(go);
            // Each person gets two separate outline components, both starting disabled.
            person.outLine_2 = Outline(go);
            person.RacerBodeys = Bodies(go);
        }
        Aim(rig, rig.camera.AddComponent<SniperController_3>(), gm);
    }
}
