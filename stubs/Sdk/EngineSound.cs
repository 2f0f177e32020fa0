// Stand-in of the realistic engine sound asset (engine simulator and mobile sound player) for running the game headless; not the asset.
// CarEngineSimulator really simulates rpm and pitch; RealisticEngineSound_mobile only holds the values a sound player would use.
using System;
using UnityEngine;

public class CarEngineSimulator : MonoBehaviour
{
    public float idleRPM = 900f;
    public float maxRPM = 7000f;
    public float riseRPMPerSecond = 3000f;
    public float fallRPMPerSecond = 4000f;
    public float rpm = 900f;
    public float pitchValue = 0.5f + 900f / 7000f;
    bool raceButtonHeld;

    void Awake()
    {
        rpm = idleRPM;
        UpdatePitch();
    }

    void Update()
    {
        float target = raceButtonHeld ? maxRPM : idleRPM;
        float step = (raceButtonHeld ? riseRPMPerSecond : fallRPMPerSecond) * Time.deltaTime;
        rpm = rpm < target ? Math.Min(rpm + step, target) : Math.Max(rpm - step, target);
        UpdatePitch();
    }

    void UpdatePitch()
    {
        pitchValue = 0.5f + (maxRPM > 0f ? rpm / maxRPM : 0f);
    }

    public void onPointerDownRaceButton()
    {
        raceButtonHeld = true;
    }

    public void onPointerUpRaceButton()
    {
        raceButtonHeld = false;
    }
}

public class RealisticEngineSound_mobile : MonoBehaviour
{
    public float engineCurrentRPM;
    public float pitchMultiplier = 1f;
    public bool enableReverseGear;
    public bool isReversing;
    public bool useRPMLimit;
}
