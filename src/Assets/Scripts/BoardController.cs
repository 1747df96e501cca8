using UnityEngine;

public class BoardController : MonoBehaviour
{
    const float anglePerPWM = 10.596f;    // 0.5 PWM unit represents ~10.596 degrees

    public ConfigurableJoint boardJoint;
    public Vector3 boardTargetAngle;
    public Vector3 boardAngleLimits;    // in degrees
    public Vector2Int servos;   // from -1000 to 1000
    public GameObject ball;
    public GameObject board;
    public GameObject[] corners;
    public Camera sourceCamera;

    public CommunicationManager communicationManager;

    private void Start() {
        Time.fixedDeltaTime = 0.0125f;  // 80FPS doesn't work, can't use 90FPS
        Time.maximumDeltaTime = 1.0f;

        Screen.SetResolution(800, 800, false);
    }

    public void MoveServos(int x, int y)
    {
        x = Mathf.Clamp(x, -1000, 1000);
        y = Mathf.Clamp(y, -1000, 1000);

        Vector3 targetAngle = boardTargetAngle;
        // Maps ±1000 to ±anglePerPWM degrees. E.g. x = 500 gives -0.001 × 500 × 10.596 = -5.298°
        // about x.
        targetAngle.x = -0.001f * x * anglePerPWM;
        targetAngle.z = 0.001f * y * anglePerPWM;
        boardTargetAngle = targetAngle;

        // Clamp first, so the joint never receives an angle beyond boardAngleLimits.
        LimitTargetAngle();
        ApplyTargetAngle();
    }

    private void LimitTargetAngle()
    {
        Vector3 targetAngle = boardTargetAngle;
        targetAngle.x = Mathf.Clamp(targetAngle.x, -boardAngleLimits.x, boardAngleLimits.x);
        targetAngle.y = Mathf.Clamp(targetAngle.y, -boardAngleLimits.y, boardAngleLimits.y);
        targetAngle.z = Mathf.Clamp(targetAngle.z, -boardAngleLimits.z, boardAngleLimits.z);
        boardTargetAngle = targetAngle;
    }

    private void ApplyTargetAngle()
    {
        boardJoint.targetRotation = Quaternion.Euler(boardTargetAngle);
    }

    public Vector2 GetBallPosition()
    {
        // position of ball in board's localspace
        Vector3 localPos = board.transform.InverseTransformPoint(ball.transform.position) * 5.44f;

        // now i want image coordinates (x from 0-1, y from 0-1) without z axis (so i can get some by multiplying by correct distance and angle)
        // x is just localpos.x, but y on image is actually Z in unity, so getting y part of an image involves z pos!
        // < 0.0f, 1.0f > --> <0.0f, 1.0f> range
        Vector2 posInImage = new Vector2(localPos.x + 0.5f, localPos.z + 0.5f);
        posInImage.y = 1 - posInImage.y;

        // add noise that emulates camera noise
        posInImage += Random.insideUnitCircle * 0.003f;

        // A position outside the 0–1 image range returns (-666, -666) as an off-board marker.
        if (posInImage.x > 1.0f || posInImage.x < 0.0f || posInImage.y > 1.0f || posInImage.y < 0.0f)
            return new Vector2(-666, -666);

        return posInImage;
    }

    public Vector2[] GetCornersPositions ()
    {
        Vector2[] cornPos = new Vector2[4];
        for (int i=0; i<4; i++) {
            // Viewport y grows upward, so it is flipped to match the image coordinates used for
            // the ball.
            Vector2 posInImage = sourceCamera.WorldToViewportPoint(corners[i].transform.position);
            posInImage.y = 1 - posInImage.y;
            posInImage += Random.insideUnitCircle * 0.002f;
            cornPos[i] = posInImage; 
        }
        return cornPos;
    }

    public void RespawnBall (Vector2 pos)
    {
        // Levels the board before placing the ball.
        MoveServos(0, 0);
        pos *= 0.95f;
        ball.transform.position = new Vector3(pos.x, 0.15f, pos.y);
    }

    bool even = false;
    /// <summary>
    /// Like Ballance, this acts on only every second fixed step.
    /// </summary>
    void FixedUpdate()
    {
        if (even) {
            even = false;
            return;
        }
        else
            even = true;

        // Applies the latest servo values parsed from the Python replies, then publishes ball and
        // corner positions for the next request.
        Vector2Int servos = communicationManager.GetServos();
        MoveServos(servos.x, servos.y);

        communicationManager.SetBallPosition(GetBallPosition());
        communicationManager.SetCornersPositions(GetCornersPositions());
    }
}
