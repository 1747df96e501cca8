// Plays the Unity engine's part, and no more: builds a scene in code, as a scene file would, then sends its
// scripts Awake, Start, each frame FixedUpdate, Update and OnPostRender, and OnDestroy at the end.
// Scenes: link [x z] (the default), ballance [x z], optimize [x z], hello; x and z place the ball on the board.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Picks the scene by the first argument; x and z are read only when both are given, so with a
    /// lone second argument the defaults 0.03 and -0.02 stay.
    /// </summary>
    public static void Main(string[] args)
    {
        string scene = args.Length > 0 ? args[0] : "link";
        // Parsed with the invariant culture, so a point is the decimal mark whatever the machine's
        // locale; text that is no number throws before any scene is built.
        float x = args.Length > 2 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 0.03f;
        float z = args.Length > 2 ? float.Parse(args[2], CultureInfo.InvariantCulture) : -0.02f;

        if (scene == "hello") {
            HelloScene();
            Play(2, () => { });
        }
        else if (scene == "link") {
            BoardController boardController = LinkScene(x, z);
            CommunicationManager communicationManager = boardController.communicationManager;
            // Captured once here; the lambda runs about once a simulated second for the 5 seconds.
            Play(5, () => {
                Vector2Int servos = communicationManager.GetServos();
                Console.WriteLine("ball " + communicationManager.GetBallPosition() + "  servos " + servos.x + " " + servos.y
                    + "  joint angles " + boardController.boardTargetAngle.x + " " + boardController.boardTargetAngle.z);
            });
        }
        else {
            // Every other scene name, not only ballance, builds this scene; only optimize turns on
            // optimizePID.
            Ballance ballance = BallanceScene(x, z);
            ballance.optimizePID = scene == "optimize";
            if (ballance.optimizePID) {
                Begin();
                // Unpaced and with no time limit: frames run back to back until ballance.enabled
                // turns false.
                while (ballance.enabled)
                    Frame();
                Send("OnDestroy");
                Console.WriteLine("best gains (KP, KI, KD, error) = " + ballance.pidOptimizer.bestFound);
            }
            else
                Play(5, () => Console.WriteLine("target " + ballance.targetPos.ToString("0.000")
                    + "  ball " + ballance.boardController.GetBallPosition().ToString("0.000")
                    + "  servos " + ballance.servoController.servo_actual_pos[0] + " " + ballance.servoController.servo_actual_pos[1]));
        }
    }

    public static void Send(string message)
    {
        // ToArray copies the list first, so a script that makes or destroys objects during the
        // message doesn't break the loop; objects made meanwhile get the message only from the
        // next Send.
        foreach (GameObject go in GameObject.scene.ToArray())
            go.SendMessage(message);
    }

    // the camera renders one frame before Start, as PythonCommunicator reads the frame at once
    public static void Begin()
    {
        // Each object gets Awake before any gets Start, as in Unity.
        Send("Awake");
        Send("OnPostRender");
        Send("Start");
    }

    public static void Frame()
    {
        // One FixedUpdate per Update, so each frame is exactly one fixed step of
        // Time.fixedDeltaTime.
        Send("FixedUpdate");
        Send("Update");
        Send("OnPostRender");
    }

    // frames paced at Time.fixedDeltaTime, with a report once a second
    static void Play(float seconds, Action report)
    {
        Begin();
        Stopwatch clock = Stopwatch.StartNew();
        // Time.fixedDeltaTime is read again on each pass, so a script that changes it in Start
        // sets the pace; at 0.02 and 5 seconds this is about 250 frames.
        for (int frame = 1; frame * Time.fixedDeltaTime <= seconds; frame++) {
            Frame();
            // Every RoundToInt(1 / step) frames: 50 at 0.02, so once a simulated second.
            if (frame % Mathf.RoundToInt(1 / Time.fixedDeltaTime) == 0)
                report();
            // Milliseconds the schedule is ahead of the wall clock: at frame 50 with a 0.02 step
            // the target is 1000, so 900 ms elapsed gives a 100 ms sleep; when behind, frames run
            // without sleeping until they catch up.
            int ahead = (int)(frame * Time.fixedDeltaTime * 1000 - clock.ElapsedMilliseconds);
            if (ahead > 0)
                Thread.Sleep(ahead);
        }
        Send("OnDestroy");
    }

    static GameObject Make(string name, Vector3 position, Vector3 scale)
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        go.transform.localScale = scale;
        return go;
    }

    // the board and its joint, the ball at (x, z) on it, its four corners and a camera above looking down
    static BoardController BoardScene(float x, float z)
    {
        // Empties the static scene, so building a scene a second time, as the tests do, starts
        // fresh.
        GameObject.scene.Clear();
        GameObject board = Make("Board", Vector3.zero, new Vector3(1, 0.01f, 1));
        board.tag = "Board";
        // Layers are numbered in order of first use, so Board gets the same number wherever it is
        // asked for.
        board.layer = LayerMask.NameToLayer("Board");
        board.AddComponent<Collider>();
        board.AddComponent<Renderer>();
        BoardController boardController = board.AddComponent<BoardController>();
        boardController.board = board;
        boardController.boardJoint = board.AddComponent<ConfigurableJoint>();
        boardController.boardAngleLimits = new Vector3(10, 0, 10);

        boardController.ball = Make("Ball", new Vector3(x, 0.02f, z), Vector3.one * 0.04f);
        boardController.ball.AddComponent<Rigidbody>();
        boardController.ball.AddComponent<Renderer>();
        boardController.ball.AddComponent<BallRespawner>().thresholdY = -0.5f;

        boardController.corners = new GameObject[4];
        for (int i = 0; i < 4; i++)
            boardController.corners[i] = Make("Corner" + i, new Vector3(i == 0 || i == 3 ? -0.092f : 0.092f, 0, i < 2 ? 0.092f : -0.092f), Vector3.one);

        GameObject camera = Make("Main Camera", new Vector3(0, 0.25f, 0), Vector3.one);
        camera.tag = "MainCamera";
        // A 90 degree turn about x points forward (+z) down -y, so the camera looks straight down
        // at the board 0.25 above it.
        camera.transform.rotation = Quaternion.Euler(90, 0, 0);
        boardController.sourceCamera = camera.AddComponent<Camera>();
        return boardController;
    }

    public static BoardController LinkScene(float x, float z)
    {
        BoardController boardController = BoardScene(x, z);
        GameObject camera = boardController.sourceCamera.gameObject;

        CommunicationManager communicationManager = new GameObject("Communication").AddComponent<CommunicationManager>();
        communicationManager.boardController = boardController;
        boardController.communicationManager = communicationManager;

        ScreenshotManager screenshotManager = camera.AddComponent<ScreenshotManager>();
        // 256 gives a 256 by 256 frame, which the link test checks at 3 bytes a pixel.
        screenshotManager.resolution = 256;
        screenshotManager.sourceCamera = boardController.sourceCamera;
        screenshotManager.communicationManager = communicationManager;

        // the prefab is an asset, not a scene object
        GameObject obstacle = Make("Obstacle", Vector3.zero, new Vector3(0.01f, 0.03f, 0.01f));
        obstacle.tag = "Obstacle";
        obstacle.layer = LayerMask.NameToLayer("Obstacles");
        obstacle.AddComponent<Collider>();
        // Taken out of the scene, it gets no messages and no raycast hits; Instantiate still
        // copies its tag, layer, scale and Collider.
        GameObject.scene.Remove(obstacle);
        InteractiveObstaclesManager obstaclesManager = camera.AddComponent<InteractiveObstaclesManager>();
        obstaclesManager.obstaclePrefab = obstacle;
        obstaclesManager.obstaclePlacementParent = boardController.board.transform;

        camera.AddComponent<SetResolution>().targetResolution = new Vector2Int(800, 800);
        camera.AddComponent<InvokePump>();
        return boardController;
    }

    public static HelloClient HelloScene()
    {
        GameObject.scene.Clear();
        return new GameObject("Hello").AddComponent<HelloClient>();
    }

    // BoardController stays disabled here: Ballance calls its methods
    public static Ballance BallanceScene(float x, float z)
    {
        BoardController boardController = BoardScene(x, z);
        boardController.enabled = false;

        Ballance ballance = new GameObject("Ballance").AddComponent<Ballance>();
        ballance.boardController = boardController;
        ballance.changePositionTimeDelta = 3;
        ballance.changePositionRadius = 0.15f;
        ballance.lightSource = new GameObject("Light").AddComponent<Light>();
        ballance.boardRend = boardController.board.GetComponent<Renderer>();
        ballance.ballRend = boardController.ball.GetComponent<Renderer>();
        ballance.obstacles = new GameObject[2];
        ballance.obstaclesRend = new Renderer[2];
        for (int i = 0; i < 2; i++) {
            ballance.obstacles[i] = Make("Obstacle" + i, new Vector3(0.05f * i - 0.03f, 0.015f, 0.06f), new Vector3(0.01f, 0.03f, 0.04f));
            ballance.obstaclesRend[i] = ballance.obstacles[i].AddComponent<Renderer>();
        }
        return ballance;
    }
}
