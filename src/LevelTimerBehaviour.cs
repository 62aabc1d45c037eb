/*
 * Shows a time in seconds as minutes and zero-padded seconds, dropping fractions: 125.7 displays
 * as "2:05".
 */
using TMPro;
using UnityEngine;

public class LevelTimerBehaviour : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI timerText;
    
    public void SetTimer(float time)
    {
        int minutes = (int)(time / 60f);
        int seconds = (int)(time - minutes*60);

        timerText.text = $"{minutes}:{seconds:00}";
    }
}
