/*
 * Records the ball's starting position and, whenever the ball falls below thresholdY, moves it
 * back there with zero velocity.
 */
using UnityEngine;

public class BallRespawner : MonoBehaviour
{
    public Vector3 SpawnPos;
    public float thresholdY;

    private void Start() {
        SpawnPos = this.transform.position;
    }

    void Update()
    {
        if (this.transform.position.y < thresholdY) {
            this.transform.position = SpawnPos;
            this.GetComponent<Rigidbody>().velocity = Vector3.zero;
        }
    }
}
