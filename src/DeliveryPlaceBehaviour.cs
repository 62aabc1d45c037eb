/*
 * A delivery point that takes pick-ups matching a request's remaining item list. SetRequest copies
 * the items, starts a countdown that reports failure when it runs out, stores the callback and
 * unpauses. Each accepted delivery removes one matching entry, and an empty list reports success.
 * Deliveries count only while some player id is activated here and the place is unpaused. Preview
 * children under Requested mirror the items still needed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DeliveryPlaceBehaviour : MonoBehaviour, IInteractable
{
    [SerializeField] private GameObject previewPrefab;
    [SerializeField] private GameObject timerObject;
    [SerializeField] private GameObject Requested;
    [SerializeField] private List<PickUpType> expectedPickUps;
    [SerializeField] private List<PickUpType> neededPickUps;
    private TimerBehaviour timer;
    private System.Action<bool> _requestCallback;
    [SerializeField] private List<int> activatingPlayers;

    private bool _isPaused;
    
    private void Awake()
    {
        if (expectedPickUps == null)
        {
            expectedPickUps = new List<PickUpType>();
        }

        if (neededPickUps == null)
        {
            neededPickUps = new List<PickUpType>();
        }

        // The serialized contents are discarded, so no player starts out activated.
        activatingPlayers = new List<int>();
        // The place starts paused and the timer is stopped, so nothing is accepted and no
        // countdown runs until SetRequest.
        _isPaused = true;
        timer = timerObject.GetComponent<TimerBehaviour>();
        timer.Deactivate();
    }
    
    void Start()
    {
    }

    public PickUpBehaviour Interact()
    {
        return null;
    }

    public bool Interact(PickUpBehaviour pickUp)
    {
        if (activatingPlayers.Count == 0)
            return false;
        
        if (_isPaused)
        {
            return false;
        }
        
        // A delivery is checked against the items still needed, not against expectedPickUps.
        if (neededPickUps.Any(np => np == pickUp.PickUpType))
        {
            pickUp.transform.SetParent(transform);
            // List.Remove drops only the first match: needed [A, A, B] becomes [A, B] after one A,
            // so duplicate items need one delivery each.
            neededPickUps.Remove(pickUp.PickUpType);

            string reqs = "";

            foreach (PickUpType p in neededPickUps)
            {
                reqs += ", " + p;
            }
            
            // The pick-up is parented here and destroyed half a second later rather than
            // immediately.
            Destroy(pickUp.gameObject, 0.5f);
            // The request is checked before the previews refresh, so the callback runs while the
            // previews still show the delivered item.
            CheckRequestFulfilled();
            UpdateRequested();
            return true;
        }

        return false;
    }

    public void Pause()
    {
        _isPaused = true;
        timer.Pause();
    }

    public void Resume()
    {
        _isPaused = false;
        timer.Resume();
    }

    public string TypeName()
    {
        return "I do not know what you want from me!!";
    }

    public void SetRequest(Request request, System.Action<bool> callback)
    {
        expectedPickUps = new List<PickUpType>(request.expectedPickUps);
        neededPickUps = new List<PickUpType>(request.expectedPickUps);
        // The timer's finish reports isFailed = true; fulfilment reports false.
        timer.StartTimer(request.timeToComplete, () =>
        {
            ReportRequestCompleted(true);
        });
        // A negative time marks an untimed request: the timer is armed, then stopped and hidden at
        // once, so it never fires.
        if (request.timeToComplete < 0)
            timer.Deactivate();
        
        string reqs = "";

        foreach (PickUpType p in neededPickUps)
        {
            reqs += ", " + p;
        }

        _requestCallback = callback;

        _isPaused = false;
        
        UpdateRequested();
    }

    private void CheckRequestFulfilled()
    {
        if (neededPickUps.Count == 0)
        {
            timer.Deactivate();
            ReportRequestCompleted(false);
        }
    }

    [SerializeField] private GameObject _targetBooster;
    public void SetBoosterActive(bool value)
    {
        _targetBooster.SetActive(value);
    }

    private void ReportRequestCompleted(bool isFailed)
    {
        // This calls the callback stored by SetRequest.
        _requestCallback(isFailed);
    }

    public void Activate(int id)
    {
        activatingPlayers.Add(id);
    }

    public void Deactivate(int id)
    {
        // RemoveAll drops every copy of the id, so one Deactivate undoes repeated Activate calls.
        activatingPlayers.RemoveAll(i => i == id);
    }

    /// <summary>
    /// Reuses the existing children first, then grows the list. The first neededPickUps.Count
    /// children are shown and retyped, and the rest are hidden. Extra previews are instantiated
    /// only when more items are needed than children exist. Children are never destroyed, so later
    /// calls reuse them.
    /// </summary>
    private void UpdateRequested()
    {
        int needPickups = 0;

        for (int i = 0; i < Requested.transform.childCount; i++)
        {
            if (needPickups < neededPickUps.Count)
            {
                Requested.transform.GetChild(i).gameObject.SetActive(true);
                Requested.transform.GetChild(i).GetComponent<PreviewBehaviour>().ChangeType(neededPickUps[needPickups]);
                needPickups++;
            }
            else
            {
                Requested.transform.GetChild(i).gameObject.SetActive(false);
            }
        }

        for (int i = needPickups; i < neededPickUps.Count; i++)
        {
            var preview = Instantiate(previewPrefab, Requested.transform);
            // Instantiate has already added the child, so with two existing children the new
            // preview sits 3 units up.
            preview.transform.localPosition = Vector3.up * Requested.transform.childCount;
            preview.GetComponent<PreviewBehaviour>().ChangeType(neededPickUps[i]);
        }
    }
}
