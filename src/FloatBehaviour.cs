/*
 * Bobs the object along floatDirection around its starting position on a sine wave. frequency sets
 * the phase rate in radians per second and amplitude the peak offset.
 */
using UnityEngine;

public class FloatBehaviour : MonoBehaviour
{
    private Vector3 initialPos;
    public Vector3 floatDirection = Vector3.up;
    public float frequency = 1f;
    public float amplitude = 0.15f;
    private float timer;

    private void Start()
    {
        initialPos = transform.position;
    }

    private void Update()
    {
        timer += Time.deltaTime * frequency;
        transform.position = initialPos + floatDirection * (Mathf.Sin(timer) * amplitude);
    }
}
