/*
 * Does the engine's part for the game, on the stand-in in stubs/: builds the "MainMenu" and
 * "SampleScene" scenes in code when they load, clicks the menu's buttons, feeds keys and touches to
 * PlayerControls, fires the hero's animation events, steps frames at 60 a second and prints what a
 * player would see. Commands come from standard input, one a line (see README.md).
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Example
{
    public const float Frame = 1f / 60f;
    // Half a chomp: the hitbox opens, then closes, once each 0.1 seconds.
    const float HalfChomp = 0.05f;
    const float DeathAnimationLength = 1.5f;
    public static bool Quit;
    public static PlayerController Hero;
    public static GhostController[] Ghosts;
    public static Text FpsText;
    static float chompTimer, deathTimer;
    static bool mouthOpen;

    static Example()
    {
        SceneManager.sceneLoaded += (scene, mode) => Build(scene.name);
        Application.quitting += () => Quit = true;
    }

    public static void Main()
    {
        Load("MainMenu");
        string line;
        while (!Quit && (line = Console.ReadLine()) != null) Command(line);
    }

    // Loads a scene as the engine does when the game starts, and runs its first frame.
    public static void Load(string scene)
    {
        SceneManager.LoadScene(scene, LoadSceneMode.Single);
        Run(2);
    }

    public static void Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        MainMenuScript menu = Object.FindObjectOfType<MainMenuScript>();
        bool inGame = Object.FindObjectOfType<InputManager>() != null;
        int key = Array.IndexOf(new[] { "up", "down", "left", "right" }, words[0]);
        float[] n = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : float.NaN).ToArray();
        bool numbers = !n.Any(float.IsNaN);
        if (key >= 0)
        {
            if (!inGame) return;
            InputManager.playerControls.MoveWithKeyboard.Move.SetValue(new[] { Vector2.up, Vector2.down, Vector2.left, Vector2.right }[key]);
            Run(1);
            InputManager.playerControls.MoveWithKeyboard.Move.SetValue(new Vector2(0, 0));
        }
        else if (line == "play" && menu != null)
        {
            menu.GoToGameScene();
            Run(2);
        }
        else if (line == "exit" && menu != null) menu.ExitGame();
        else if (words[0] == "swipe" && n.Length == 5 && numbers)
        {
            if (!inGame) return;
            PlayerControls.TouchActions touch = InputManager.playerControls.Touch;
            touch.PrimaryPosition.SetValue(new Vector2(n[0], n[1]));
            touch.PrimaryContact.SetValue(1f);
            Run(Frames(n[4]));
            touch.PrimaryPosition.SetValue(new Vector2(n[2], n[3]));
            touch.PrimaryContact.SetValue(0f);
        }
        else if (words[0] == "wait" && n.Length == 1 && numbers)
        {
            Run(Frames(n[0]));
            Status();
        }
        else if (line != "play" && line != "exit") Console.WriteLine("unknown command: " + line);
    }

    static int Frames(float seconds) => (int)Math.Round(seconds / Frame);

    public static void Run(int frames)
    {
        for (int i = 0; i < frames && !Quit; i++)
        {
            Engine.Step(Frame);
            AnimationEvents();
        }
    }

    // While the hero moves, its chomp animation opens and closes the pellet hitbox; its death
    // animation plays one particle as it starts and the other at its end.
    static void AnimationEvents()
    {
        if (Hero == null || Hero.animator == null) return;
        Animator animator = Hero.animator;
        float played = Time.deltaTime * animator.speed;
        if (animator.GetBool("IsMoving") && played > 0 && (chompTimer += played) >= HalfChomp)
        {
            chompTimer = 0;
            mouthOpen = !mouthOpen;
            if (mouthOpen) animator.GetComponent<EatScript>().EnablePelletHitbox();
            else animator.GetComponent<EatScript>().DisablePelletHitbox();
        }
        if (!animator.GetBool("IsDead")) deathTimer = -1;
        else if (deathTimer < 0)
        {
            deathTimer = 0;
            animator.GetComponent<DeathParticlePlayer>().PlayDeathParticle();
        }
        else if (deathTimer < DeathAnimationLength && (deathTimer += played) >= DeathAnimationLength)
        {
            animator.GetComponent<DeathParticlePlayer>().PlayDeathParticle2();
        }
    }

    static void Status()
    {
        string line = $"t={Time.unscaledTime:F2} {SceneManager.GetActiveScene().name}";
        GameManager gm = Object.FindObjectOfType<GameManager>();
        if (gm != null)
        {
            Vector3 at = Hero.transform.position;
            line += $" score={gm.ScoreText.text} lives={gm.LivesText.text} {FpsText.text} light={Shader.GetGlobalColor("LightColor")}"
                + $" hero=({at.x:F1}, {at.z:F1}) yaw={Hero.transform.localEulerAngles.y:F0}";
            foreach (GhostController ghost in Ghosts)
            {
                at = ghost.transform.position;
                line += $" {ghost.gameObject.name}=({at.x:F1}, {at.z:F1}){(ghost.IsFrightened ? " frightened" : "")}";
            }
        }
        Console.WriteLine(line);
    }

    static void Build(string scene)
    {
        Console.WriteLine("scene " + scene);
        Hero = null;
        chompTimer = 0;
        mouthOpen = false;
        if (scene == "MainMenu") new GameObject("Menu").AddComponent<MainMenuScript>();
        if (scene == "SampleScene") BuildGame();
    }

    static GameObject Make(string name, Vector3 localPosition, Transform parent = null, string tag = "Untagged")
    {
        GameObject made = new GameObject(name) { tag = tag };
        made.transform.SetParent(parent, false);
        made.transform.localPosition = localPosition;
        return made;
    }

    static AudioSource Sound(GameObject on, float length = 0.5f)
    {
        AudioSource source = on.AddComponent<AudioSource>();
        source.clip = new AudioClip { length = length };
        return source;
    }

    // A new object holding one component.
    static T Make<T>(string name) where T : Component, new() => Make(name, Vector3.zero).AddComponent<T>();

    // Sets a private serialized field, as the engine's scene loader does.
    static void Serialize(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    static SphereCollider Sphere(GameObject on, float radius, bool trigger)
    {
        SphereCollider sphere = on.AddComponent<SphereCollider>();
        sphere.radius = radius;
        sphere.isTrigger = trigger;
        return sphere;
    }

    // Walls as x, z, width and depth: they leave corridors two wide around the border, across at z -4,
    // 0, 4 and 12, and up at x 0 from z 4 to 12.
    static readonly float[,] Walls = { { 0, -2, 14, 2 }, { 0, 2, 14, 2 }, { -4, 8, 6, 6 }, { 4, 8, 6, 6 }, { -9.5f, 4, 1, 20 }, { 9.5f, 4, 1, 20 }, { 0, -5.5f, 20, 1 }, { 0, 13.5f, 20, 1 } };

    static void BuildGame()
    {
        GameObject camera = Make("Main Camera", new Vector3(0, 1.2f, -10), null, "MainCamera");
        Camera view = camera.AddComponent<Camera>();
        view.orthographic = true;
        view.orthographicSize = 10;
        BorderWithScript border = Make<BorderWithScript>("Border");
        border.SizeX = 0.95f;
        border.SizeY = 0.6f;

        GameObject manager = Make("GameManager", Vector3.zero);
        GameManager gm = manager.AddComponent<GameManager>();
        gm.LightColor = Color.white;
        gm.IntroMusic = Sound(manager, 5.5f);
        gm.MainMusic = Sound(manager, 100);
        gm.FrightenedMusic = Sound(manager, 100);
        gm.VictorySound = Sound(manager);
        gm.CookieSoundEffect = Sound(manager);
        gm.GhostGateParticle = Make<ParticleSystem>("GhostGateParticle");
        gm.ScoreText = Make<TextMeshProUGUI>("Score");
        gm.ScoreText.text = "0";
        gm.LivesText = Make<TextMeshProUGUI>("Lives");
        gm.LivesText.text = "x3";
        FpsText = Make<Text>("FPS");
        Serialize(gm, "_fpsText", FpsText);

        GameObject input = Make("Input", Vector3.zero);
        input.AddComponent<InputManager>();
        input.AddComponent<SwipeDetection>();

        GameObject hero = Make("PacMan", new Vector3(-4, 1.2f, 0));
        hero.AddComponent<Rigidbody>();
        Sphere(hero, 0.5f, false);
        Hero = hero.AddComponent<PlayerController>();
        Hero.HitSound = Sound(hero);
        Hero.DeathSound = Sound(hero);
        Hero.EatSound = Sound(hero);
        Hero.EatGhostParticle = Make<ParticleSystem>("EatGhostParticle");
        Hero.Score100 = Make<ParticleSystem>("Score100");
        Hero.Score400 = Make<ParticleSystem>("Score400");
        Hero.Score800 = Make<ParticleSystem>("Score800");
        Hero.Score1200 = Make<ParticleSystem>("Score1200");
        Hero.Score1600 = Make<ParticleSystem>("Score1600");
        Hero.Camera = Make<CinemachineVirtualCamera>("CM vcam");
        hero.AddComponent<CinemachineImpulseSource>();
        GameObject model = Make("Model", Vector3.zero, hero.transform);
        model.AddComponent<Animator>();
        model.AddComponent<EatScript>();
        DeathParticlePlayer death = model.AddComponent<DeathParticlePlayer>();
        death.ParticleToPlay = Make<ParticleSystem>("DeathParticle");
        death.FinalDeathParticle = Make<ParticleSystem>("FinalDeathParticle");
        GameObject hitbox = Make("PelletHitbox", Vector3.zero, model.transform);
        Sphere(hitbox, 0.6f, true).enabled = false;
        PelletHitboxHandler handler = hitbox.AddComponent<PelletHitboxHandler>();
        handler.Wa = Sound(hitbox);
        handler.Ka = Sound(hitbox);
        handler.player = Hero;

        string[] names = { "Blinky", "Pinky", "Inky", "Clyde" };
        Color[] colors = { Color.red, new Color(1, 0.7f, 0.8f), new Color(0, 1, 1), new Color(1, 0.6f, 0) };
        Ghosts = new GhostController[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject body = Make(names[i], new Vector3(30 + 3 * i, 1.2f, 30), null, "Ghost");
            body.AddComponent<Rigidbody>();
            Sphere(body, 0.5f, false);
            GhostController ghost = Ghosts[i] = body.AddComponent<GhostController>();
            ghost.Speed = 4;
            Serialize(ghost, "SpawnDelay", 0.3f * i);
            ghost.SpawnZone = Make(names[i] + "Zone", body.transform.position).transform;
            GameObject ghostModel = Make("Model", Vector3.zero, body.transform);
            ghostModel.AddComponent<Animator>();
            ghost.GhostRenderer = Make("Body", Vector3.zero, ghostModel.transform).AddComponent<Renderer>();
            ghost.GhostHaloRenderer = Make("Halo", Vector3.zero, ghostModel.transform).AddComponent<Renderer>();
            ghost.GhostColor = ghost.GhostHaloColor = colors[i];
        }
        InkyTracker tracker = Make<InkyTracker>("InkyTracker");
        tracker.PacManTransform = hero.transform;
        tracker.BlinkyTransform = Ghosts[0].transform;
        Ghosts[0].TrackingPoint = hero.transform;
        Ghosts[1].TrackingPoint = Make("TopMiddle", new Vector3(0, 1.2f, 12)).transform;
        Ghosts[2].TrackingPoint = tracker.transform;
        Ghosts[3].TrackingPoint = Make("BottomMiddle", new Vector3(0, 1.2f, -4)).transform;

        int wall = LayerMask.NameToLayer("Wall");
        for (int i = 0; i < Walls.GetLength(0); i++)
        {
            BoxCollider box = Make("Wall", new Vector3(Walls[i, 0], 1.2f, Walls[i, 1])).AddComponent<BoxCollider>();
            box.gameObject.layer = wall;
            box.size = new Vector3(Walls[i, 2], 2, Walls[i, 3]);
        }
        for (int x = -6; x <= 6; x += 2)
        {
            foreach (int z in new[] { -4, 0, 4, 12 }) if ((x, z) != (0, 4) && (x, z) != (-4, 0)) Pellet("Pellet", x, z);
        }
        for (int z = -2; z <= 10; z += 2)
        {
            Pellet("Pellet", -8, z);
            Pellet("Pellet", 8, z);
            if (z > 4) Pellet("Pellet", 0, z);
        }
        foreach (int x in new[] { -8, 8 })
        {
            foreach (int z in new[] { -4, 12 }) Pellet("SuperPellet", x, z);
        }
    }

    static void Pellet(string tag, float x, float z) => Sphere(Make(tag, new Vector3(x, 1.2f, z), null, tag), 0.2f, true);
}
