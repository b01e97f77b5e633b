/*
 * Shows the scroll choice panel while PlayerController waits for a choice, and applies the chosen
 * effect when a button is pressed.
 */
using UnityEngine;

public class ScrollUI: MonoBehaviour
{
    public GameObject Player;
    public PlayerController PlayerScript;
    public GameObject sui;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Update still runs at timeScale 0, so the panel can appear during the pause that the
        // scroll pickup starts.
        if(PlayerScript.ScrollChoosing == true) {
            PlayerScript.steps.Stop();
            sui.SetActive(true);
        }
    }
    public void ScrollChoice1() {
        FindObjectOfType<AudioManager>().Play("Release");
        // Makes PlayerController start timing the 30-second effect.
        PlayerScript.isScrollActive = true;
        PlayerScript.ScrollChoice = 1;
        PlayerScript.ScrollChoosing = false;
        sui.SetActive(false);
        // Resumes the game that the scroll pickup paused, and restarts footsteps only if the
        // player has not yet reached its target.
        Time.timeScale = 1;
        if (PlayerScript.dist > 0.5f) {
            PlayerScript.steps.Play();
        }
    }
    public void ScrollChoice2() {
        FindObjectOfType<AudioManager>().Play("Release");
        PlayerScript.isScrollActive = true;
        PlayerScript.ScrollChoice = 2;
        PlayerScript.ScrollChoosing = false;
        sui.SetActive(false);
        Time.timeScale = 1;
        if (PlayerScript.dist > 0.5f) {
            PlayerScript.steps.Play();
        }
    }
}
