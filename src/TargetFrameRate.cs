/*
 * Applies the serialized target frame rate to the whole application whenever this component is
 * enabled.
 */
using UnityEngine;

public class TargetFrameRate : MonoBehaviour
{
    [SerializeField] private int _targetFrameRate = 120;
    
    private void OnEnable()
    {
        Application.targetFrameRate = _targetFrameRate;
    }
}
