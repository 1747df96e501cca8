/*
 * Models two rate-limited servos. moveServo sets a target clamped to ±800, and each doupdate moves
 * the actual position toward it at servo_movement_speed units per second without overshooting.
 */
using UnityEngine;

public class ServoControllerModule
{
    public static int[] servo_pulse_neutral = new int[] { 388,  379 };
    public static int[] servo_pulse_range =   new int[] { 100,  100 };
    public static int[] servo_pos_limit =     new int[] { 800,  800 };
    public static int[] servo_movement_speed =    new int[] { 3000, 3000 };

    public int[] servo_actual_pos = new int[2];
    public int[] servo_target_pos = new int[2];

    public ServoControllerModule ()
    {
        doupdate(0.0f);
    }


    public void moveServo (int channel, int pos)
    {
        servo_target_pos[channel] = Mathf.Clamp(pos, -servo_pos_limit[channel], servo_pos_limit[channel]);
    }

    public void doupdate (float deltaTime)
    {
        for (int i=0; i<2; i++) {

            // Sign returns 1 for zero, so a servo already at its target takes a forward step that
            // the Min clamp pins straight back to the target.
            float dir = Mathf.Sign(servo_target_pos[i] - servo_actual_pos[i]);

            float[] servoNextPos = new float[2];
            // For example, speed 3000 and dt 0.025 from position 0 give 75 toward a target of 800;
            // with a target of 50 the clamp stops it at 50.
            servoNextPos[i] = servo_movement_speed[i] * dir * deltaTime + servo_actual_pos[i];

            // prevent "going past" the target value
            if (dir > 0)
                servoNextPos[i] = Mathf.Min(servoNextPos[i], servo_target_pos[i]);
            else if (dir < 0)
                servoNextPos[i] = Mathf.Max(servoNextPos[i], servo_target_pos[i]);

            servo_actual_pos[i] = Mathf.RoundToInt(servoNextPos[i]);
        }
    }
}
