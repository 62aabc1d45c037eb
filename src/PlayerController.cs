/*
 * Moves a player around a centre transform. Horizontal input rotates the player's offset about the
 * world up axis, and vertical input changes its distance from the centre. Update reads input and
 * runs the dash timer, while FixedUpdate applies the motion through the Rigidbody and clamps the
 * distance between MinRadius and MaxRadius. A centre reference must be set, through SetNewCenter
 * or the inspector, before FixedUpdate runs.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class PlayerController : MonoBehaviour
{
    [SerializeField] private Transform _centerReference;

    [SerializeField] private float _radiusSpeed = 1;
    [SerializeField] private float _angleSpeed = 1;
    [SerializeField] private float _dashSpeed = 2;
    [SerializeField] private float MinRadius = 2;
    [SerializeField] private float MaxRadius = 20;

    private Rigidbody _rigidbody;
    private Animator _animator;
    private DustTrail _dustTrail;
    
    private float _orbitChange;
    private float _radiusChange; 
    private float _dash;
    public int PlayerId;
    public int ControllerId;
    


    // Start is called before the first frame update
    private void Start()
    {
        _rigidbody = GetComponent<Rigidbody>();
        _animator = GetComponentInChildren<Animator>();
        _dustTrail = GetComponent<DustTrail>();
    }

    // Update is called once per frame
    private void Update()
    {
        // The axes are negated before scaling, so positive vertical input moves the player toward
        // the centre.
        _orbitChange = -InputManager.GetAxis("Horizontal", ControllerId) * _angleSpeed;
        _radiusChange = -InputManager.GetAxis("Vertical", ControllerId) * _radiusSpeed;

        // A new dash starts only once the previous one has decayed. _dash jumps to _dashSpeed and
        // falls at twice _dashSpeed per second, so each dash lasts about half a second whatever
        // the speed.
        if (_dash < float.Epsilon && InputManager.GetButtonDown("Dash", ControllerId))
            _dash = _dashSpeed;

        if (_dash > 0)
            _dash -= Time.deltaTime * _dashSpeed * 2;
    }

    public void SetNewCenter(Transform reference)
    {
        _centerReference = reference;
    }

    void FixedUpdate()
    {
        // The dash scales only the rotation. For example, a _dash of 2 makes the angle step three
        // times the normal size.
        float orbitDash = 1 + Mathf.Clamp(_dash, 0, float.MaxValue);
        
        // axisAngle is the rotated offset, so the centre plus axisAngle alone would give the orbit
        // position. radiusAngle adds the radial step along the old offset direction.
        Vector3 axisAngle = Quaternion.AngleAxis(_orbitChange * orbitDash,Vector3.up) * (_rigidbody.transform.position - _centerReference.position);
        Vector3 radiusAngle = (_rigidbody.transform.position - _centerReference.position).normalized * _radiusChange;

        Vector3 newPosition = _centerReference.position + radiusAngle + axisAngle;
        Vector3 direction = newPosition - transform.position;

        if (direction.sqrMagnitude > float.Epsilon)
        {
            transform.LookAt(newPosition);
            _animator.SetBool("running", true);
            _dustTrail.Running(true);
        }
        else
        {
            _animator.SetBool("running", false);
            _dustTrail.Running(false);
        }

        // Clamping keeps the direction of the combined offset but fixes its length. For example, a
        // result 25 units from the centre with MaxRadius 20 is pulled back to 20.
        if (Vector3.Distance(newPosition, _centerReference.position) < MinRadius)
            newPosition = _centerReference.position + (radiusAngle + axisAngle).normalized * MinRadius;

        if (Vector3.Distance(newPosition, _centerReference.position) > MaxRadius)
            newPosition = _centerReference.position + (radiusAngle + axisAngle).normalized * MaxRadius;

        _rigidbody.MovePosition(newPosition);
    }
}
