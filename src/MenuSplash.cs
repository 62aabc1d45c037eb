/*
 * Shows the splash screen until any of controllers 1 to 4 presses Action, then swaps it for the
 * gamepad connection panel.
 */
using System;
using UnityEngine;

public class MenuSplash : MonoBehaviour
{
    [SerializeField] private GameObject _hideSplash;
    [SerializeField] private GameObject _gamePadCOnnection;

    private void Start()
    {
        _hideSplash.SetActive(true);
        _gamePadCOnnection.SetActive(false);
    }

    private void Update()
    {
        for (int i = 1; i <= 4; i++)
        {
            if (InputManager.GetButtonDown("Action", i))
            {
                _hideSplash.SetActive(false);
                _gamePadCOnnection.SetActive(true);
                return;
            }
        }
    }
}
