using AsyncIO;
using NetMQ;
using NetMQ.Sockets;
using UnityEngine;

public class HelloRequester : RunAbleThread
{
    protected override void Run()
    {
        ForceDotNet.Force(); // this line is needed to prevent unity freeze after one use, not sure why yet
        using (RequestSocket client = new RequestSocket())
        {
            client.Connect("tcp://localhost:5555");

            // Sends at most one million requests, and checks Running each time so Stop can end the
            // loop early.
            for (int i = 0; i < 1000000; i++)
            {
                if (!Running)
                    break;

                Debug.Log("Sending Hello");
                client.SendFrame("Hello");

                string message = null;
                bool gotMessage = false;

                // Polls without blocking so Stop can end the wait. A request socket needs a reply
                // before it can send again.
                while (Running)
                {
                    gotMessage = client.TryReceiveFrameString(out message); // this returns true if it's successful
                    if (gotMessage) break;
                }

                if (gotMessage) Debug.Log("Received " + message);
            }
        }

        NetMQConfig.Cleanup(); // this line is needed to prevent unity freeze after one use, not sure why yet
    }
}
