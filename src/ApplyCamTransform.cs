/*
 * Keeps a camera on a horizontal circle of radius _radius around a center transform, on the side
 * where the player stands and _height above the center, and turns it to face the center.
 * ApplyPlayerSettings assigns both references and picks this camera's split-screen viewport.
 * LateUpdate then eases the rig toward its target every frame. The child camera is cached in
 * OnEnable, and ApplyPlayerSettings dereferences it, so the component must have been enabled
 * before that call.
 */
using UnityEngine;

public class ApplyCamTransform : MonoBehaviour
{
    [SerializeField] private Transform _playerReference;
    private int _playerId;
    [SerializeField] private Transform _centerReference;
    [SerializeField] private float _radius = 18.0f;
    [SerializeField] private float _height = 10.0f;
    [SerializeField, Range(0.0f, 1.0f)] float _lerp = 0.1f;

    private Vector3 _targetPosition;

    private Camera _camera;
    private void OnEnable()
    {
        _camera = GetComponentInChildren<Camera>();
    }
    // Start is called before the first frame update
    void Start()
    {
       
    }

    public void ApplyPlayerSettings(Transform playerReference, Transform centerReference, PlayerSet set, int playerId)
    {
        switch (set)
        {
            case PlayerSet.OnePlayer:
                _camera.rect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
                break;
            case PlayerSet.TwoPlayer:
                // The screen splits into left and right halves: playerId 0 gives x 0 and playerId
                // 1 gives x 0.5.
                _camera.rect = new Rect(playerId/2.0f, 0.0f, 0.5f, 1.0f);
                break;
            case PlayerSet.ThreePlayer:
            case PlayerSet.FourPlayer:
                // Quadrants with a bottom-left viewport origin: id 0 gives (0, 0.5) top-left, 1
                // gives (0.5, 0.5) top-right, 2 gives (0, 0) bottom-left and 3 gives (0.5, 0)
                // bottom-right.
                _camera.rect = new Rect((playerId%2)/2.0f, (((playerId/2)/2.0f)-0.5f)*-1, 0.5f, 0.5f);
                break;
        }
        _playerReference = playerReference;
        _centerReference = centerReference;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        var delta = _playerReference.position - _centerReference.position;
        // Dropping the vertical part keeps the camera's height set only by _height, not by how
        // high the player is.
        delta = new Vector3(delta.x, 0, delta.z);
        // If the player is straight above or on the center, the zero-length delta normalizes to
        // zero, so the target sits directly over the center.
        _targetPosition = _centerReference.position + (delta.normalized * _radius) + Vector3.up*_height;
        
        // At 60 fps each frame closes _lerp of the remaining gap, 0.1 by default. At 30 fps the
        // factor doubles to 0.2, so speed stays roughly the same. Vector3.Lerp clamps factors
        // above 1.
        transform.position = Vector3.Lerp(transform.position, _targetPosition, Time.deltaTime * 60.0f * _lerp);
        
        var delta2 = transform.position - _centerReference.position;
        delta2 = new Vector3(delta2.x, 0, delta2.z);
        
        // The direction is taken from the eased position, not the target, so the view always
        // points at the center with no pitch.
        transform.forward = -delta2.normalized;
    }
}
