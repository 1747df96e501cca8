/*
 * Grid-searches PID gains for a Ballance module. Each KP, KI, KD combination runs for several
 * timed trials, and the one with the lowest averaged squared error is kept. Ballance calls
 * doupdate every step; it adds the squared error and, every evaluationTime seconds, resets the
 * controller toward a new random target near the board centre. After evaluationCount trials the
 * candidate is scored and NextCandidate moves to the next gains. KP changes fastest, then KI, then
 * KD, and Ballance is disabled once KD passes its range.
 */
using UnityEngine;

public class PIDOptimizer
{
    public Ballance ballance;

    public Vector2 KP_range = new Vector2(0.1f, 1.5f) * 1000f;
    public Vector2 KI_range = new Vector2(0.1f, 1.5f) * 1000f;
    public Vector2 KD_range = new Vector2(0.1f, 1.5f) * 1000f;
    public float step = 100f;

    float evaluationTime = 3.0f;

    int evaluationIndex = 0;
    int evaluationCount = 5;
    float error = 0.0f;
    float timer = 0.0f;

    /// <summary>
    /// The w component holds the best candidate's error; a negative value means nothing has been
    /// scored yet.
    /// </summary>
    public Vector4 bestFound = new Vector4(0,0,0,-999);

    public PIDOptimizer (Ballance ballanceModule) {
        ballance = ballanceModule;

        ballance.pidController.KP = KP_range.x;
        ballance.pidController.KI = KI_range.x;
        ballance.pidController.KD = KD_range.x;
    }

    public void UpdateError ()
    {
        error += ballance.pidController.error.sqrMagnitude;
    }

    void SummarizeCandidate ()
    {
        // Dividing by the total evaluation time (3 × 5 = 15 seconds) puts every candidate on the
        // same scale before it is compared.
        error /= evaluationTime * evaluationCount;
        if (error < bestFound.w || bestFound.w < 0) {
            bestFound = ballance.pidController.GetKPID();
            bestFound.w = error;
            Debug.Log("New best found = " + bestFound);
        }
        error = 0.0f;
    }

    void FinishOptimization ()
    {
        ballance.enabled = false;
    }

    public void NextCandidate ()
    {
        Vector3 Kpid = ballance.pidController.GetKPID();

        Kpid.x += step;

        // The gains carry over like an odometer: KP 1500 + 100 = 1600 exceeds 1500, so KP wraps
        // back to 100 and KI steps up by 100.
        if (Kpid.x > KP_range.y){
            Kpid.x = KP_range.x;
            Kpid.y += step;
            if (Kpid.y > KI_range.y){
                Kpid.y = KI_range.x;
                Kpid.z += step;
                if (Kpid.z > KD_range.y){
                    FinishOptimization();
                }
            }
        }

        ballance.pidController.SetKPID(Kpid.x, Kpid.y, Kpid.z);
    }


    public void doupdate(float deltaTime)
    {
        if (timer >= evaluationTime) {
            timer = 0.0f;
            evaluationIndex++;
            if (evaluationIndex >= evaluationCount) {
                evaluationIndex = 0;
                SummarizeCandidate();
                NextCandidate();
            }
            ballance.pidController.ResetValues();
            ballance.pidController.setTargetValue(Random.insideUnitCircle*0.15f + new Vector2(0.5f,0.5f));
        }
        UpdateError();
        timer += deltaTime;
    }



}
