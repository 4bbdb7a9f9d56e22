/*
 * Runs the end scene: each frame it fades the overlay image from opaque to clear and returns to
 * MainMenu on Space. StartEnd calls player_1_won or player_2_won, which play the win and loss
 * animations, place the winner at position_z_winner and the loser at position_z_looser, and play
 * the matching jingle through AudioPrefix.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SetupEnd : MonoBehaviour
{
    public GameObject player_1;
    public GameObject player_2;

    public float position_z_winner = -7f;
    public float position_z_looser = -5f;
    public AudioPrefix audioQueue;
    public AudioClip jinglePlayer1;
    public AudioClip jinglePlayer2;

    public float fadeInDuration = 1;
    private float fadeInCounter;
    public Image fadeImage;

    void Start()
    {
       

    }


    private void UpdateFadeIn()
    {
        if (fadeInCounter <= fadeInDuration)
        {
            var currentCol = fadeImage.color;
            // Alpha falls linearly: with fadeInDuration 1, a counter of 0.25 gives alpha 0.75.
            currentCol.a = Mathf.Lerp(1, 0, fadeInCounter / fadeInDuration);
            fadeImage.color = currentCol;
            fadeInCounter += Time.deltaTime;
        }
        else
        {
            // After the fade the image is set fully clear rather than left at the last lerped
            // value.
            fadeImage.color = Color.clear;
        }
    }

    private void HandleKeys()
    {
        if(Input.GetKeyDown(KeyCode.Space))
        {
            SceneManager.LoadScene("MainMenu");
        }
    }

    public void Update()
    {
        UpdateFadeIn();
        HandleKeys();
    }


    private void PlayJingle()
    {
        audioQueue.Play();
    }

    public void player_1_won()
    {
        
        player_1.GetComponentInChildren<Animator>().Play("Won");
        player_2.GetComponentInChildren<Animator>().Play("Lost");
        // Each player keeps its own x side, 1 or -1; only z marks winner and loser.
        player_1.transform.position = new Vector3(1f, 0.05f, position_z_winner);
        player_2.transform.position = new Vector3(-1f, 0.05f, position_z_looser);
        audioQueue.clip = jinglePlayer1;

        PlayJingle();
    }

    public void player_2_won()
    {
        
        player_2.GetComponentInChildren<Animator>().Play("Won");
        player_1.GetComponentInChildren<Animator>().Play("Lost");
        player_2.transform.position = new Vector3(-1f, 0.05f, position_z_winner);
        player_1.transform.position = new Vector3(1f, 0.05f, position_z_looser);
        audioQueue.clip = jinglePlayer2;

        PlayJingle();
    }
}
