/*
 * Shows a pick-up type by giving the renderer the preview material that PickUpFactory returns for
 * it. ChangeType stores the type and reruns Start, so the material updates at once. This relies on
 * Awake having cached the renderer.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class PreviewBehaviour : MonoBehaviour
{
    private MeshRenderer myRenderer;
    [SerializeField] private PickUpType pickUpType;

    private void Awake()
    {
        myRenderer = GetComponent<MeshRenderer>();
    }

    void Start()
    {
        SetMaterial(PickUpFactory.GetPreviewMaterial(pickUpType));
    }

    private void SetMaterial(Material mat)
    {
        myRenderer.material = mat;
    }

    public void ChangeType(PickUpType pickUpType)
    {
        this.pickUpType = pickUpType;
        Start();
    }
}
