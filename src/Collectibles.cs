/*
 * Mirrors the player's counters and score into the HUD texts every frame and shows an icon for
 * whichever scroll effect is active.
 */
using UnityEngine.UI;
using UnityEngine;

public class Collectibles: MonoBehaviour
{
    public GameObject Player;
    public PlayerController PlayerScript;
    public Text ShieldText;
    public Text HealthText;
    public Text GemsText;
    public Text PotionText;
    public Text Score;
    public GameObject DOT;
    public GameObject Mult;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Choice 1 is the score multiplier and choice 2 the slower health drain; 0, set when the
        // effect expires, hides both icons.
        if (PlayerScript.ScrollChoice == 1) {
            Mult.SetActive(true);
        }
        if (PlayerScript.ScrollChoice == 2) {
            DOT.SetActive(true);
        }
        if (PlayerScript.ScrollChoice == 0) {
            Mult.SetActive(false);
            DOT.SetActive(false);
        }
        // Counters are floats, so they display through ToString.
        ShieldText.text = PlayerScript.shields.ToString();
        HealthText.text = PlayerScript.packs.ToString();
        PotionText.text = PlayerScript.scrolls.ToString();
        GemsText.text = PlayerScript.gems.ToString();
        Score.text = PlayerScript.score.ToString();
    }
}
