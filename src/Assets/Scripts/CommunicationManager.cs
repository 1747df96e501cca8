/*
 * Shared mailbox between Unity's main thread and the PythonCommunicator thread that Start
 * launches. The board writes ball and corner positions, and the screenshot code writes frame
 * bytes. The background thread reads these as space-separated text plus raw bytes, then stores
 * servo values parsed from the reply for the board to read. The getters and setters here take
 * threadLocker.
 */
using System;
using UnityEngine;

public class CommunicationManager : MonoBehaviour
{
    public PythonCommunicator _communicator;
    public BoardController boardController;

    Vector2 ballPosition;
    Vector2Int servos;
    Vector2[] cornersPositions;

    public byte[] capturedBytes;
    private object threadLocker = new object();

    private void Start() {
        cornersPositions = new Vector2[4];

        _communicator = new PythonCommunicator();
        _communicator.communicationManager = this;
        _communicator.Start();
    }

    public void SetBallPosition(Vector2 pos)
    {
        lock (threadLocker) {
            ballPosition = pos;
        }
    }

    public void SetCornersPositions(Vector2[] corners)
    {
        lock(threadLocker) {
            cornersPositions = corners;
        }
    }

    public string GetBallPosition()
    {
        string resultBallPos = "(-1.0, -1.0)";
        lock (threadLocker) {
            resultBallPos = ballPosition.ToString("0.0000");
        }
        // Removes the parentheses and comma; for example, "(0.2500, 0.7500)" becomes "0.2500
        // 0.7500".
        resultBallPos = resultBallPos.Substring(1, resultBallPos.Length - 2);
        resultBallPos = resultBallPos.Replace(",", "");
        return resultBallPos;
    }

    public string GetCornersPositions()
    {
        string resultCornePos = "(-1.0, -1.0), (-1.0, -1.0), (-1.0, -1.0), (-1.0, -1.0),";
        lock (threadLocker) {
            resultCornePos = "";
            for (int i=0; i<4; i++) {
                resultCornePos += cornersPositions[i].ToString("0.0000") + ", ";
            }
        }
        // The four corners become eight space-separated numbers with a trailing space; for
        // example, "(0.1000, 0.2000), " reduces to "0.1000 0.2000 ".
        resultCornePos = resultCornePos.Replace(")", "");
        resultCornePos = resultCornePos.Replace("(", "");
        resultCornePos = resultCornePos.Replace(",", "");
        return resultCornePos;
    }

    public byte[] GetCameraFrame()
    {
        byte[] result;
        lock (threadLocker) {
            // Only the array reference is taken under the lock; the bytes themselves stay shared
            // with the writer.
            result = capturedBytes;
        }
        return result;
    }

    public Vector2Int GetServos()
    {
        Vector2Int returnServos = Vector2Int.zero;
        lock (threadLocker) {
            returnServos = servos;
        }
        return returnServos;
    }

    public void MoveServos(string vals)
    {
        // Split with no arguments splits on whitespace. A reply of "120 -40" gives x = 120 and y =
        // -40, stored swapped as (-40, 120); a part that fails to parse becomes 0.
        string[] servosString = vals.Split();
        int x = 0;
        int y = 0;
        int.TryParse(servosString[0], out x);
        int.TryParse(servosString[1], out y);
        lock (threadLocker) {
            servos = new Vector2Int(y, x);
        }
    }

    void OnDestroy()
    {
        // Stop joins the background thread, so this blocks until its loop sees Running cleared.
        _communicator.Stop();
    }
}
