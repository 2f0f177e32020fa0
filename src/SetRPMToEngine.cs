/*
 * Mirrors an engine simulator's RPM and pitch onto an engine sound component found on a controller
 * object, and offers public toggles for its reverse gear, reversing and RPM limit flags. Start
 * caches the sound component and the starting values; Update then forwards only values that have
 * changed.
 */
using UnityEngine;

public class SetRPMToEngine : MonoBehaviour {

    private RealisticEngineSound_mobile res_mob;
    public GameObject controllerGameobject;
    public CarEngineSimulator carEngineSimulator;
    private int _rpm;
    /// <summary>
    /// Starting RPM, captured once in Start; SetRPM writes it back.
    /// </summary>
    private int savedrpm;
    private float _pitch;


    // Use this for initialization
    void Start () {

        res_mob = controllerGameobject.GetComponent<RealisticEngineSound_mobile> ();
    
        _rpm = (int)(carEngineSimulator.rpm);
        savedrpm = (int)(carEngineSimulator.rpm);


        _pitch = carEngineSimulator.pitchValue;
    
    
    }

    public void SetRPM () {

        if (res_mob != null) {
    
            res_mob.engineCurrentRPM = savedrpm;

        }

    }

    void Update () {

        // Compares truncated RPM, so moving from 2500.2 to 2500.9 causes no write; only a change
        // in whole RPM is forwarded.
        if(_rpm != ((int)carEngineSimulator.rpm)) {
    
            res_mob.engineCurrentRPM = (int)carEngineSimulator.rpm; 

            _rpm = (int)carEngineSimulator.rpm;

        }


        if(_pitch != carEngineSimulator.pitchValue) {

            res_mob.pitchMultiplier = carEngineSimulator.pitchValue;

            _pitch = carEngineSimulator.pitchValue;


        }
        

    }

    /// <summary>
    /// Flips reverse gear support, and does nothing if no sound component was found.
    /// </summary>
    public void ReverseGearCheckbox() {

        if (res_mob != null) {

            if (res_mob.enableReverseGear == true) {
    
                res_mob.enableReverseGear = false;
    
            } else {
    
                res_mob.enableReverseGear = true;
    
            }
    
    
        }
    
    }


    /// <summary>
    /// Flips the reversing flag, with the same guard for a missing component.
    /// </summary>
    public void Reversing() {
    
        if (res_mob != null) {

            if (res_mob.isReversing == true) {
    
                res_mob.isReversing = false;
    
            } else {
    
                res_mob.isReversing = true;
    
            }
    
    
        }
    
    }

    /// <summary>
    /// Flips the RPM limit flag under the same guard.
    /// </summary>
    public void RPMLimit() {
    
        if (res_mob != null) {

            if (res_mob.useRPMLimit == true) {
    
                res_mob.useRPMLimit = false;
    
            } else {
    
                res_mob.useRPMLimit = true;
    
            }
    
    
        }
    
    }

}
