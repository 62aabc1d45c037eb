/*
 * Sets up a play session. It spawns one player and camera rig per joined gamepad, or a single
 * default player when the join list is empty, registers pickup prefabs and materials with
 * PickUpFactory, then builds a LevelManager and starts the first level. LevelManager later calls
 * StartTimer and StopTimer. While the timer runs, Update counts it down, pushes the value to the
 * level timer UI, and reloads scene 0 once it drops below zero. Awake runs before Start, so
 * PlayerNum is already set when LevelManager sizes its requests from it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Types;
using DefaultNamespace;
using Manager;
using System.Collections.Generic;

/// <summary>
/// Holds information about the game state and can hand over logic to its corresponding manager classes.
/// </summary>
public class GameManager : MonoBehaviour
{
    [SerializeField]
    private GameObject LevelUi;

    [SerializeField] 
    private LevelTimerBehaviour levelTimer;

    public PlayerSet PlayerNum { get; private set; }

    [SerializeField]
    private List<GameObject> pickUpPrefabs;

    [SerializeField]
    private MatDatabase materialDatabase;
    [SerializeField] 
    private GameObject _applyCamPrefab;
    [SerializeField] 
    private GameObject _playerPrefab;
    [SerializeField] 
    private GameObject _centerReference;

    [SerializeField]
    private List<DeliveryPlaceBehaviour> deliveryPlaces;

    private LevelManager levelManager;


    /// <summary>
    /// Remaining level time in seconds; it only counts down while _timerRunning is set.
    /// </summary>
    [SerializeField]
    private float _gameTimer = 0;
    private bool _timerRunning = false;

    private void Awake()
    {
        // With no join data, a single default player on controller 1 is spawned instead.
        if (GameInfo.PlayerJoinInformation == null || GameInfo.PlayerJoinInformation.Count == 0)
            CreateDefaultUser();
        else
        {
            // PlayerSet is zero-based, so a join count of 2 becomes (PlayerSet)1, which is
            // TwoPlayer.
            PlayerNum = (PlayerSet) (GameInfo.PlayerJoinInformation.Count - 1);
            ApplyPlayerSettings();
        }

        // Prefabs without a PickUpBehaviour are logged and skipped. The rest are registered under
        // their behaviour's PickUpType.
        for (int i = 0; i < pickUpPrefabs.Count; i++)
        {
            var behaviour = pickUpPrefabs[i].GetComponent<PickUpBehaviour>();
            if(behaviour == null)
            {
                Debug.LogError("Cannot add pickup prefab '" + pickUpPrefabs[i].name + "', because it has no PickUpBehaviour!");
                continue;
            }
            PickUpFactory.AddPickUpType(behaviour.PickUpType, pickUpPrefabs[i]);
        }

        PickUpFactory.SetMaterialDatabase(materialDatabase);

        _timerRunning = false;
    }

    void Start()
    {
        InitializeLevelSystem();
        levelManager.StartNextLevel();
    }

    void Update()
    {
        if(!_timerRunning)
            return;
        
        // The check comes before the decrement, so the scene reload happens on the frame after the
        // timer crosses zero.
        if (_gameTimer < 0)
            SceneManager.LoadScene(0);
        
        _gameTimer -= Time.deltaTime;
        levelTimer.SetTimer(_gameTimer);
    }

    private void CreateDefaultUser()
    {
        PlayerNum = PlayerSet.OnePlayer;

        var player = Instantiate(_playerPrefab);
        var apply  = Instantiate(_applyCamPrefab);

        player.transform.position = _centerReference.transform.position + Vector3.right;
        player.transform.name = player.transform.name.Replace("(Clone)","") + "_playerID" ;

        var controller = player.GetComponent<PlayerController>();
        controller.SetNewCenter(_centerReference.transform);
        controller.ControllerId = 1;
        controller.PlayerId = 1;

        apply.GetComponent<ApplyCamTransform>().ApplyPlayerSettings(player.transform, _centerReference.transform, PlayerNum, 1);
        apply.transform.name = apply.transform.name.Replace("(Clone)","") + "_playerID" ;
    }

    private void ApplyPlayerSettings()
    {
        // Runs PlayerNum + 1 times. Players are placed one unit from the centre on +x, -x, +z and
        // -z, in join order.
        for (int i = 0; i <= (int) PlayerNum; i++)
        {
            var player = Instantiate(_playerPrefab);
            var apply  = Instantiate(_applyCamPrefab);

            switch (i)
            {
                case 0: player.transform.position = _centerReference.transform.position + Vector3.right;
                    break;
                case 1: player.transform.position = _centerReference.transform.position - Vector3.right;
                    break;
                case 2: player.transform.position = _centerReference.transform.position + Vector3.forward;
                    break;
                case 3: player.transform.position = _centerReference.transform.position - Vector3.forward;
                    break;
            }
            
            player.transform.name = player.transform.name.Replace("(Clone)","") + "_playerID_" + i;
            
            var controller = player.GetComponent<PlayerController>();
            controller.SetNewCenter(_centerReference.transform);
            // The controller id comes from the joined gamepad, while PlayerId is the one-based
            // slot, so player 1 may be on any gamepad.
            controller.ControllerId = GameInfo.PlayerJoinInformation[i].GamePadId;
            controller.PlayerId = i + 1;
            controller.GetComponent<PlayerMaterial>().SetMaterial(GameInfo.PlayerJoinInformation[i].Material);

            apply.GetComponent<ApplyCamTransform>().ApplyPlayerSettings(player.transform, _centerReference.transform, PlayerNum, i);
            apply.transform.name = apply.transform.name.Replace("(Clone)","") + "_playerID_" + i;
        }
    }

    public void StopTimer()
    {
        _timerRunning = false;
    }

    public void StartTimer(float time)
    {
        _gameTimer = time;
        _timerRunning = true;
    }

    public void InitializeLevelSystem()
    {
        // Creates five levels, converting the zero-based PlayerSet back into a player count.
        levelManager = new LevelManager(5, (int)PlayerNum + 1, deliveryPlaces, this);
    }
}
