/*
 * Builds Program's Ballance scene and steps it with Program.Begin and Program.Frame. The scene
 * tests check how the servos and the board joint answer an off-centre ball, and how the optimizer
 * runs through its gain ranges until Ballance is disabled. Two more tests drive the PID and servo
 * modules directly with fixed time steps.
 */
using UnityEngine;
using Xunit;

public class BalancingTests
{
    // Unity's default step: only BoardController.Start, not run in Ballance's scene, changes it
    public BalancingTests()
    {
        Time.fixedDeltaTime = 0.02f;
    }

    [Fact]
    public void BallOffCentreMovesServosToPushItBackEveryOtherFixedStep()
    {
        Ballance ballance = Program.BallanceScene(0.03f, -0.02f);
        Program.Begin();
        Program.Frame();
        int[] servos = ballance.servoController.servo_actual_pos;
        int[] first = (int[])servos.Clone();
        // new int[2] is {0, 0}, so the first frame has already moved the servos.
        Assert.NotEqual(new int[2], first);
        Program.Frame();
        // The second frame leaves them as they were.
        Assert.Equal(first, servos);

        // right of and below the centre in the image, once the smoothed position has settled
        for (int i = 0; i < 40; i++)
            Program.Frame();
        Assert.True(servos[0] < -150 && servos[1] > 100);
        Quaternion expected = Quaternion.Euler(-0.001f * servos[1] * 10.596f, 0, 0.001f * servos[0] * 10.596f);
        Assert.Equal(expected, ballance.boardController.boardJoint.targetRotation);
    }

    [Fact]
    public void OptimizerScoresEachCandidateAndStopsBallanceWhenKDPassesItsRange()
    {
        Ballance ballance = Program.BallanceScene(0.03f, 0.02f);
        ballance.optimizePID = true;
        Program.Begin();
        PIDOptimizer optimizer = ballance.pidOptimizer;
        optimizer.KP_range = new Vector2(100, 200);
        optimizer.KI_range = new Vector2(100, 100);
        optimizer.KD_range = new Vector2(100, 100);

        float error = 0;
        int steps = 0;
        // KP leaves 100 when the first candidate's evaluation ends; the step cap stops a hang.
        while (ballance.pidController.KP == 100 && steps < 1000) {
            Program.Frame();
            Program.Frame();
            steps++;
            error += ballance.pidController.error.sqrMagnitude;
        }
        // evaluationCount 5 of evaluationTime 3 s, at 0.04 s a step, each ending on the step after its time is up
        Assert.InRange(steps * 0.04f, 15f, 15.3f);
        Assert.Equal(new Vector3(200, 100, 100), ballance.pidController.GetKPID());
        // The error is summed once every two frames and divided by the 15 s the candidate took.
        Assert.Equal(new Vector4(100, 100, 100, error / 15), optimizer.bestFound);

        while (ballance.enabled && steps < 1000) {
            Program.Frame();
            Program.Frame();
            steps++;
        }
        Assert.False(ballance.enabled);
        Assert.InRange(steps * 0.04f, 30f, 30.5f);
    }

    [Fact]
    public void PIDClampsToServoLimitsAndWindsUpNoFurther()
    {
        PIDControllerModule pid = new PIDControllerModule();
        pid.value_actual = new float[] { 0, 1 };
        for (int i = 0; i < 50; i++)
            pid.doupdate(1);
        Assert.Equal(new Vector2(800, -800), pid.servo);
        Assert.Equal(new Vector2(0.98f, -0.98f), pid.error_sum);
    }

    [Fact]
    public void ServoMovesAtItsSpeedWithoutOvershoot()
    {
        ServoControllerModule servo = new ServoControllerModule();
        servo.moveServo(0, 2000);
        servo.moveServo(1, -100);
        servo.doupdate(0.1f);
        Assert.Equal(new[] { 300, -100 }, servo.servo_actual_pos);
        servo.doupdate(0.1f);
        servo.doupdate(0.1f);
        // Three steps at 300 would reach 900, so 800 is a limit the 2000 target is held to; -100
        // is reached in the first step and kept.
        Assert.Equal(new[] { 800, -100 }, servo.servo_actual_pos);
    }
}
