/*
 * A countdown bar: its height shrinks from startSize toward 0.01 as time runs out. At zero it
 * hides and invokes the finish callback once. StartTimer arms it, Pause and Resume freeze and
 * continue it, and Deactivate stops and hides it without calling back.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

public class TimerBehaviour : MonoBehaviour
{
    [SerializeField] private Transform TimerObject;
    [SerializeField] private float startSize;
    [SerializeField] private float initialTime;
    private float currentTime;
    private bool completed;
    private bool isPaused;
    private Action finished;

    // Update is called once per frame
    void Update()
    {
        if (completed)
        {
            return;
        }

        if (isPaused)
        {
            return;
        }

        currentTime -= Time.deltaTime;

        // With startSize 2 and initialTime 10, 5 seconds left gives Lerp(0.01, 2, 0.5) = 1.005.
        // Mathf.Lerp clamps, so overshooting past zero yields 0.01.
        float size = Mathf.Lerp(0.01f, startSize, currentTime / initialTime); 
        TimerObject.localScale = (Vector3.forward + Vector3.right) * 0.2f + Vector3.up * size;
        // Raising the bar by half its height keeps its bottom at the local origin when the mesh is
        // centered on its pivot.
        TimerObject.localPosition = new Vector3(0, size * 0.5f, 0);

        if (currentTime <= 0)
        {
            TimerObject.gameObject.SetActive(false);
            // completed is set before the callback, so a callback that calls StartTimer again has
            // its new countdown kept.
            completed = true;
            finished?.Invoke();
        }
    }

    public void StartTimer(float time, Action finished)
    {
        currentTime = initialTime = time;
        this.finished = finished;
        completed = false;
        TimerObject.gameObject.SetActive(true);
    }

    public void Deactivate()
    {
        completed = true;
        TimerObject.gameObject.SetActive(false);
    }

    public void Pause()
    {
        isPaused = true;
    }

    public void Resume()
    {
        // Resume does not restart a completed or deactivated timer; only StartTimer does.
        isPaused = false;
    }
}
