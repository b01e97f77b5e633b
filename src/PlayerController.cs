/*
 * Moves the player to the clicked point with a NavMeshAgent and turns it to face that point.
 * Pickups add to counters and score and respawn new pickups. A scroll pickup pauses the game until
 * ScrollUI records a choice, which Update then times for 30 seconds before ResetEffects ends it
 * and places a new scroll.
 */
using UnityEngine;
using UnityEngine.AI;

public class PlayerController : MonoBehaviour
{    
    public GameObject time;
    public HealhScript healhScript;
    public GameObject shield;
    public GameObject health;
    public GameObject scroll;
    public GameObject gem;
    public AudioSource steps;
    public float gems = 0;
    public float packs = 0;
    public float scrolls;
    public float shields = 0;
    public float score = 0;
    public Vector3 min;
    public Vector3 max;
    private Vector3 randvec;
    public bool ScrollChoosing;
    /// <summary>
    /// 0 means no effect, 1 double score and 2 slower health drain.
    /// </summary>
    public int ScrollChoice = 0;
    public bool isScrollActive = false;
    /// <summary>
    /// ScrollUI reads dist to decide whether footsteps should resume.
    /// </summary>
    public int atimer = 0;
    public float stimer = 30;
    public float multiplier = 1f;

    public Camera camera;
    public NavMeshAgent agent;
    RaycastHit hit;
    Animator myAnim;
    private float rotSpeed = 5.0f;
    public float dist;
    
    private Quaternion newRotation;

    // Start is called before the first frame update
    void Start()
    {
        myAnim = GetComponent<Animator>();
        time = GameObject.Find("Time");
        multiplier = 1;
    }

    // Update is called once per frame
    void Update()
    {
 
        // Eases toward the target heading at a rate scaled by frame time, so the turn takes
        // several frames.
        transform.rotation = Quaternion.Slerp(transform.rotation, newRotation, rotSpeed * Time.deltaTime);
        if (Input.GetMouseButtonDown(0))
        {
            if (Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit))
            {
                steps.Play();
                agent.SetDestination(hit.point);
                Vector3 moveDir = hit.point - transform.position;
                newRotation = Quaternion.LookRotation(moveDir,Vector3.up);
                // Zeroing x and z keeps only the component around the vertical axis.
                newRotation.x = 0.0f;
                newRotation.z = 0.0f;
                myAnim.SetBool("isRunning", true);
            }
            
        }

        // Measured against the last clicked point; once within 0.5, the run animation and
        // footsteps stop.
        dist = Vector3.Distance(hit.point, this.transform.position);
        if (dist < 0.5f) {
            myAnim.SetBool("isRunning", false);
            steps.Stop();
        }
        if (isScrollActive == true) {
            stimer -= Time.deltaTime;
            if (ScrollChoice == 1) {
                // Set again on every frame the effect is active; ResetEffects restores 1.
                multiplier = 2;
            }
            if (stimer <= 0) {
                ResetEffects();   
            }
        }
    }

    void ResetEffects() {
        multiplier = 1f;
        isScrollActive = false;
        ScrollChoice = 0;
        // The next scroll appears only here, once the current effect expires, because picking one
        // up spawns no replacement.
        randvec = new Vector3(Random.Range(min.x, max.x),Random.Range(min.y, max.y),Random.Range(min.z, max.z));
        Instantiate(scroll, randvec, Quaternion.identity);
        stimer = 30;
    }
    
    private void OnTriggerEnter(Collider other) {
        if (other.gameObject.tag == "Shield") {
            shields +=1 ;
            // Rewards scale with multiplier, so a gem is worth 250 normally and 500 under choice
            // 1.
            score += 50*multiplier;
            randvec = new Vector3(Random.Range(min.x, max.x),Random.Range(min.y, max.y),Random.Range(min.z, max.z));
            Instantiate(shield, randvec, Quaternion.identity);
            Destroy(other.gameObject);
            FindObjectOfType<AudioManager>().Play("Get");
        }
        if (other.gameObject.tag == "Gem") {
            gems += 1;
            score += 250*multiplier;
            randvec = new Vector3(Random.Range(min.x, max.x),Random.Range(min.y, max.y),Random.Range(min.z, max.z));
            Instantiate(gem, randvec, Quaternion.identity);
            Destroy(other.gameObject);
            FindObjectOfType<AudioManager>().Play("Gem");
        }
        if (other.gameObject.tag == "Health") {
            packs += 1;
            score += 100*multiplier;
            // The replacement health spawns below the ground, and CollectibleShieldScript brings
            // it up after its hidden interval.
            Instantiate(health, new Vector3(1, -2, 1), Quaternion.identity);
            Destroy(other.gameObject);
            FindObjectOfType<AudioManager>().Play("Health");
            // Adds 30 seconds of life capped at 120, so 100 becomes 120 rather than 130.
            healhScript.timer+=30;
            if (healhScript.timer>120) {
                healhScript.timer = 120;
            }
        }
        if (other.gameObject.tag == "Scroll") {
            scrolls+=1;
            score += 100*multiplier;
            Destroy(other.gameObject);
            FindObjectOfType<AudioManager>().Play("Get");
            ScrollChoosing = true;
            // Freezes the game until ScrollUI applies a choice and restores timeScale.
            Time.timeScale = 0;
        }
    }
}
