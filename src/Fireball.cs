using UnityEngine;

public class Fireball : MonoBehaviour {

    public Vector3 Dest;
    public float Speed = 5;
    public float EndTime = 20;

    private Transform m_Trans;

	// Use this for initialization
	void Start () {
        m_Trans = GetComponent<Transform>();

        // Velocity is set once. A Dest equal to the start position gives zero velocity.
        GetComponent<Rigidbody>().velocity = (Dest - m_Trans.position).normalized * Speed;


    }
	
	// Update is called once per frame
	void Update () {
        // Uses scaled time, so the countdown stops while the game is paused.
        EndTime -= Time.deltaTime;
        if (EndTime < 0) {
            Destroy(gameObject);
        }

    }
}
