// Replaces the Python controller, which can't be had here: a ZeroMQ reply socket on tcp://localhost:5555
// (or the address given) that answers "Hello" with "World", and a camera frame with the ball's and corners'
// image positions with servo values "s0 s1" that pull the ball toward the board's centre.
using System;
using System.Globalization;
using System.Linq;
using NetMQ;
using NetMQ.Sockets;

using (ResponseSocket server = new ResponseSocket()) {
    server.Bind(args.Length > 0 ? args[0] : "tcp://localhost:5555");
    while (true) {
        NetMQMessage request = server.ReceiveMultipartMessage();
        string reply = "World";
        if (request.FrameCount == 2) {
            float[] values = request[1].ConvertToString().Split(' ', StringSplitOptions.RemoveEmptyEntries)
                .Select(value => float.Parse(value, CultureInfo.InvariantCulture)).ToArray();
            // Ballance's channel convention: s0 from 0.5 - bx, s1 from -(0.5 - by)
            reply = values[0] == -666 ? "0 0" : Servo(0.5f - values[0]) + " " + Servo(-(0.5f - values[1]));
            Console.WriteLine("frame of " + request[0].BufferSize + " bytes, ball " + values[0] + " " + values[1] + " -> " + reply);
        }
        else
            Console.WriteLine(request[0].ConvertToString() + " -> " + reply);
        server.SendFrame(reply);
    }
}

static int Servo(float error)
{
    return (int)Math.Clamp(Math.Round(error * 1000), -800, 800);
}
