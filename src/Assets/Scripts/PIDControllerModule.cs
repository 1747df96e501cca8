/*
 * Two-axis PID controller over normalised positions. Callers set a target and a smoothed measured
 * value, then doupdate turns the error into servo commands clamped to the servo limits. The gains
 * are scaled by 1000 and can be read or replaced as a vector.
 */
using UnityEngine;

public class PIDControllerModule
{
    public float[] value_target = new float[]{0.5f, 0.5f};
    public float[] value_actual = new float[2];
    public float value_smoothing = 0.8f;

    public float KP = 1.3f * 1000;
    public float KI = 0.2f * 1000;
    public float KD = 0.4f * 1000;

    public Vector2 servo;
    public Vector2 error;
    public Vector2 prev_error;
    public Vector2 derivative;
    public Vector2 error_sum;

    public void doupdate (float deltaTime)
    {
        error.x = value_target[0] - value_actual[0];
        error.y = value_target[1] - value_actual[1];

        // On the first step prev_error is zero, so the derivative is the whole error divided by
        // deltaTime; a deltaTime of zero gives an infinite or NaN result.
        derivative = (error - prev_error) / deltaTime;
        prev_error = error;

        error_sum += error * deltaTime;

		servo = error    * KP +
                derivative * KD +
		        error_sum * KI;

        // Clamps each axis to ±800, the servo position limits.
        servo.x = Mathf.Clamp(servo.x, -ServoControllerModule.servo_pos_limit[0], ServoControllerModule.servo_pos_limit[0]);
        servo.y = Mathf.Clamp(servo.y, -ServoControllerModule.servo_pos_limit[1], ServoControllerModule.servo_pos_limit[1]);

        // Anti-windup
        error_sum.x = Mathf.Clamp(error_sum.x, -1.0f, 1.0f) * 0.98f;
        // Each axis's integral is clamped to ±1 and then decays by 2% per step, so 1.2 becomes
        // 0.98.
        error_sum.y = Mathf.Clamp(error_sum.y, -1.0f, 1.0f) * 0.98f;
    }

    public void setActualValue (Vector2 vec) {
        // With smoothing 0.8, each reading moves the stored value 80% of the way; an old value of
        // 0.5 and a new one of 0.6 give 0.58.
        value_actual[0] = Mathf.Lerp(value_actual[0], vec.x, value_smoothing);
        value_actual[1] = Mathf.Lerp(value_actual[1], vec.y, value_smoothing);
    }

    public void setTargetValue (Vector2 vec) {
        value_target[0] = vec.x;
        value_target[1] = vec.y;
    }

    public void ResetValues ()
    {
        servo.Set(0, 0);
        error.Set(0, 0);
        prev_error.Set(0, 0);
        derivative.Set(0, 0);
        error_sum.Set(0, 0);
    }

    public Vector3 GetKPID ()
    {
        return new Vector3(KP, KI, KD);
    }

    public void SetKPID (float _kp, float _ki, float _kd)
    {
        KP = _kp;
        KI = _ki;
        KD = _kd;
    }

}
