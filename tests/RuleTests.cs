/*
 * Checks the game's rules one at a time: each test reaches a scene through the Play helpers or
 * builds a small rig scene with Host.SetScenes, steps frames with keys held, then reads component
 * state. Tests share the host's scenes and frames, and the assembly attribute in Play stops them
 * from running in parallel.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;
using static Play;

/// <summary>
/// The rules that the jobs rest on.
/// </summary>
public class RuleTests
{
    [Fact]
    public void CooldownIsOverBeforeAnyStartAndEndsOnceAfterTimeTimesDilatation()
    {
        Cooldown cooldown = null;
        // The rig scene's builder only runs on LoadFirst, so cooldown is null until that call.
        Host.SetScenes(("Rig", () => cooldown = new GameObject("Timer").AddComponent<Cooldown>()));
        Host.LoadFirst();
        cooldown.Time = 2;
        int over = 0;
        cooldown.CooldownOver += () => over++;
        Assert.True(cooldown.IsOver());

        // With Time at 2, a 0.5 cooldown ends after 1 unit of time, which this test places between
        // frame 48 and frame 52.
        cooldown.StartCooldown(0.5f);
        Steps(48);
        Assert.False(cooldown.IsOver());
        Steps(4);
        Assert.True(cooldown.IsOver());
        // The extra frames check that CooldownOver fires once and does not repeat while the
        // cooldown stays over.
        Steps(10);
        Assert.Equal(1, over);
    }

    /// <summary>
    /// Maps a danger fraction from the InlineData to the DangerLevel value expected on that curve,
    /// so each case reads as a gap and its danger fraction.
    /// </summary>
    static float Level(float danger)
    {
        return (MathF.Exp((danger - 0.6967f) / 0.11830002f) - 1) / MathF.Exp(1);
    }

    [Theory]
    [InlineData(-3, 1)]
    [InlineData(7.5f, 0.65f)]
    [InlineData(10.5f, 0.25f)]
    [InlineData(15, 0)]
    public void DangerLevelMapsTheGapToTheKillZone(float gap, float danger)
    {
        Race();
        var race = Find<RaceManager>("RaceManager");
        // Runner 1 is moved well ahead and a frame is stepped first, so runner 2 is the one whose
        // gap to the DeathTrigger is measured.
        MoveX(Runner(1), 20);
        Steps(1);
        MoveX(Runner(2), GameObject.Find("DeathTrigger").transform.position.x + gap);
        // No frame is stepped after runner 2 is placed, so the assertion reads DangerLevel
        // straight after the move.
        Assert.Equal(Level(danger), race.DangerLevel, 3);
    }

    [Fact]
    public void MalusThresholdsAreStrictAndGoToTheLeader()
    {
        Race();
        var p1 = Runner(1).malusAdaptator;
        var p2 = Runner(2).malusAdaptator;
        // A lead of exactly 10 still gives a multiplier of 1, while 15 gives 1.15 to the leader
        // only.
        MoveX(p1, 10);
        Steps(1);
        Assert.Equal(1, p1.MalusMultiplicator);
        MoveX(p1, 0);
        MoveX(p2, 15);
        Steps(1);
        Assert.Equal(1.15f, p2.MalusMultiplicator);
        Assert.Equal(1, p1.MalusMultiplicator);
    }

    [Fact]
    public void RunnerSnapsToTheNearestLaneAndNoSwipeLeavesTheEdge()
    {
        Racing();
        var runner = Runner(2);
        // Each pair is a z position and the lane it must snap to: 2.1 goes to 3, 1.4 to 0, and
        // -1.6 to -3.
        foreach (var (z, lane) in new[] { (2.1f, 3f), (1.4f, 0f), (-1.6f, -3f) })
        {
            var position = runner.transform.position;
            position.z = z;
            runner.transform.position = position;
            Steps(1);
            Assert.Equal(lane, runner.transform.position.z, 3);
        }
        // Runner 2 now sits on the -3 lane, and a swipe key there must leave it Running.
        Steps(1, KeyCode.RightArrow);
        Assert.Equal(CharacterController.States.Running, runner.currentState);

        var left = Runner(1);
        Steps(1, KeyCode.Q);
        Assert.Equal(CharacterController.States.Running, left.currentState);
    }

    [Fact]
    public void RoomsAreSpacedByTheirBoundsAndOneHiddenRoomStaysBeforeTheView()
    {
        Camera camera = null;
        Host.SetScenes(("Rig", () =>
        {
            camera = new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            camera.transform.position = new Vector3(0, 0, -20);
            var rooms = new GameObject("Rooms").AddComponent<InfiniteRoomSystem>();
            // The first room's bounds are centred at x 1 with length 10, so its right edge is at
            // 6; a pool room of length 6 centred on its origin then sits at 6 + 3 = 9, and each
            // later one 6 further on.
            rooms.departRoom = RoomPrefab(new Vector3(1, 0, 0), 10);
            rooms.roomPool = new[] { RoomPrefab(Vector3.zero, 6) };
        }));
        Host.LoadFirst();
        Steps(1);
        var rooms = GameObject.Find("Rooms").transform;
        Assert.Equal(new float[] { 0, 9, 15, 21, 27 }, Enumerable.Range(0, 5).Select(i => rooms.GetChild(i).position.x));

        // Moving the camera far behind removes no rooms.
        camera.transform.position = new Vector3(-100, 0, -20);
        Steps(1);
        Assert.Equal(5, rooms.childCount);
        // With the camera near x 26, the rooms at 0 and 9 are removed, 15 is kept as the one
        // before the view, and a room at 33 is added.
        camera.transform.position = new Vector3(26, 0, -2);
        Steps(1);
        Assert.Equal(new float[] { 15, 21, 27, 33 }, Enumerable.Range(0, rooms.childCount).Select(i => rooms.GetChild(i).position.x));
    }

    static GameObject RoomPrefab(Vector3 center, float length)
    {
        var room = new GameObject("Room");
        // Only the x size varies; y and z are fixed at 2.
        room.AddComponent<Room>().roomBounds = new Bounds(center, new Vector3(length, 2, 2));
        Host.MarkPrefab(room);
        return room;
    }

    [Fact]
    public void LoopStartsTheBackSourceWithTheOvershootAndSwapsWhenTheOldEnds()
    {
        End();
        var loop = Find<BackgroundMusicLoop>("Loop");
        loop.loopTime = 5.99f;
        var audio = GameObject.Find("Audio Sources").transform;
        var first = audio.GetChild(0).GetComponent<AudioSource>();
        var back = audio.GetChild(1).GetComponent<AudioSource>();
        loop.Play();
        // After 301 frames the back source has started at the first source's time minus loopTime.
        Steps(301);
        Assert.True(loop.IsSwapping);
        Assert.Equal(first.time - 5.99f, back.time, 3);

        // Once the old source ends it is stopped and rewound to 0, and after 250 more frames the
        // roles swap back.
        Steps(105);
        Assert.False(loop.IsSwapping);
        Assert.False(first.isPlaying);
        Assert.Equal(0, first.time);
        Assert.True(back.isPlaying);
        Steps(250);
        Assert.True(loop.IsSwapping);
        Assert.True(first.isPlaying);
    }

    [Fact]
    public void TheRunnerNotKilledWins()
    {
        Racing();
        MoveX(Runner(1), GameObject.Find("DeathTrigger").transform.position.x);
        Steps(1);
        Assert.Equal(2, Find<StartEnd>("StartEnd").who_won);
    }

    [Fact]
    public void HeldPowerStaysWhenAnotherItemIsMet()
    {
        Racing();
        var bag = Runner(1).powerBag;
        Until(() => bag.currentPower != null, 300);
        var held = bag.currentPower;
        // The item on lane z 3 is moved half a unit ahead of runner 1 so it is met on the next
        // frame.
        var item = UnityEngine.Object.FindObjectsOfType<Item>().First(other => other.transform.position.z == 3);
        MoveX(item, Runner(1).transform.position.x + 0.5f);
        Steps(1);
        Assert.Same(held, bag.currentPower);
        // Unity's overloaded != makes this fail if the item was destroyed.
        Assert.True(item != null);
    }

    [Fact]
    public void MusicManagerLogsWhenTheMixerLacksTheStressParameter()
    {
        Race();
        Find<MusicManager>("MusicManager").mixer = new AudioMixer(new[] { "Master/Music/Stress" });
        var log = new StringWriter();
        var error = Console.Error;
        // Console.Error is redirected for a single frame and restored before the assertion.
        Console.SetError(log);
        Steps(1);
        Console.SetError(error);
        Assert.Contains("Couldn't find StressLayerVolume", log.ToString());
    }
}
