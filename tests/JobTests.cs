/*
 * Drives the game's jobs through their scenes outside Unity. Each test either opens a scene
 * through the Play helpers (Menu, Race, Racing, End) or builds a one-object rig scene with
 * Host.SetScenes and Host.LoadFirst. It then advances play with Steps or Until, sometimes with a
 * key held, and asserts on the components it finds. Objects are looked up by name, so renaming a
 * scene object breaks the tests that find it. Waits are written as step counts, and expected moves
 * as a speed times Host.FrameTime, so both are tied to the frame time.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>
/// One test a job, through the example's scenes or, for the jobs in none of them, a rig.
/// </summary>
public class JobTests
{
    [Fact]
    public void MenuPlayLoadsTheRaceAndQuitRaisesQuitting()
    {
        Menu();
        bool quitting = false;
        System.Action onQuit = () => quitting = true;
        // The handler is removed again before the assert so that the static Application.quitting
        // event keeps no handler into later tests.
        Application.quitting += onQuit;
        Find<MainMenu>("Menu").QuitGame();
        Application.quitting -= onQuit;
        Assert.True(quitting);

        Find<MainMenu>("Menu").PlayGame();
        // The Race scene is expected to be active after one step, not at once.
        Steps(1);
        Assert.Equal("Race", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void RaceStartsAfterTheCountdown()
    {
        Race();
        var race = Find<RaceManager>("RaceManager");
        bool started = false;
        race.RaceStarted += () => started = true;
        // After 100 steps the countdown must still be running with about one unit left, and the
        // runners must still be waiting. The 0.9 to 1.1 window allows for float drift in the
        // counter.
        Steps(100);
        Assert.Equal(RaceManager.States.Starting, race.CurrentState);
        Assert.InRange(race.StartRacingCounter, 0.9f, 1.1f);
        Assert.Equal(CharacterController.States.WaitingToStart, Runner(1).currentState);

        // 51 more steps must finish the countdown: the counter then reads exactly 0, RaceStarted
        // has fired and both runners are running.
        Steps(51);
        Assert.True(started);
        Assert.Equal(RaceManager.States.Racing, race.CurrentState);
        Assert.Equal(0, race.StartRacingCounter);
        Assert.All(new[] { Runner(1), Runner(2) }, runner => Assert.Equal(CharacterController.States.Running, runner.currentState));
    }

    [Fact]
    public void RunnerRunsJumpsCrouchesAndSwipes()
    {
        Racing();
        var runner = Runner(2);
        float x = runner.transform.position.x;
        Steps(1);
        // The running speed is 8 per second, so one step moves x by 8 * Host.FrameTime, compared
        // to three decimals.
        Assert.Equal(x + 8 * Host.FrameTime, runner.transform.position.x, 3);

        // The arrow keys drive Runner(2); other tests drive Runner(1) with D and E.
        Steps(1, KeyCode.UpArrow);
        Assert.Equal(CharacterController.States.Jumping, runner.currentState);
        // Twenty steps into the jump the runner is near its peak, with y between 1.8 and 2. Within
        // 25 more it has landed and runs again at y about 0.
        Steps(20);
        Assert.InRange(runner.transform.position.y, 1.8f, 2);
        Steps(25);
        Assert.Equal(CharacterController.States.Running, runner.currentState);
        Assert.InRange(runner.transform.position.y, -0.1f, 0.11f);

        // Holding Down crouches: the collider height halves from 2 to 1, and the Crouch bool and
        // the slide particles turn on. One step without the key restores running and height 2.
        Steps(5, KeyCode.DownArrow);
        Assert.Equal(CharacterController.States.Crouching, runner.currentState);
        Assert.Equal(1, runner.Collider.height);
        Assert.True(runner.animator.GetBool("Crouch"));
        Assert.True(runner.slide_1.GetComponent<ParticleSystem>().isPlaying);
        Steps(1);
        Assert.Equal(CharacterController.States.Running, runner.currentState);
        Assert.Equal(2, runner.Collider.height);

        // A right swipe moves the runner from z 0 to the lane at z -3 within 16 steps, and a left
        // swipe brings it back to 0, so the lanes lie 3 apart.
        Steps(1, KeyCode.RightArrow);
        Assert.Equal(CharacterController.States.SwippingRight, runner.currentState);
        Steps(15);
        Assert.Equal(-3, runner.transform.position.z, 3);
        Steps(1, KeyCode.LeftArrow);
        Steps(15);
        Assert.Equal(0, runner.transform.position.z, 3);
    }

    [Fact]
    public void ObstacleBlocksThenSlowsUntilTheCooldownEnds()
    {
        Racing();
        var runner = Runner(2);
        // Holding Down keeps runner 2 crouched while it runs into the first obstacle within 200
        // steps. Until is given a step limit, so the assert after it fails the test if no block
        // happened.
        Until(() => runner.currentState == CharacterController.States.Blocked, 200, KeyCode.DownArrow);
        Assert.Equal(CharacterController.States.Blocked, runner.currentState);
        Assert.True(runner.HitSound.isPlaying);
        Assert.Equal("Impact", runner.animator.state);

        // The block lasts one step. On the step after, the runner runs again at a quarter of its
        // speed, 8 / 4 per second, while its collision cooldown runs.
        Steps(1);
        float x = runner.transform.position.x;
        Steps(1);
        Assert.Equal(CharacterController.States.Running, runner.currentState);
        Assert.Equal(2, runner.Collider.height);
        Assert.Equal(x + 8f / 4 * Host.FrameTime, runner.transform.position.x, 3);

        Steps(30);
        // A fresh trigger obstacle placed on the runner 32 steps after the hit is ignored: there
        // is no block and no hit sound, because the cooldown is still running.
        var obstacle = new GameObject("Obstacle") { tag = "Obstacle" };
        obstacle.AddComponent<BoxCollider>().isTrigger = true;
        obstacle.transform.position = runner.transform.position;
        Steps(1);
        Assert.Equal(CharacterController.States.Running, runner.currentState);
        Assert.False(runner.HitSound.isPlaying);

        // By 45 steps later the cooldown has ended and full speed, 8 per second, is back.
        Steps(45);
        x = runner.transform.position.x;
        Steps(1);
        Assert.Equal(x + 8 * Host.FrameTime, runner.transform.position.x, 3);
    }

    [Fact]
    public void BumpDuringASwipeEndsItInALane()
    {
        Racing();
        var runner = Runner(1);
        // Runner 1 swipes with D. After 16 steps the swipe is over and the runner stands exactly
        // in the lane at z 3.
        Steps(1, KeyCode.D);
        Steps(15);
        Assert.Equal(CharacterController.States.Running, runner.currentState);
        Assert.Equal(3, runner.transform.position.z, 3);
    }

    [Fact]
    public void ItemGivesAPowerThatThePowerKeyStarts()
    {
        Racing();
        var bag = Runner(1).powerBag;
        // The items are counted before the pickup so the test can show that taking one removes
        // exactly one.
        var items = Object.FindObjectsOfType<Item>();
        // Runner 1 runs into an item within 300 steps. The power it gets must be a Savate made
        // fresh from the item's ToSpawn, not ToSpawn itself.
        Until(() => bag.currentPower != null, 300);
        var power = bag.currentPower;
        Assert.IsType<Savate>(power);
        Assert.NotSame(items[0].ToSpawn, power);
        Assert.Equal(items.Length - 1, Object.FindObjectsOfType<Item>().Length);
        var hud = Find<Image>("Hud1");
        // The HUD shows the power by a sprite made from its VisualPower texture. The stub Sprite
        // keeps that texture, which is what lets this check work.
        Assert.Same(power.VisualPower, hud.sprite.texture);

        // E uses runner 1's power: the bag empties, the HUD returns to its default sprite, and the
        // power starts at the death trigger's x.
        Steps(1, KeyCode.E);
        Assert.Null(bag.currentPower);
        Assert.Same(Find<powerhud>("Hud1").defaultSprite, hud.sprite);
        Assert.Equal(GameObject.Find("DeathTrigger").transform.position.x, power.transform.position.x, 3);
    }

    [Fact]
    public void SavateHomesOnTheRivalAndSlowsIt()
    {
        Racing();
        var rival = Runner(2);
        Steps(1, KeyCode.RightArrow);
        Steps(15);
        var bag = Runner(1).powerBag;
        Until(() => bag.currentPower != null, 300);
        var savate = bag.currentPower;
        Steps(1, KeyCode.E);
        var start = savate.transform.position;
        // For 20 steps after it is fired, the savate stays exactly where it appeared.
        Steps(20);
        Assert.Equal(start, savate.transform.position);

        // savate == null turns true once the savate is destroyed, because the stub Object's
        // equality treats a destroyed object as null.
        Until(() => savate == null, 200);
        Assert.True(savate == null);
        // The hit plays Impact on the rival, starts the camera shake and the rival's collision
        // cooldown, and cuts the rival's speed to a quarter.
        Assert.Equal("Impact", rival.animator.state);
        Assert.False(Find<Shake>("GameplayCamera").ShakeTime.IsOver());
        Assert.False(rival.collisionCooldown.IsOver());
        float x = rival.transform.position.x;
        Steps(1);
        Assert.Equal(x + 8f / 4 * Host.FrameTime, rival.transform.position.x, 3);
    }

    [Fact]
    public void CameraFollowsTheLeaderAndShakes()
    {
        Race();
        var camera = Find<Shake>("GameplayCamera");
        // The camera tracks the larger runner x but does not go below 0. With the runners at -4
        // and -6 it stays at 0; at 7 it follows to 7; when the leader drops back to 5 it comes
        // back to 5.
        MoveX(Runner(1), -4);
        MoveX(Runner(2), -6);
        Steps(1);
        Assert.Equal(0, camera.transform.position.x);
        MoveX(Runner(2), 7);
        Steps(1);
        Assert.Equal(7, camera.transform.position.x);
        MoveX(Runner(2), 5);
        Steps(1);
        Assert.Equal(5, camera.transform.position.x);

        var still = camera.transform.position;
        // A shake moves the camera off its rest position but keeps x at the leader's 5. Within 31
        // steps the shake has stopped, so two later frames match.
        camera.TriggerShake();
        Steps(1);
        Assert.NotEqual(still, camera.transform.position);
        Assert.Equal(5, camera.transform.position.x);
        Steps(30);
        var shaken = camera.transform.position;
        Steps(1);
        Assert.Equal(shaken, camera.transform.position);
    }

    [Fact]
    public void DeathFadesToTheEndWhereTheOtherPlayerWins()
    {
        Racing();
        var fade = Find<Image>("FadeOut");
        // Runner 2 reaching the death trigger starts a fade: the screen is about half faded after
        // 26 steps, and the End scene loads within 40 more.
        MoveX(Runner(2), GameObject.Find("DeathTrigger").transform.position.x);
        Steps(26);
        Assert.InRange(fade.color.a, 0.4f, 0.6f);
        Until(() => SceneManager.GetActiveScene().name == "End", 40);
        Assert.Equal("End", SceneManager.GetActiveScene().name);
        // One step in the End scene lets the scene set up the players before they are checked.
        Steps(1);

        var setup = Camera.main.GetComponent<SetupEnd>();
        // Player 1 wins because player 2 died: the won and lost animations play, the players stand
        // at z -7 and -5, and player 1's jingle plays on Source.
        Assert.Equal("Won", setup.player_1.GetComponentInChildren<Animator>().state);
        Assert.Equal("Lost", setup.player_2.GetComponentInChildren<Animator>().state);
        Assert.Equal(-7, setup.player_1.transform.position.z);
        Assert.Equal(-5, setup.player_2.transform.position.z);
        var jingle = Find<AudioSource>("Source");
        Assert.True(jingle.isPlaying);
        Assert.Same(setup.jinglePlayer1, jingle.clip);
        Assert.Null(GameObject.Find("StartEnd"));

        // After 130 more steps the fade has cleared and a source named loop is playing; Space then
        // returns to MainMenu.
        Steps(130);
        Assert.Equal(Color.clear, setup.fadeImage.color);
        Assert.Contains(Object.FindObjectsOfType<AudioSource>(), source => source.isPlaying && source.clip.name == "loop");
        Steps(1, KeyCode.Space);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void RoomsChainAlongXAndFollowTheView()
    {
        Racing();
        var rooms = GameObject.Find("Rooms").transform;
        // Five rooms start 20 apart from x 0. With both runners moved to 65, two steps later the
        // rooms at 0 and 20 are gone, the first destroyed outright, and one has been added at 100.
        Assert.Equal(new float[] { 0, 20, 40, 60, 80 }, Enumerable.Range(0, rooms.childCount).Select(i => rooms.GetChild(i).position.x));
        var departRoom = rooms.GetChild(0).gameObject;

        MoveX(Runner(1), 65);
        MoveX(Runner(2), 65);
        Steps(2);
        Assert.Equal(new float[] { 40, 60, 80, 100 }, Enumerable.Range(0, rooms.childCount).Select(i => rooms.GetChild(i).position.x));
        Assert.True(departRoom == null);
    }

    [Fact]
    public void OffscreenIndicatorFollowsARunnerOutOfView()
    {
        Racing();
        var indicator = Find<RaceManager>("RaceManager").offscreenIndicators[1].gameObject;
        Assert.False(indicator.activeSelf);
        var runner = Runner(2);
        // Dropping runner 2 twelve units behind its own x takes it out of view. Two steps later
        // its indicator, offscreenIndicators[1], shows at the runner plus (0, 6, -6), with its
        // image offset by (300, 200, 0). Moved back level with runner 1, the runner's indicator
        // hides after one step.
        MoveX(runner, runner.transform.position.x - 12);
        Steps(2);
        Assert.True(indicator.activeSelf);
        Near(runner.transform.position + new Vector3(0, 6, -6), indicator.transform.position);
        Near(new Vector3(300, 200, 0), indicator.transform.Find("Canvas").Find("Image").position - indicator.transform.position);

        MoveX(runner, Runner(1).transform.position.x);
        Steps(1);
        Assert.False(indicator.activeSelf);
    }

    [Fact]
    public void MalusGivesTheLeaderItsFactorByTheGap()
    {
        Race();
        var leader = Runner(1).malusAdaptator;
        var other = Runner(2).malusAdaptator;
        // Only the leader gets a factor above 1: 1.15 with its x at 12 and 1.25 at 16. The
        // trailing runner keeps 1.
        MoveX(leader, 12);
        Steps(1);
        Assert.Equal(1.15f, leader.MalusMultiplicator);
        Assert.Equal(1, other.MalusMultiplicator);
        MoveX(leader, 16);
        Steps(1);
        Assert.Equal(1.25f, leader.MalusMultiplicator);
    }

    [Fact]
    public void StressVolumeFollowsTheDangerLevel()
    {
        Race();
        var music = Find<MusicManager>("MusicManager");
        MoveX(Runner(1), 11);
        Steps(1);
        music.mixer.GetFloat("StressLayerVolume", out float volume);
        // The danger level must lie well inside 0..1 so that the volume is a true blend of
        // minStressVolume and maxStressVolume, not one of the end values.
        Assert.InRange(music.race.DangerLevel, 0.1f, 0.9f);
        Assert.Equal(Mathf.Lerp(music.minStressVolume, music.maxStressVolume, music.race.DangerLevel), volume, 3);
    }

    [Fact]
    public void PlayJinglePlaysOneOfTheVictoryJingles()
    {
        Race();
        var music = Find<MusicManager>("MusicManager");
        music.PlayJingle();
        Assert.True(music.jingleSource.isPlaying);
        Assert.Contains(music.jingleSource.clip, music.victoryJingles);
    }

    [Fact]
    public void AudioPrefixStartsTheLoopWhosePauseAndStopReachBothSources()
    {
        End();
        var prefix = Find<AudioPrefix>("Music");
        // 44100 * 3 samples at 44100 Hz on one channel make a three-second intro.
        prefix.clip = AudioClip.Create("intro", 44100 * 3, 1, 44100, false);
        prefix.Play();
        Steps(1);
        var jingle = Find<AudioSource>("Source");
        Assert.Same(prefix.clip, jingle.clip);
        var loop = GameObject.Find("Audio Sources").transform;
        var sources = new[] { loop.GetChild(0).GetComponent<AudioSource>(), loop.GetChild(1).GetComponent<AudioSource>() };
        // The loop sources wait for the intro: they are silent 121 steps after Play and playing by
        // step 131, so the three seconds end between those steps.
        Steps(120);
        Assert.False(sources[0].isPlaying);
        Steps(10);
        Assert.True(sources[0].isPlaying);

        var swapping = Find<BackgroundMusicLoop>("Loop");
        // 310 steps later the loop is swapping between its two sources. Pause stops both, UnPause
        // restarts both, and Stop rewinds both to 0 and stops them.
        Steps(310);
        Assert.True(swapping.IsSwapping);
        swapping.Pause();
        Assert.DoesNotContain(sources, source => source.isPlaying);
        swapping.UnPause();
        Assert.All(sources, source => Assert.True(source.isPlaying));
        swapping.Stop();
        Assert.All(sources, source => Assert.Equal(0, source.time));
        Assert.DoesNotContain(sources, source => source.isPlaying);
    }

    [Fact]
    public void RigidbodyRunnerJumpsRunsAndStopsAtAnObstacle()
    {
        CharacterState state = null;
        CharacterRun run = null;
        Host.SetScenes(("Rig", () =>
        {
            // The ground box is centred 0.5 below the origin, so with the default size of 1 its
            // top lies at y 0, under a runner at the origin. Layer 8 matches GroundedLayer 1 << 8,
            // which is 256.
            var ground = new GameObject("Ground") { layer = 8 };
            ground.AddComponent<BoxCollider>().center = new Vector3(0, -0.5f, 0);
            var runner = new GameObject("Runner");
            state = runner.AddComponent<CharacterState>();
            state.Controls = runner.AddComponent<Controls>();
            state.Controls.JumpKey = KeyCode.Space;
            state.RigidBody = runner.AddComponent<Rigidbody>();
            state.GroundedLayer = 1 << 8;
            var jump = runner.AddComponent<CharacterJump>();
            jump.CState = state;
            jump.JumpForceMode = ForceMode.Impulse;
            runner.AddComponent<CapsuleCollider>().isTrigger = true;
            run = runner.AddComponent<CharacterRun>();
            run.CState = state;
            run.MaxSpeed = 5;
            run.Direction = Vector3.right;
            // A collision cooldown of 1 second: the runner stops at an obstacle and runs again
            // once the cooldown ends.
            run.ColissionCooldown = runner.AddComponent<Cooldown>();
            run.ColissionCooldown.Time = 1;
        }));
        Host.LoadFirst();
        Steps(1);
        Assert.True(state.Grounded);
        Steps(30);
        Assert.Equal(5, state.RigidBody.velocity.x, 3);

        // The stub does not move bodies, so the runner is still at the origin and the new
        // obstacle, also at the origin, overlaps it at once. The speed drops to 0, stays at 0 for
        // 41 steps, and is back above 0 within 15 more.
        var obstacle = new GameObject("Obstacle") { tag = "Obstacle" };
        obstacle.AddComponent<BoxCollider>().isTrigger = true;
        Steps(1);
        Assert.Equal(0, state.RigidBody.velocity.x);
        Steps(40);
        Assert.Equal(0, state.RigidBody.velocity.x);
        Steps(15);
        Assert.True(state.RigidBody.velocity.x > 0);

        // The Impulse jump sets velocity y to 20 at once. The stub applies no gravity, so it stays
        // at 20. Once lifted to y 3, the airborne runner's second Space must not jump again.
        Steps(1, KeyCode.Space);
        Assert.Equal(20, state.RigidBody.velocity.y);
        Assert.False(state.Grounded);
        state.transform.position = new Vector3(0, 3, 0);
        Steps(1);
        Steps(1, KeyCode.Space);
        Assert.False(state.Grounded);
        Assert.Equal(20, state.RigidBody.velocity.y);
        // The run goes on in the air: the horizontal speed is back at MaxSpeed 5.
        Steps(30);
        Assert.Equal(5, state.RigidBody.velocity.x, 3);
    }

    [Fact]
    public void WheelSpinReachesTheMaterialClamped()
    {
        ExampleWheelController wheel = null;
        Host.SetScenes(("Rig", () =>
        {
            var wheelObject = new GameObject("Wheel");
            wheelObject.AddComponent<Rigidbody>();
            wheel = wheelObject.AddComponent<ExampleWheelController>();
            wheel.acceleration = 100;
            wheel.motionVectorRenderer = wheelObject.AddComponent<Renderer>();
        }));
        Host.LoadFirst();
        // The stub hands out property ids by name, so this id matches the one the wheel writes to.
        int motion = Shader.PropertyToID("_MotionAmount");
        Steps(1);
        // Five steps of Up give a motion amount of 0.1. After 100 more the angular speed is 100
        // and the amount sits at its clamp of 0.25; Down drives it to -0.25.
        Steps(5, KeyCode.UpArrow);
        Assert.Equal(0.1f, wheel.motionVectorRenderer.material.GetFloat(motion), 3);
        Steps(100, KeyCode.UpArrow);
        Assert.Equal(100, wheel.GetComponent<Rigidbody>().angularVelocity.magnitude, 3);
        Assert.Equal(0.25f, wheel.motionVectorRenderer.material.GetFloat(motion));
        Steps(100, KeyCode.DownArrow);
        Assert.Equal(-0.25f, wheel.motionVectorRenderer.material.GetFloat(motion));
    }

    [Fact]
    public void ValidatorsTakeDigitsOnly()
    {
        // The digit validator drops the a. The phone validator drops the x and formats the ten
        // digits as (123) 456-7890.
        Assert.Equal("1234", Type(new TMP_DigitValidator(), "12a34"));
        Assert.Equal("(123) 456-7890", Type(new TMP_PhoneNumberValidator(), "123x4567890"));
    }

    /// <summary>
    /// Feeds each character through Validate and keeps only the text built in place; the returned
    /// character is not needed.
    /// </summary>
    static string Type(TMP_InputValidator validator, string typed)
    {
        string text = "";
        int caret = 0;
        foreach (char ch in typed)
        {
            validator.Validate(ref text, ref caret, ch);
        }
        return text;
    }

    [Fact]
    public void FootstepModelStaysOnItsRunnerAndPlaysItsStep()
    {
        Racing();
        var model = Runner(1).transform.Find("Model");
        // An offset of 0.5 on the Model child must be undone within one step, leaving the model at
        // its runner's position.
        model.localPosition = new Vector3(0.5f, 0, 0);
        Steps(1);
        Assert.Equal(Runner(1).transform.position, model.position);
        var foot = model.GetComponent<StayInPlay>();
        // FootSound must start the foot audio source.
        foot.FootSound();
        Assert.True(foot.foot.isPlaying);
    }
}
