/*
 * A carryable item that reports its type and hands itself out when taken. Interact() disables its
 * solid collider and returns the item only when it has no parent; Dropped re-enables the collider.
 * It accepts no items, and activation does nothing.
 */
using UnityEngine;

public class PickUpBehaviour : MonoBehaviour, IInteractable
{
    public PickUpType PickUpType => type;
    [SerializeField] private PickUpType type;

    [SerializeField] private Material matActive;
    [SerializeField] private Material matIdle;
    private Renderer renderer;
    private Collider physColl;

    public PickUpBehaviour Interact()
    {
        // The collider is disabled even when null is returned for a parented item.
        physColl.enabled = false;
        if (transform.parent == null)
        {
            return this;
        }
        return null;
    }

    public bool Interact(PickUpBehaviour pickUp)
    {
        return false;
    }
    
    public string TypeName()
    {
        return type.ToString();
    }

    public void Activate(int id)
    {
        
    }

    public void Deactivate(int id)
    {
        
    }

    public void Dropped()
    {
        physColl.enabled = true;
    }

    private void Awake()
    {
        renderer = GetComponent<Renderer>();
        // physColl ends up as the last non-trigger collider found on this object or its children.
        // Trigger colliders are never toggled, and physColl stays null if none are solid.
        var colls = GetComponentsInChildren<Collider>();
        foreach (var coll in colls)
        {
            if (!coll.isTrigger)
            {
                physColl = coll;
            }
        }
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
