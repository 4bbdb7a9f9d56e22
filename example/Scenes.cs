using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// The build's scenes, MainMenu, Race and End, joined from the game's classes as the scenes hold
/// them, with blank textures for art and silent clips for sound.
/// </summary>
public static class Scenes
{
    public const int GroundLayer = 8;

    public static void Register()
    {
        Host.SetScenes(("MainMenu", BuildMainMenu), ("Race", BuildRace), ("End", BuildEnd));
    }

    static void BuildMainMenu()
    {
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        new GameObject("Menu").AddComponent<MainMenu>();
    }

    static void BuildRace()
    {
        var cameraObject = new GameObject("GameplayCamera") { tag = "MainCamera" };
        cameraObject.transform.position = new Vector3(0, 3, -9);
        cameraObject.AddComponent<Camera>();
        cameraObject.AddComponent<AudioSource>().clip = Silence("throw", 1);
        var raceCamera = cameraObject.AddComponent<RaceCamera>();
        var shake = cameraObject.AddComponent<Shake>();
        shake.ShakePlan = new Vector3(0, 1, 1);
        shake.ShakeStrenght = 0.3f;
        shake.ShakeTime = cameraObject.AddComponent<Cooldown>();
        shake.ShakeTime.Time = 0.5f;
        shake.myCam = raceCamera;
        // Behind the view: the camera sees about 9 to either side of its x in the middle lane.
        var death = Child(cameraObject, "DeathTrigger", new Vector3(-17, -3, 9));
        Box(death, new Vector3(0, 1, 0), new Vector3(1, 4, 10), true);
        var deathTrigger = death.AddComponent<DeathTrigger>();

        var factory = new GameObject("PowerFactory").AddComponent<PowerFactory>();
        var runner1 = Runner("Runner1", 3, factory, KeyCode.Z, KeyCode.S, KeyCode.Q, KeyCode.D, KeyCode.E);
        var runner2 = Runner("Runner2", 0, factory, KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.RightControl);
        runner1.GetComponent<PowerBag>().Other = runner2.transform;
        runner2.GetComponent<PowerBag>().Other = runner1.transform;
        raceCamera.racers = new[] { runner1, runner2 };

        var race = new GameObject("RaceManager").AddComponent<RaceManager>();
        race.deathTrigger = deathTrigger;
        race.racers = new[] { runner1, runner2 };
        race.offscreenIndicators = new[] { Indicator("Indicator1", new Vector2(-300, 200)), Indicator("Indicator2", new Vector2(300, 200)) };
        race.StartCountdownDuration = 3;

        var savate = SavatePrefab();
        var rooms = new GameObject("Rooms").AddComponent<InfiniteRoomSystem>();
        rooms.departRoom = RoomPrefab("DepartRoom", savate);
        rooms.roomPool = new[]
        {
            RoomPrefab("RoomA", savate, ("Obstacle", -4, 0), ("Item", 5, 3)),
            RoomPrefab("RoomB", savate, ("Obstacle", 4, 0), ("Item", -6, 3))
        };

        Hud("Hud1", runner1);
        Hud("Hud2", runner2);

        var malus = new GameObject("MalusManager").AddComponent<MalusManager>();
        malus.adaptor_p1 = runner1.GetComponent<MalusAdaptor>();
        malus.adaptor_p2 = runner2.GetComponent<MalusAdaptor>();

        var music = new GameObject("MusicManager").AddComponent<MusicManager>();
        music.mixer = new AudioMixer(new[] { "Master", "Master/Music", "Master/Music/Stress" }, "StressLayerVolume");
        music.victoryJingles = new[] { Silence("victory1", 3), Silence("victory2", 3) };
        music.jingleSource = music.gameObject.AddComponent<AudioSource>();
        music.race = race;

        var startEnd = new GameObject("StartEnd").AddComponent<StartEnd>();
        startEnd.deathTrigger = deathTrigger;
        startEnd.player_1 = runner1;
        startEnd.player_2 = runner2;
        startEnd.fadeOutImage = new GameObject("FadeOut").AddComponent<Image>();
    }

    static void BuildEnd()
    {
        var cameraObject = new GameObject("Main Camera") { tag = "MainCamera" };
        cameraObject.AddComponent<Camera>();
        var setup = cameraObject.AddComponent<SetupEnd>();
        setup.player_1 = Player("Player1");
        setup.player_2 = Player("Player2");
        setup.jinglePlayer1 = Silence("jingle1", 3);
        setup.jinglePlayer2 = Silence("jingle2", 3);
        setup.fadeImage = new GameObject("FadeIn").AddComponent<Image>();
        setup.fadeImage.color = new Color(0, 0, 0, 1);

        var loop = new GameObject("Loop").AddComponent<BackgroundMusicLoop>();
        loop.clip = Silence("loop", 8);
        loop.loopTime = 6;
        setup.audioQueue = new GameObject("Music").AddComponent<AudioPrefix>();
        setup.audioQueue.loop = loop;
        setup.audioQueue.startLoopTime = 2.5f;
    }

    static GameObject Runner(string name, float lane, PowerFactory factory, KeyCode jump, KeyCode crouch, KeyCode left, KeyCode right, KeyCode action)
    {
        var runner = new GameObject(name) { tag = "Player" };
        runner.transform.position = new Vector3(0, 0, lane);
        var collider = runner.AddComponent<CapsuleCollider>();
        collider.center = new Vector3(0, 1, 0);
        collider.isTrigger = true;
        var controls = runner.AddComponent<Controls>();
        controls.JumpKey = jump;
        controls.CrouchKey = crouch;
        controls.SwipeLeftKey = left;
        controls.SwipeRightKey = right;
        controls.ActionKey = action;
        var model = Child(runner, "Model", Vector3.zero);
        model.AddComponent<StayInPlay>().foot = model.AddComponent<AudioSource>();
        model.GetComponent<AudioSource>().clip = Silence("step", 0.2f);

        var character = runner.AddComponent<CharacterController>();
        character.groundLayer = 1 << GroundLayer;
        character.defaultRunningSpeed = 8;
        character.slowingFactor = 4;
        character.direction = Vector3.right;
        character.gravity = new Vector3(0, -5, 0);
        character.collisionCooldown = runner.AddComponent<Cooldown>();
        character.collisionCooldown.Time = 1.5f;
        character.jumpHeight = 2;
        character.jumpDuration = 0.4f;
        character.swipeDuration = 0.2f;
        character.swipeDistance = 3;
        character.controls = controls;
        character.animator = model.AddComponent<Animator>();
        character.Collider = collider;
        character.crouched_collider_height = 1;
        character.crouched_collider_center = new Vector3(0, 0.5f, 0);
        character.slide_1 = Child(runner, "Slide1", new Vector3(0, 0, -0.3f));
        character.slide_1.AddComponent<ParticleSystem>();
        character.slide_2 = Child(runner, "Slide2", new Vector3(0, 0, 0.3f));
        character.slide_2.AddComponent<ParticleSystem>();
        character.HitSound = runner.AddComponent<AudioSource>();
        character.HitSound.clip = Silence("impact", 0.5f);

        var bag = runner.AddComponent<PowerBag>();
        bag.controls = controls;
        bag.PowerFactory = factory;
        bag.animator = character.animator;
        character.powerBag = bag;
        character.malusAdaptator = runner.AddComponent<MalusAdaptor>();
        character.malusAdaptator.MalusMultiplicator = 1;
        return runner;
    }

    static OffscreenIndicator Indicator(string name, Vector2 guiOffset)
    {
        var indicator = new GameObject(name).AddComponent<OffscreenIndicator>();
        indicator.guiOffset = guiOffset;
        var camera = Child(indicator.gameObject, "Camera", new Vector3(0, 6, -6));
        camera.transform.rotation = Quaternion.Euler(45, 0, 0);
        camera.AddComponent<Camera>();
        Child(Child(indicator.gameObject, "Canvas", Vector3.zero), "Image", Vector3.zero).AddComponent<Image>();
        return indicator;
    }

    static Savate SavatePrefab()
    {
        var shoe = new GameObject("Savate") { tag = "Power" };
        shoe.transform.position = new Vector3(0, -100, 0);
        Box(shoe, Vector3.zero, Vector3.one, true);
        shoe.AddComponent<Cooldown>().Time = 0.5f;
        shoe.AddComponent<AudioSource>().clip = Silence("whoosh", 2);
        var savate = shoe.AddComponent<Savate>();
        savate.Speed = 20;
        savate.rotationAxis = new Vector3(0, 0, 1);
        savate.VisualPower = Blank("savate");
        savate.HitSound = Child(shoe, "HitSound", Vector3.zero).AddComponent<AudioSource>();
        savate.HitSound.clip = Silence("hit", 1);
        Host.MarkPrefab(shoe);
        return savate;
    }

    /// <summary>
    /// A room 20 long and 10 wide on ground at y = 0, with obstacles and items at (x, lane). The
    /// rooms keep obstacles in the middle lane, items in lane 3, and lane -3 clear.
    /// </summary>
    static GameObject RoomPrefab(string name, Power power, params (string tag, float x, float z)[] things)
    {
        var room = new GameObject(name);
        room.AddComponent<Room>().roomBounds = new Bounds(Vector3.zero, new Vector3(20, 2, 10));
        var ground = Child(room, "Ground", Vector3.zero);
        ground.layer = GroundLayer;
        Box(ground, new Vector3(0, -0.5f, 0), new Vector3(20, 1, 10), false);
        foreach (var (tag, x, z) in things)
        {
            var thing = Child(room, tag, new Vector3(x, 0, z));
            thing.tag = tag;
            Box(thing, new Vector3(0, 0.5f, 0), Vector3.one, true);
            if (tag == "Item")
            {
                thing.AddComponent<Item>().ToSpawn = power;
            }
        }
        Host.MarkPrefab(room);
        return room;
    }

    static void Hud(string name, GameObject runner)
    {
        var hudObject = new GameObject(name);
        var hud = hudObject.AddComponent<powerhud>();
        hud.cc = runner;
        hud.defaultSprite = Sprite.Create(Blank("empty"), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
        hudObject.AddComponent<Image>().sprite = hud.defaultSprite;
    }

    static GameObject Player(string name)
    {
        var player = new GameObject(name);
        Child(player, "Model", Vector3.zero).AddComponent<Animator>();
        return player;
    }

    static GameObject Child(GameObject parent, string name, Vector3 localPosition)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        child.transform.localPosition = localPosition;
        return child;
    }

    static void Box(GameObject gameObject, Vector3 center, Vector3 size, bool isTrigger)
    {
        var box = gameObject.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        box.isTrigger = isTrigger;
    }

    static Texture2D Blank(string name)
    {
        return new Texture2D(64, 64) { name = name };
    }

    static AudioClip Silence(string name, float seconds)
    {
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }
}
