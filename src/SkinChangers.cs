/*
 * Lets the player cycle the character material through four slots and save the choice under "Skin"
 * in PlayerPrefs.
 */
using UnityEngine;

public class SkinChangers : MonoBehaviour
{
    public SkinnedMeshRenderer rend;
    public Material[] material;
    public int x;

    // Start is called before the first frame update
    void Start()
    {
        rend = GetComponent<SkinnedMeshRenderer>();
        rend.enabled = true;
        x = PlayerPrefs.GetInt("Skin", 0);
        // material needs at least four entries, because x runs from 0 to 3.
        rend.sharedMaterial = material[x];
    }
    void Update() {
        // Reapplied every frame, so a switch takes effect on the next frame.
        rend.sharedMaterial = material[x];
        Debug.Log(x);
    }

    public void upload() {
        PlayerPrefs.SetInt("Skin", x);
    }

    public void switchr() {
        // Wraps around: 3 goes to 0 here, and switchl takes 0 to 3.
        if (x < 3) {
            x += 1;
        }
        else {
            x=0;
        }
    }
    public void switchl() {
        if (x > 0) {
            x -=1 ;
        }
        else {
            x=3;
        }
    
    }
    
}
