/*
 * Fills the end screen at scene start with the saved player name, the stored high score and the
 * current score.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.AI;

public class HighScore : MonoBehaviour
{
    public Text nname;
    public Text hname;
    public Text score;
    public Text highScore;
    public GameObject Player;
    public PlayerController PlayerScript;

    // Start is called before the first frame update
    void Start()
    {
        // "CLEC" is shown when no name has been saved through PauseMenu.edit.
        nname.text = PlayerPrefs.GetString("Name", "CLEC");
        highScore.text = PlayerPrefs.GetFloat("HighScore",0).ToString();
        score.text = PlayerScript.score.ToString();
    }
}
