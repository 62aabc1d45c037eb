/*
 * Drives a rocket target between two anchor transforms and runs a cleaning phase. Reset places it
 * at _endPosition, moves it to _startPosition over _launchTime seconds, then calls landed. Launch
 * moves it from _startPosition back to _endPosition and then calls its callback.
 * StartCleaningProcess shows the dirty look and counts down interactions; the last one calls
 * finished and restores the clean look. Awake caches the particle controller that both moves
 * drive.
 */
using UnityEngine;

public class TargetController : MonoBehaviour, IInteractable
{
    [SerializeField] private GameObject _dirtyTarget;
    [SerializeField] private GameObject _cleanTarget;
    
    [SerializeField] private Material _boosterDirty;
    [SerializeField] private Material _boosterClean;
    [SerializeField] private Renderer[] _boosters;
    
    private int _cleaningSteps = 0;
    private System.Action _cleaningFinished;

    private void MakeDirty()
    {
        for (int i = 0; i < _boosters.Length; i++)
        {
            _boosters[i].material = _boosterDirty;
        }
        _cleanTarget.SetActive(false);
        _dirtyTarget.SetActive(true);
    }
    
    private void MakeClean()
    {
        for (int i = 0; i < _boosters.Length; i++)
        {
            _boosters[i].material = _boosterClean;
        }
        _cleanTarget.SetActive(true);
        _dirtyTarget.SetActive(false);
    }

    public void Reset(System.Action landed)
    {
        MakeClean();
        _cleaningSteps = 0;
        for (int i = 0; i < _boosters.Length; i++)
        {
            // The booster renderers are hidden here, though MakeClean has already given them the
            // clean material.
            _boosters[i].gameObject.SetActive(false);
        }
        _fly = false;
        _land = true;
        _lerp = 0.0f;
        _callback = landed;
        transform.position = _endPosition.position;
        _particles.Landing(_launchTime);
    }

    /// <summary>
    /// By default the target needs 100 interactions to become clean.
    /// </summary>
    public void StartCleaningProcess(System.Action finished, int cleaningSteps = 100)
    {
        _cleaningSteps = cleaningSteps;
        _cleaningFinished = finished;
        MakeDirty();
    }

    public PickUpBehaviour Interact()
    {
        // Outside a cleaning process interactions do nothing. This overload returns null in every
        // case.
        if (_cleaningSteps <= 0)
        {
            return null;
        }

        _cleaningSteps--;

        if (_cleaningSteps <= 0)
        {
            // Because the count is now 0, later interactions return early, so finished fires once
            // per cleaning process.
            _cleaningFinished();
            MakeClean();
            return null;
        }

        return null;
    }

    public bool Interact(PickUpBehaviour pickUp)
    {
        return false;
    }

    public string TypeName()
    {
        return "Target";
    }

    public void Activate(int id)
    {
        Debug.Log("activate rocket");
    }

    public void Deactivate(int id)
    {
        
    }

    /// <summary>
    /// Time in seconds for each launch or landing move.
    /// </summary>
    [SerializeField] private float _launchTime = 5.0f;
    
    private bool _fly;
    private bool _land;
    [SerializeField] private Transform _endPosition;
    [SerializeField] private Transform _startPosition;

    private RoketLaunchPC _particles;

    private System.Action _callback;

    void Update()
    {
        if (!_fly && !_land) return;

        // _lerp runs from 0 to 1 over _launchTime: 5 seconds at 60 fps adds 1/300 per frame.
        _lerp += Time.deltaTime / _launchTime;

        // The rocket is put on the anchor it was heading for, then both flags are cleared before the
        // callback, so the callback may call Launch or Reset and have its new state kept.
        if (_lerp > 1.0f)
        {
            transform.position = _fly ? _endPosition.position : _startPosition.position;
            _fly = false;
            _land = false;

            _callback();
        }
        
        if (_fly)
        {
            transform.position = Vector3.Lerp(_startPosition.position, _endPosition.position, _lerp);
        }

        if (_land)
        {
            transform.position = Vector3.Lerp(_endPosition.position, _startPosition.position, _lerp);
        }
    }

    private void Awake()
    {
        _particles = GetComponentInChildren<RoketLaunchPC>();
    }

    private float _lerp;
    public void Launch(System.Action callback)
    {
        _fly = true;
        // Landing and launching share _lerp, so each call restarts the progress from 0.
        _lerp = 0.0f;
        _callback = callback;
        _particles.Starting(_launchTime);
    }
}
