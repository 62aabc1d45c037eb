/*
 * Holds player join records in process-wide static state that any scene can read or modify.
 */
using System.Collections.Generic;
using UnityEngine;

public static class GameInfo
{
    public static List<PlayerGamepadInfo> PlayerJoinInformation = new List<PlayerGamepadInfo>();
}
