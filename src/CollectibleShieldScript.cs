/*
 * Keeps a spinning pickup in play by moving it to a random point in a fixed box whenever it
 * touches a "House" collider. A "Health"-tagged pickup also cycles on htimer and rtimer between
 * hidden below ground and respawned in that box, with teleported making sure it is hidden only
 * once per cycle.
 */
using UnityEngine;

public class CollectibleShieldScript : MonoBehaviour
{
    public GameObject shieldObj;
    public Collider col;
    public Vector3 min;
    public Vector3 max;
    private Vector3 randvec;
    private bool teleported;
    public float htimer = 1f;
    public float rtimer = 1f;

    // Start is called before the first frame update
    void Start()
    {
        // Other pickups keep rtimer at 1, but it never runs down for them because their htimer is
        // never decremented.
        if (shieldObj.tag == "Health") {
            rtimer = 30f;
        }

        // The box spans x -25 to 33 and z 2 to 37 at a fixed height of 2; these locals are used
        // instead of the min and max fields.
        Vector3 min = new Vector3(-25, 2, 2);
        Vector3 max = new Vector3(33, 2, 37);
        randvec = new Vector3(Random.Range(min.x, max.x),Random.Range(min.y, max.y),Random.Range(min.z, max.z));
    }

    /// <summary>
    /// Runs on every physics step of contact, so a pickup still inside a house keeps rerolling its
    /// position until it lands clear.
    /// </summary>
    private void OnTriggerStay(Collider other) {
        if (other.gameObject.tag == "House") {
            Vector3 min = new Vector3(-25, 2, 2);
            Vector3 max = new Vector3(33, 2, 37);
            randvec = new Vector3(Random.Range(min.x, max.x),Random.Range(min.y, max.y),Random.Range(min.z, max.z));
            transform.position = randvec;

            Debug.Log("respawned");
            Debug.Log(randvec);
        }
        if (other.gameObject.tag == "Spawn") {
            teleported = true;
        }
    }

    private void OnTriggerEnter(Collider other) {
        if (other.gameObject.tag == "House") {
            Vector3 min = new Vector3(-25, 2, 2);
            Vector3 max = new Vector3(33, 2, 37);
            randvec = new Vector3(Random.Range(min.x, max.x),Random.Range(min.y, max.y),Random.Range(min.z, max.z));
            transform.position = randvec;

            Debug.Log("respawned");
            Debug.Log(randvec);
        }      
    }

    // Update is called once per frame
    void Update()
    {
        if (shieldObj.tag == "Health" && htimer >= 0) {
            htimer -= Time.deltaTime;
        }
        // Example for a Health pickup: htimer starts at 1 and reaches 0 after about a second, the
        // pickup drops to (0, -2, 0), and rtimer's 30 seconds start counting.
        if (htimer <= 0) {
            rtimer -= Time.deltaTime;
            if (teleported == false) {
            transform.position = new Vector3(0, -2, 0);
            teleported = true;
            }
        }
        if (rtimer <= 0) {
            Vector3 min = new Vector3(-25, 2, 2);
            Vector3 max = new Vector3(33, 2, 37);
            randvec = new Vector3(Random.Range(min.x, max.x),Random.Range(min.y, max.y),Random.Range(min.z, max.z));
            transform.position = randvec;

            Debug.Log("respawned");
            Debug.Log(randvec);

            // Restarts the cycle of 30 seconds visible followed by 30 seconds hidden.
            teleported = false;
            htimer = 30f;
            rtimer = 30f;
        }
        // Scaled by timeScale, so the spin stops while the game is paused.
        transform.Rotate(0, 0.6f*Time.timeScale, 0, Space.Self);
    }
}
