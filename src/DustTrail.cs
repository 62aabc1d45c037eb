using UnityEngine;

/// <summary>
/// Switches dust emission on or off each frame according to the last Running call.
/// </summary>
public class DustTrail : MonoBehaviour
{
    private bool runs;
    ParticleSystem dust;
    // Start is called before the first frame update
    void Start()
    {
        dust = GetComponent<ParticleSystem>();
    }

    // Update is called once per frame
    void Update()
    {
        if (runs)
        {
            dust.enableEmission = true;
            return;
        }
        
        dust.enableEmission = false;
    }

    public void Running(bool b)
    {
        runs = b;
    }
}
