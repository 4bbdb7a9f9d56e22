using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the host for the tests: the example's scenes, frames and keys.
/// </summary>
static class Play
{
    public static void Menu()
    {
        Scenes.Register();
        Host.LoadFirst();
    }

    /// <summary>
    /// The Race scene, woken, before the countdown ends.
    /// </summary>
    public static void Race()
    {
        Menu();
        Find<MainMenu>("Menu").PlayGame();
        Steps(2);
    }

    /// <summary>
    /// The Race scene once both runners run.
    /// </summary>
    public static void Racing()
    {
        Race();
        Steps(151);
    }

    public static void End()
    {
        Menu();
        SceneManager.LoadScene("End");
        Steps(2);
    }

    public static void Steps(int frames, params KeyCode[] keys)
    {
        for (int i = 0; i < frames; i++)
        {
            Host.Step(keys);
        }
    }

    /// <summary>
    /// Steps frames with the keys held until the condition holds, at most that many.
    /// </summary>
    public static void Until(System.Func<bool> condition, int frames, params KeyCode[] keys)
    {
        for (int i = 0; i < frames && !condition(); i++)
        {
            Host.Step(keys);
        }
    }

    public static T Find<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    public static CharacterController Runner(int player)
    {
        return Find<CharacterController>("Runner" + player);
    }

    public static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 1e-3f, $"expected {expected}, got {actual}");
    }

    public static void MoveX(Component component, float x)
    {
        var position = component.transform.position;
        position.x = x;
        component.transform.position = position;
    }
}
