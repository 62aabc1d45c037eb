using System;
using System.Collections.Generic;
using UnityEngine;
using Random = System.Random;

/// <summary>
/// Describes a level like it is used by the level manager. A configuration of delivery places with options for the 
/// request and the generated repair stages and the the time avaible
/// </summary>
public class Level
{
    public float levelTime; 

    public List<Types.RepairStage> repairStages; 
}
