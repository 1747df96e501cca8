/*
 * xUnit tests that build the scene through Program.LinkScene and drive its components by hand.
 * They send Unity message names such as Awake, Start and Update, and set the static Input fields,
 * instead of running a game loop. The tests cover board tilt, ball and corner tracking, respawn,
 * drawing and deleting obstacles, resetting a fallen ball, cross-thread callbacks and window
 * setup. The two LinkScene arguments set the ball's start offset in x and z.
 */
using System;
using System.Threading;
using UnityEngine;
using Xunit;

public class SceneTests
{
    /// <summary>
    /// Checks each component on its own with xUnit's tolerance overload, so a tolerance of 0
    /// demands an exact match.
    /// </summary>
    static void AssertNear(Vector2 expected, Vector2 actual, float tolerance)
    {
        Assert.Equal(expected.x, actual.x, tolerance);
        Assert.Equal(expected.y, actual.y, tolerance);
    }

    [Fact]
    public void BoardTiltsByClampedLimitedServosAndTracksBallAndCorners()
    {
        BoardController boardController = Program.LinkScene(0.03f, -0.02f);
        boardController.gameObject.SendMessage("Start");
        Assert.Equal(0.0125f, Time.fixedDeltaTime);
        Assert.Equal(1.0f, Time.maximumDeltaTime);
        Assert.Equal(800, Screen.width);
        Assert.Equal(800, Screen.height);

        // The z limit of 5 caps the -1000 servo request at -5 degrees. Only x, z and w are
        // compared below.
        boardController.boardAngleLimits = new Vector3(20, 0, 5);
        boardController.MoveServos(2000, -1000);
        Quaternion expected = Quaternion.Euler(-10.596f, 0, -5);
        Quaternion actual = boardController.boardJoint.targetRotation;
        Assert.Equal(expected.x, actual.x, 0.00001f);
        Assert.Equal(expected.z, actual.z, 0.00001f);
        Assert.Equal(expected.w, actual.w, 0.00001f);

        // The ball's offset (0.03, -0.02) is expected at 0.5 + 0.03 * 5.44 = 0.6632 and 0.5 + 0.02
        // * 5.44 = 0.6088. The sign of the second axis flips.
        AssertNear(new Vector2(0.5f + 0.03f * 5.44f, 0.5f + 0.02f * 5.44f), boardController.GetBallPosition(), 0.0031f);
        boardController.ball.transform.position = new Vector3(0.1f, 0.02f, 0);
        // At x = 0.1 the ball is expected to give the exact sentinel (-666, -666).
        AssertNear(new Vector2(-666, -666), boardController.GetBallPosition(), 0);

        // the camera looks down from 0.25 over corners at +-0.092, with a 60 degree field of view
        float corner = 0.5f - 0.092f / (0.25f * (float)Math.Tan(Math.PI / 6)) / 2;
        // With tan 30 ≈ 0.577, corner ≈ 0.5 - 0.6375 / 2 ≈ 0.181. Only the opposite entries 0 and
        // 2 are checked.
        Vector2[] corners = boardController.GetCornersPositions();
        AssertNear(new Vector2(corner, corner), corners[0], 0.0021f);
        AssertNear(new Vector2(1 - corner, 1 - corner), corners[2], 0.0021f);

        boardController.RespawnBall(new Vector2(0.04f, -0.02f));
        Vector3 respawned = boardController.ball.transform.position;
        // The expected x and z are 0.95 times the requested (0.04, -0.02), at height 0.15.
        AssertNear(new Vector2(0.038f, -0.019f), new Vector2(respawned.x, respawned.z), 0.00001f);
        Assert.Equal(0.15f, respawned.y);
    }

    /// <summary>
    /// Buttons go back to -1 after the Update, so a press or release counts for this one frame
    /// only.
    /// </summary>
    static void MouseFrame(GameObject camera, float x, int buttonDown, int buttonUp)
    {
        Input.mousePosition = new Vector3(x, 128, 0);
        Input.buttonDown = buttonDown;
        Input.buttonUp = buttonUp;
        camera.SendMessage("Update");
        Input.buttonDown = Input.buttonUp = -1;
    }

    [Fact]
    public void DragOnBoardLeavesStretchedObstacleAndRightClickDestroysIt()
    {
        GameObject camera = Program.LinkScene(0, 0).sourceCamera.gameObject;
        camera.SendMessage("Awake");
        camera.SendMessage("Start");
        MouseFrame(camera, 64, 0, -1);
        MouseFrame(camera, 192, -1, -1);
        MouseFrame(camera, 192, -1, 0);
        // The cursor moves after the release, yet the asserts below still expect the 64 to 192
        // span.
        MouseFrame(camera, 160, -1, -1);

        // pixels 64 and 192 of 256 hit the board's top, 0.245 below the camera, at x = -+0.245 * tan 30 / 2
        GameObject obstacle = GameObject.scene[GameObject.scene.Count - 1];
        Assert.Equal("Obstacle(Clone)", obstacle.name);
        Assert.Equal(0, obstacle.transform.position.x, 0.0001f);
        Assert.Equal(1, (obstacle.transform.rotation * Vector3.forward).x, 0.0001f);
        // The hit points lie at -+0.0707, so the obstacle is centred at 0, points along x and is
        // 0.1414 long.
        Assert.Equal(0.245f * (float)Math.Tan(Math.PI / 6), obstacle.transform.localScale.z, 0.0001f);

        // Button 1 pressed at the centre pixel is expected to remove the obstacle.
        MouseFrame(camera, 128, 1, -1);
        Assert.DoesNotContain(obstacle, GameObject.scene);
    }

    [Fact]
    public void FallenBallGoesBackToItsStartStopped()
    {
        GameObject ball = Program.LinkScene(0.03f, -0.02f).ball;
        ball.SendMessage("Start");
        ball.transform.position = new Vector3(0.2f, -0.4f, 0);
        ball.SendMessage("Update");
        Assert.Equal(new Vector3(0.2f, -0.4f, 0), ball.transform.position);

        ball.transform.position = new Vector3(0.2f, -0.6f, 0);
        ball.GetComponent<Rigidbody>().velocity = new Vector3(0, -2, 0);
        ball.SendMessage("Update");
        // At y -0.6 the ball goes back to its start: x 0.03 and z -0.02 from LinkScene, y 0.02,
        // with zero velocity.
        Assert.Equal(new Vector3(0.03f, 0.02f, -0.02f), ball.transform.position);
        Assert.Equal(Vector3.zero, ball.GetComponent<Rigidbody>().velocity);
    }

    [Fact]
    public void CallbacksQueuedFromAnotherThreadRunOnceOnTheNextUpdate()
    {
        GameObject camera = Program.LinkScene(0, 0).sourceCamera.gameObject;
        camera.SendMessage("Awake");
        int runs = 0, thread = 0;
        Thread other = new Thread(() => InvokePump.Instance.Invoke(() => { runs++; thread = Environment.CurrentManagedThreadId; }));
        other.Start();
        // Join makes sure the callback was queued, so the zero count proves it did not run on the
        // other thread.
        other.Join();
        Assert.Equal(0, runs);
        camera.SendMessage("Update");
        Assert.Equal(1, runs);
        Assert.Equal(Environment.CurrentManagedThreadId, thread);
        // A second Update must not run the callback again.
        camera.SendMessage("Update");
        Assert.Equal(1, runs);
    }

    [Fact]
    public void WindowTakesTargetResolutionAt60FramesASecond()
    {
        GameObject camera = Program.LinkScene(0, 0).sourceCamera.gameObject;
        // Set before Start, which applies the resolution.
        camera.GetComponent<SetResolution>().targetResolution = new Vector2Int(640, 360);
        camera.SendMessage("Start");
        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal(640, Screen.width);
        Assert.Equal(360, Screen.height);
    }
}
