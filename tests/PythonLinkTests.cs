using System;
using System.Linq;
using NetMQ;
using NetMQ.Sockets;
using UnityEngine;
using Xunit;

// the stand-in's scene is static and two scenes use port 5555
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the Python side; its socket is disposed before the scripts' OnDestroy,
// as NetMQConfig.Cleanup in their thread waits for every socket of the process.
public class PythonLinkTests
{
    static NetMQMessage Receive(ResponseSocket python)
    {
        NetMQMessage request = null;
        // Waits up to 10 seconds, then fails the test instead of hanging.
        Assert.True(python.TryReceiveMultipartMessage(TimeSpan.FromSeconds(10), ref request));
        return request;
    }

    static float[] Numbers(NetMQMessage request)
    {
        return request[1].ConvertToString().Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(float.Parse).ToArray();
    }

    [Fact]
    public void LinkSendsFrameAndPositionsAndTiltsBoardBySwappedReply()
    {
        BoardController boardController = Program.LinkScene(0.03f, -0.02f);
        try {
            using (ResponseSocket python = new ResponseSocket("@tcp://localhost:5555")) {
                Program.Begin();
                NetMQMessage first = Receive(python);
                // The 256 set by LinkScene, at 3 bytes a pixel.
                Assert.Equal(256 * 256 * 3, first[0].BufferSize);
                Assert.Equal(10, Numbers(first).Length);
                python.SendFrame("300 -200");

                Receive(python);    // sent once the reply is handled
                Program.Frame();
                Quaternion tilt = boardController.boardJoint.targetRotation;
                boardController.MoveServos(-200, 300);
                // Servos (-200, 300) give the same tilt as the reply 300 -200, so the reply's two
                // numbers are applied in swapped order.
                Assert.Equal(boardController.boardJoint.targetRotation, tilt);
                python.SendFrame("up down");

                float[] numbers = Numbers(Receive(python));
                Assert.Equal(0.03f * 5.44f + 0.5f, numbers[0], 0.005f);
                Assert.Equal(0.02f * 5.44f + 0.5f, numbers[1], 0.005f);
                Program.Frame();
                Program.Frame();
                // After the reply up down, which holds no numbers, the target angle is zero.
                Assert.Equal(Vector3.zero, boardController.boardTargetAngle);
            }
        }
        finally {
            Program.Send("OnDestroy");
        }
    }

    [Fact]
    public void HelloIsSentAgainAfterEachReply()
    {
        Program.HelloScene();
        try {
            using (ResponseSocket python = new ResponseSocket("@tcp://localhost:5555")) {
                Program.Begin();
                Assert.Equal("Hello", Receive(python).Single().ConvertToString());
                python.SendFrame("World");
                Assert.Equal("Hello", Receive(python).Single().ConvertToString());
            }
        }
        finally {
            Program.Send("OnDestroy");
        }
    }
}
