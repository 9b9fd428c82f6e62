/*
 * Asset holding rocket build progress: the current stage, the stage needed, the building and
 * activated flags, and the event used for rocket parts. The rocket counts as ready once
 * rocketStage reaches neededStage, and setting the stage to 0 also clears IsBuilding.
 */
using UnityEngine;

public class RocketManager : ScriptableObject
{
    [SerializeField] private int neededStage = 10;
    [SerializeField] private int rocketStage;
    [SerializeField] private AbstractGameEvent rocketPartEvent;
    
    public int NeededStage => neededStage;

    public int RocketStage
    {
        get => rocketStage;
        set { 
            rocketStage = value;
            if(rocketStage == 0)
                IsBuilding = false;
        }
    }
    
    public bool IsReady => rocketStage >= neededStage;
    
    public bool IsActivated { get; set; }
    
    public bool IsBuilding { get; set; }
    
    public AbstractGameEvent RocketPartEvent
    {
        get => rocketPartEvent;
        set => rocketPartEvent = value;
    }
}
