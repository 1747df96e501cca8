/*
 * Simulates the closed balancing loop. On every second fixed step it reads the ball position from
 * the board and feeds it to the PID controller and, if enabled, the optimiser. It turns the PID
 * output into servo targets, advances the rate-limited servo model, and tilts the board to the
 * resulting positions. Every changePositionTimeDelta seconds it picks a new random target around
 * the board centre and randomises lighting, materials and obstacles.
 */
using UnityEngine;

public class Ballance : MonoBehaviour
{
    bool doUpdate = true;

    public BoardController boardController;

    public ServoControllerModule servoController;
    public PIDControllerModule pidController;
    public PIDOptimizer pidOptimizer;
    public bool optimizePID;
    public Vector2 targetPos;
    public Vector3 pid;

    Vector2 ballPosition;
    Vector2 ballPosition_previous;

    public float changePositionTimeDelta;
    public float changePositionRadius;
    float timer;

    public Light lightSource;
    public Renderer boardRend;
    public Renderer[] obstaclesRend;
    public GameObject[] obstacles;
    public Renderer ballRend;
    

    void Start()
    {
        servoController = new ServoControllerModule();
        pidController = new PIDControllerModule();
        // The optimiser is created after pidController because its constructor writes the starting
        // gains into it.
        if (optimizePID)
            pidOptimizer = new PIDOptimizer(this);
    }

    void FixedUpdate()
    {
        // only run on every other update because fixedupdate is 2x R-PI framerate
        // this can probably be fixed by setting DisplayClockSpeed device param to higher value through arduino terminal
        // so that Move servos commands are getting send faster and FixedUpdate can run at 60Hz
        if (doUpdate)
            doUpdate = false;
        else {
            doUpdate = true;
            return;
        }

        // Each processed update stands for two fixed steps, so dt is doubled.
        float dt = Time.fixedDeltaTime * 2;

        timer += dt;
        if (timer >= changePositionTimeDelta) {
            timer = 0.0f;

            // Targets are in normalised image coordinates: the centre (0.5, 0.5) plus a random
            // offset of up to changePositionRadius.
            pidController.setTargetValue(Random.insideUnitCircle * changePositionRadius + new Vector2(0.5f,0.5f));
            targetPos.Set(pidController.value_target[0], pidController.value_target[1]);

            RandomizeEnvironment();
        }

        ballPosition = boardController.GetBallPosition();

        pidController.setActualValue(ballPosition);        
        pidController.doupdate(dt);
        if (pidOptimizer != null)
            pidOptimizer.doupdate(dt);

        ballPosition_previous = ballPosition;

        servoController.moveServo(0, Mathf.RoundToInt(pidController.servo.x));
        // The y output is negated, and the board call swaps channels, so servo 1 drives the
        // board's x and servo 0 drives its y.
        servoController.moveServo(1, -Mathf.RoundToInt(pidController.servo.y));
        servoController.doupdate(dt);

        boardController.MoveServos(servoController.servo_actual_pos[1], servoController.servo_actual_pos[0]);
    }


    public void RandomizeEnvironment ()
    {
        ballRend.material.SetFloat("_Glossiness", Random.Range(0.4f, 1.0f));
        ballRend.material.SetFloat("_Metallic", Random.Range(0.4f, 0.8f));

        lightSource.transform.rotation = Quaternion.Euler( Random.Range(50,130), Random.Range(0,360) , 0);
        lightSource.intensity = Random.Range(0.5f, 2.5f);

        // obstaclesRend is indexed with the same i, so it needs at least as many entries as
        // obstacles.
        for (int i=0; i<obstacles.Length; i++) {
            obstacles[i].transform.rotation = Quaternion.Euler(0, Random.Range(0, 360), 0);
            obstaclesRend[i].material.SetColor("_Color", Random.ColorHSV());
        }
    }


}
