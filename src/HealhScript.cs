/*
 * Runs the player's life as a countdown from 120 seconds, drawing it as one of twelve sprites, and
 * ends the run at zero by saving the high score, showing Dui and freezing time.
 */
using UnityEngine.UI;
using UnityEngine;

public class HealhScript: MonoBehaviour
{
    public GameObject Player;
    public PlayerController PlayerScript;
    public GameObject Dui;
    public Image ui;
    public Sprite h1;
    public Sprite h2;
    public Sprite h3;
    public Sprite h4;
    public Sprite h5;
    public Sprite h6;
    public Sprite h7;
    public Sprite h8;
    public Sprite h9;
    public Sprite h10;
    public Sprite h11;
    public Sprite h12;
    public Sprite h0;
    public float timer = 120;

    void Awake()
    {
        // Resets timeScale because game over leaves it at 0, and a reloaded scene would otherwise
        // stay frozen.
        Time.timeScale = 1;
    }

    // Update is called once per frame
    void Update()
    {
        // The clock stops while a scroll is being chosen, and stops decreasing once it drops below
        // zero.
        if (timer >= 0 && !PlayerScript.ScrollChoosing)
            {
                if (PlayerScript.ScrollChoice <= 1) {
                    timer -= Time.deltaTime;
                }
                if (PlayerScript.ScrollChoice == 2) {
                    // Scroll choice 2 halves the drain, so 10 real seconds cost only 5.
                    timer -= Time.deltaTime/2;
                }
                
            }
        // Each sprite covers a 10-second band, so a timer of 57.3 shows h6; between 0 and 1, and
        // at exactly 120, the sprite stays as it was.
        if (timer >= 110f && timer < 120f) {
            ui.sprite = h12;
        }
        if (timer >= 100f && timer < 110f) {
            ui.sprite = h11;
        }
        if (timer >= 90f && timer < 100f) {
            ui.sprite = h10;
        }
        if (timer >= 80f && timer < 90f) {
            ui.sprite = h9;
        }
        if (timer >= 70f && timer < 80f) {
            ui.sprite = h8;
        }
        if (timer >= 60f && timer < 70f) {
            ui.sprite = h7;
        }
        if (timer >= 50f && timer < 60f) {
            ui.sprite = h6;
        }
        if (timer >= 40f && timer < 50f) {
            ui.sprite = h5;
        }
        if (timer >= 30f && timer < 40f) {
            ui.sprite = h4;
        }
        if (timer >= 20f && timer < 30f) {
            ui.sprite = h3;
        }
        if (timer >= 10f && timer < 20f) {
            ui.sprite = h2;
        }
        if (timer >= 1f && timer < 10f) {
            ui.sprite = h1;
        }
        if (timer <= 0) {
            PlayerScript.steps.Stop();
            // The stored value changes only when the current score beats it; a missing key reads
            // as 0.
            if (PlayerPrefs.GetFloat("HighScore",0) < PlayerScript.score)
            {
                PlayerPrefs.SetFloat("HighScore", PlayerScript.score);
            }
            Dui.SetActive(true);
            ui.sprite = h0;
            Time.timeScale = 0;
        }
    }
}
