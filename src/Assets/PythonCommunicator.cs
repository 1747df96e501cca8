using System.Threading;
using AsyncIO;
using NetMQ;
using NetMQ.Sockets;
using UnityEngine;

public class PythonCommunicator : RunAbleThread
{
    public CommunicationManager communicationManager;

    protected override void Run()
    {
        ForceDotNet.Force(); // this line is needed to prevent unity freeze after one use, not sure why yet
        using (RequestSocket client = new RequestSocket())
        {
            client.Connect("tcp://localhost:5555");

            string ballPos = null;
            byte[] capturedBytes = null;

            bool gotMessage = false;
            string serverResponseStr = null;

            while (Running) {
                ballPos = communicationManager.GetBallPosition();
                // The text is the ball x y, then four corner x y pairs, all separated by spaces.
                ballPos += " " + communicationManager.GetCornersPositions();
                capturedBytes = communicationManager.GetCameraFrame();
                while (Running) {
                    // A two-frame message, image bytes first and the position text second. Retried
                    // until sent or stopped.
                    if (client.SendMoreFrame(capturedBytes).TrySendFrame(ballPos))
                        break;
                }
                // Non-blocking poll, so Stop can end the wait. The request socket must get this
                // reply before the next send.
                while (Running) {
                    gotMessage = client.TryReceiveFrameString(out serverResponseStr); // this returns true if it's successful
                    
                    if (gotMessage) {
                        break;
                    }
                }
                if (gotMessage) {
                    communicationManager.MoveServos(serverResponseStr);
                }

                // Pauses about 10 ms between exchanges.
                Thread.Sleep(10);
            }
        }

        NetMQConfig.Cleanup(); // this line is needed to prevent unity freeze after one use, not sure why yet
    }
}
