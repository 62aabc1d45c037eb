/*
 * Runs the join menu. Pressing Action on an unclaimed controller 1 to 4 adds a player icon, Dash
 * on a joined controller cycles its colour, and Action on a joined controller stores the join list
 * in GameInfo and loads scene 1. Colours come from PlayerMaterials, and no two players share one
 * while a free colour exists. Icons are laid out in a row centred on x = 0 at height _yOffset.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerMenuJoin : MonoBehaviour
{
    [SerializeField] private float _yOffset = -120;
    [SerializeField] private float _xOffset = 30;

    public Material[] PlayerMaterials;

    [SerializeField] private GameObject _playerJoinIcon;
    [SerializeField] private GameObject _jointHintInfo;

    private List<PlayerGamepadInfo> _playerInfo = new List<PlayerGamepadInfo>();
    private List<int> _gamePadId = new List<int>();

    private void AddPlayer(int gamePadId)
    {
        // Allows at most four players; extra calls do nothing.
        if(_playerInfo.Count >= 4)
            return;
        
        var icon = Instantiate(_playerJoinIcon, transform);
        var info = icon.GetComponent<PlayerGamepadInfo>();
        info.GamePadId = gamePadId;
        info.PlayerId = _playerInfo.Count;
        info.ColorId = 0;
        info.Material = PlayerMaterials[0];
        info.Player.SetMaterial(PlayerMaterials[0]);
        
        _playerInfo.Add(info);
        // The new player starts on colour 0 and is stepped forward to the next unused colour.
        NextMaterial(_playerInfo.Count - 1);
        ReOrderIcons();
    }

    /// <summary>
    /// Advances the colour index with wraparound, at most PlayerMaterials.Length times, stopping at
    /// the first colour no other player holds. With 4 materials and colour 1 taken, a player on 0
    /// moves to 1, which is shared, then to 2, and stops there. If every colour is taken, the index
    /// ends back where it started.
    /// </summary>
    private void NextMaterial(int playerId)
    {
        for (int i = 0; i < PlayerMaterials.Length; i++)
        {
            _playerInfo[playerId].ColorId++;
            _playerInfo[playerId].ColorId %= PlayerMaterials.Length;
            _playerInfo[playerId].Material = PlayerMaterials[_playerInfo[playerId].ColorId];
            _playerInfo[playerId].Player.SetMaterial(PlayerMaterials[_playerInfo[playerId].ColorId]);

            if (!CheckIfMaterialIsUsed(_playerInfo[playerId].ColorId))
                return;
        }
    }

    private bool CheckIfMaterialIsUsed(int colorId)
    {
        return _playerInfo.Count(p => p.ColorId == colorId) > 1 ;
    }

    /// <summary>
    /// Neighbouring icons are 2 * _xOffset apart and centred. Two players sit at -x and +x; four
    /// sit at -3x, -x, x and 3x.
    /// </summary>
    private void ReOrderIcons()
    {
        switch (_playerInfo.Count)
        {
            case 1: 
                _playerInfo[0].transform.localPosition = new Vector3(0,_yOffset,0);
                break;
            case 2:
                _playerInfo[0].transform.localPosition = new Vector3(-_xOffset,_yOffset,0);
                _playerInfo[1].transform.localPosition = new Vector3(_xOffset,_yOffset,0);
                break;
            case 3:
                _playerInfo[0].transform.localPosition = new Vector3(-_xOffset*2,_yOffset,0);
                _playerInfo[1].transform.localPosition = new Vector3(0,_yOffset,0);
                _playerInfo[2].transform.localPosition = new Vector3(_xOffset*2,_yOffset,0);
                break;
            case 4:
                _playerInfo[0].transform.localPosition = new Vector3(-_xOffset*3,_yOffset,0);
                _playerInfo[1].transform.localPosition = new Vector3(-_xOffset,_yOffset,0);
                _playerInfo[2].transform.localPosition = new Vector3(_xOffset,_yOffset,0);
                _playerInfo[3].transform.localPosition = new Vector3(_xOffset*3,_yOffset,0);
                break;
        }
    }

    void Start()
    {
        _gamePadId.Add(1);
        _gamePadId.Add(2);
        _gamePadId.Add(3);
        _gamePadId.Add(4);
    }

    void Update()
    {
        // Joined players are checked before free pads, so the Action press that adds a player
        // cannot also start the game in that same frame.
        for (int i = 0; i < _playerInfo.Count; i++)
        {
            if (InputManager.GetButtonDown("Action", _playerInfo[i].GamePadId))
            {
                StartGame();
            }
            if (InputManager.GetButtonDown("Dash", _playerInfo[i].GamePadId))
            {
                NextMaterial(i);
            }
        }
        for (int i = 0; i < _gamePadId.Count; i++)
        {
            if (InputManager.GetButtonDown("Action", _gamePadId[i]))
            {
                AddPlayer(_gamePadId[i]);
                // The loop breaks right after the removal, so only one pad joins per frame. The
                // hint hides once all four pads have joined.
                _gamePadId.Remove(_gamePadId[i]);
                if (_gamePadId.Count > 0) break;
                _jointHintInfo.SetActive(false);
                break;
            }
        }
    }

    private void StartGame()
    {
        // Replaces the shared join list that GameManager reads when the game scene loads.
        GameInfo.PlayerJoinInformation.Clear();
        GameInfo.PlayerJoinInformation.AddRange(_playerInfo);
        
        SceneManager.LoadScene(1);
    }
}
