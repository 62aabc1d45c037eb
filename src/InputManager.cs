/*
 * Reads per-controller input by joining the base axis name, an underscore and the controller id.
 * GetAxis("Horizontal", 2) reads the axis "Horizontal_2", so each axis has to be defined once per
 * controller in the input settings. Each method passes the composed name straight to the matching
 * UnityEngine.Input call.
 */
using UnityEngine;

public static class InputManager
{
    public const string JoystickNumberPlaceholder = "#X#";
    public const string JoystickNameSeperator = "_";

    public static float GetAxis(string axis, int controllerId)
    {
        return Input.GetAxis($"{axis}{JoystickNameSeperator}{controllerId}");
    }

    public static float GetAxisRaw(string axis, int controllerId)
    {
        return Input.GetAxisRaw($"{axis}{JoystickNameSeperator}{controllerId}");
    }

    public static bool GetButton(string axis, int controllerId)
    {
        return Input.GetButton($"{axis}{JoystickNameSeperator}{controllerId}");
    }

    public static bool GetButtonDown(string axis, int controllerId)
    {
        return Input.GetButtonDown($"{axis}{JoystickNameSeperator}{controllerId}");
    }

    public static bool GetButtonUp(string axis, int controllerId)
    {
        return Input.GetButtonUp($"{axis}{JoystickNameSeperator}{controllerId}");
    }
}
