/*
 * Assigns one material to every renderer listed in the inspector, recolouring the player model.
 */
using UnityEngine;

public class PlayerMaterial : MonoBehaviour
{
    [SerializeField] private Renderer[] Renderers;

    public void SetMaterial(Material material)
    {
        foreach(var render in Renderers)
        {
            render.material = material;
        }
    }
}
