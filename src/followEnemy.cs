using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;

public class followEnemy : MonoBehaviour {

    public Transform target;

    NavMeshAgent theAgent;
    public float rotateSpeed;

    // Use this for initialization
    void Start () {
        //theAgent initialization
        theAgent = GetComponent<NavMeshAgent>();
    }

    // Update is called once per frame
    void Update () {
        //defines the destination of our NavMeshAgent to be our target(player)
        theAgent.destination = target.transform.position;
        
        // Slerp's t is rotateSpeed * deltaTime, clamped to 1: rotateSpeed 2 at 60 fps turns about
        // 3% of the remaining angle per frame.
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(target.position - transform.position), rotateSpeed * Time.deltaTime);
    }
}
