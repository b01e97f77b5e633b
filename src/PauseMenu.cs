/*
 * Button handlers for pausing, scene navigation, menu sounds and saving the player name; pausing
 * works by setting timeScale and stopping footsteps.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PauseMenu : MonoBehaviour
{
    [SerializeField] private GameObject pauseMenu;
    public GameObject Player;
    public PlayerController PlayerScript;
    public Text input;
    public AudioSource music;

    // Start is called before the first frame update
    void Start()
    {
        music.Play();
    }

    public void pause() {
        PlayerScript.steps.Stop();
        pauseMenu.SetActive(true);
        Time.timeScale = 0;
    }
    public void resume() {
        // Footsteps resume only if the player is still at least 0.5 from its destination, the same
        // threshold PlayerController uses to stop them.
        if (PlayerScript.dist > 0.5f) {
            PlayerScript.steps.Play();
        }
        
        pauseMenu.SetActive(false);
        Time.timeScale = 1;
    }

    public void pauses() {
        music.Stop();
    }
    public void plays() {
        music.Play();
    }
    public void SGame() {
        // Scene navigation follows build order: next index starts the game, the same index
        // restarts it, and the previous index returns to the menu.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex+1);
    }
    public void RGame() {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
    public void EGame() {
        Application.Quit();
    }
    public void Mmenu() {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex-1);
    }
    public void click() {
        FindObjectOfType<AudioManager>().Play("Click");
    }
    public void release() {
        FindObjectOfType<AudioManager>().Play("Release");
    }
    public void hover() {
        FindObjectOfType<AudioManager>().Play("Hover");
    }

    public void edit()
    {
        // Saves the name that HighScore reads.
        PlayerPrefs.SetString("Name", input.text);
    }
}
