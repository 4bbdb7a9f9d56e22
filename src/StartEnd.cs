/*
 * Links the race to the End scene. At Start it survives scene loads, hooks DeathTrigger and begins
 * loading End without activating it. A killed runner sets the winner to the other player and
 * starts a fade to opaque; when the fade ends the scene may activate, and once the main camera
 * carries SetupEnd this object reports the winner and destroys itself.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StartEnd : MonoBehaviour
{
    public DeathTrigger deathTrigger;
    public float FadeOutDuration = 1;
    public GameObject player_1;
    public GameObject player_2;
    public int who_won;

    private AsyncOperation loadEndSceneOperation;
    private float FadeOutCounter;
    private bool isFading;
    public Image fadeOutImage;

    void Start()
    {
        DontDestroyOnLoad(this.gameObject);
        deathTrigger.RunnerKilled += RunnerKilled;
        loadEndSceneOperation =  SceneManager.LoadSceneAsync("End",LoadSceneMode.Single);
        loadEndSceneOperation.allowSceneActivation = false;
        FadeOutCounter = 0;
    }

    public void RunnerKilled(GameObject killedRunner)
    {
        // Killing player_1 makes player 2 the winner; any other killed object counts as player 1
        // winning.
        if (killedRunner == player_1)
        {
            who_won = 2;
        }
        else
        {
            who_won = 1;
        }
        TransitToEndScene();
    }


    public void TransitToEndScene()
    {
        isFading = true;
    }

    private void UpdateFadeOut()
    {
        if (isFading && FadeOutCounter <= FadeOutDuration)
        {
            // Opacity grows linearly: FadeOutDuration 1 and a counter of 0.5 give alpha 0.5.
            var currentOpa = Mathf.Lerp(0, 1, FadeOutCounter / FadeOutDuration);
            Color newCol = fadeOutImage.color;
            newCol.a = currentOpa;
            fadeOutImage.color = newCol;
            FadeOutCounter += Time.deltaTime;
        }
        else if (isFading)
        {
            // Until this is set, the preloaded End scene waits and is not shown.
            loadEndSceneOperation.allowSceneActivation = true;
        }
    }

    private void DestroyMySelfWhenInEndScene()
    {
        // SetupEnd is found only after the End scene has become active, so before that the check
        // fails each frame and nothing happens.
        if (Camera.main.GetComponent<SetupEnd>())
        {
            if (who_won == 1)
            {
                Camera.main.GetComponent<SetupEnd>().player_1_won();
            }
            else
            {
                Camera.main.GetComponent<SetupEnd>().player_2_won();
            }
            Destroy(this.gameObject);
        }
    }

    public void Update()
    {
        UpdateFadeOut();
        DestroyMySelfWhenInEndScene();
    }
}
