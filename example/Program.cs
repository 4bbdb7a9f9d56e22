using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The start: plays the engine's part. Each line of standard input is one step: key names held
// (Space, Z, UpArrow...), a number of frames to hold them (1 by default), or a menu button to
// click (Play, Quit). A status line follows each step; the game ends at end of input or on Quit.
CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
bool quit = false;
Application.quitting += () => quit = true;
Scenes.Register();
Host.LoadFirst();
Console.WriteLine(Status());

string line;
while (!quit && (line = Console.ReadLine()) != null)
{
    var keys = new List<KeyCode>();
    int frames = 1;
    var menu = GameObject.Find("Menu")?.GetComponent<MainMenu>();
    foreach (var word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
    {
        if (int.TryParse(word, out int count))
        {
            frames = count;
        }
        else if ((word == "Play" || word == "Quit") && menu == null)
        {
            Console.WriteLine("No menu in this scene");
        }
        else if (word == "Play")
        {
            menu.PlayGame();
        }
        else if (word == "Quit")
        {
            menu.QuitGame();
        }
        else if (Enum.TryParse(word, out KeyCode key))
        {
            keys.Add(key);
        }
        else
        {
            Console.WriteLine("Unknown key: " + word);
        }
    }
    for (int i = 0; i < frames && !quit; i++)
    {
        Host.Step(keys.ToArray());
    }
    Console.WriteLine(Status());
}

static string Status()
{
    var status = $"frame {Host.frame} {SceneManager.GetActiveScene().name}";
    var race = GameObject.Find("RaceManager")?.GetComponent<RaceManager>();
    var setup = Camera.main?.GetComponent<SetupEnd>();
    if (race != null)
    {
        status += $" | {race.CurrentState} {race.StartRacingCounter:F2}";
        for (int i = 0; i < 2; i++)
        {
            var runner = race.racers[i];
            var power = runner.GetComponent<PowerBag>().currentPower;
            var indicator = race.offscreenIndicators[i].gameObject;
            status += $" | p{i + 1} {runner.GetComponent<CharacterController>().currentState} {runner.transform.position}"
                + $" power {(power == null ? "-" : power.name)} hud {GameObject.Find("Hud" + (i + 1)).GetComponent<Image>().sprite.texture.name}"
                + $" malus {runner.GetComponent<MalusAdaptor>().MalusMultiplicator:F2}"
                + $" indicator {(indicator.activeSelf ? indicator.transform.position.ToString() : "off")}";
        }
        var rooms = GameObject.Find("Rooms").transform;
        var roomsX = Enumerable.Range(0, rooms.childCount).Select(i => rooms.GetChild(i).position.x.ToString("F0"));
        GameObject.Find("MusicManager").GetComponent<MusicManager>().mixer.GetFloat("StressLayerVolume", out float stress);
        status += $" | camera {Camera.main.transform.position.x:F2} | rooms {string.Join(",", roomsX)} | stress {stress:F1}"
            + $" | fade {GameObject.Find("FadeOut").GetComponent<Image>().color.a:F2}";
    }
    else if (setup != null)
    {
        foreach (var player in new[] { setup.player_1, setup.player_2 })
        {
            status += $" | {player.name} {player.GetComponentInChildren<Animator>().state ?? "-"} {player.transform.position}";
        }
        var playing = UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(source => source.isPlaying).Select(source => $"{source.clip.name} {source.time:F2}");
        status += $" | playing {string.Join(", ", playing)} | fade {setup.fadeImage.color.a:F2}";
    }
    return status;
}
