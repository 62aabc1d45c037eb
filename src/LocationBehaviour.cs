/*
 * A station that turns delivered inputs into outputs. Accepted pick-ups are hidden and stored.
 * When enough are present and output has room, CheckCanProduce consumes one full input set and
 * sets canProduce. Update then advances productionTimer to productionTime and calls Produce, which
 * spawns the outputs stacked on outputMarker. Players take outputs one at a time through
 * Interact(), which speeds production up when nothing is ready. The renderer's material reflects
 * activation and production state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LocationBehaviour : MonoBehaviour, IInteractable
{
    [SerializeField] private Material matIdle;
    [SerializeField] private Material matProduce;
    [SerializeField] private Material matActive;
    [SerializeField] private float productionTime = 5.0f;
    [SerializeField] private int maxOutputCapacity = 1;

    public GameObject outputMarker;
    
    private Renderer renderer;

    [SerializeField] private LocationType locType;
    [SerializeField] private List<PickUpType> input;
    [SerializeField] private List<PickUpType> output;
    [SerializeField] private List<PickUpBehaviour> inputInventory;
    [SerializeField] private List<PickUpBehaviour> outputInventory;
    [SerializeField] private List<int> activatingPlayers;
    [SerializeField] private bool canProduce;
    [SerializeField] private float productionTimer;

    [SerializeField] private float _speedupTime;

    [SerializeField] private bool _clickOnly;

    private void Awake()
    {
        renderer = GetComponent<Renderer>();
        if (input == null)
        {
            input = new List<PickUpType>();
        }

        if (output == null)
        {
            output = new List<PickUpType>();
        }

        inputInventory = new List<PickUpBehaviour>();
        outputInventory = new List<PickUpBehaviour>();

        // A station with no inputs needs nothing consumed, so it starts producing immediately.
        if (input.Count == 0)
        {
            canProduce = true;
        }

        SelectMaterial();
        activatingPlayers = new List<int>();
    }

    private void Update()
    {
        if (canProduce)
        {
            // With _clickOnly the timer never advances by time. Only the _speedupTime added in
            // Interact() moves it.
            if (!_clickOnly)
            {
                productionTimer += Time.deltaTime;
            }
            
            if (productionTimer >= productionTime)
            {
                productionTimer = 0.0f;
                Produce();
                // canProduce must be cleared first, because CheckCanProduce returns at once while
                // it is true. Clearing it lets the next cycle start, consuming stored inputs if a
                // full set is present.
                canProduce = false;
                CheckCanProduce();
                SelectMaterial();
            }
        }
    }

    void Produce()
    {
        // Each output entry spawns one pick-up stacked by its own height: outputs [A, B] on an
        // empty inventory put A at 0 and B at one height up. If a prefab is missing, the method
        // returns early. Items already made stay in the inventory, and the marker is not updated.
        for (int i = 0; i < output.Count; i++)
        {
            var newPickUp = PickUpFactory.CreatePickUp(outputMarker.transform, output[i]);
            if (newPickUp == null)
            {
                Debug.LogError($"Can not produce {output[i]}. No Prefab available.");
                return;
            }
            outputInventory.Add(newPickUp);
            float height = newPickUp.transform.localScale.y;
            newPickUp.transform.localPosition = Vector3.up * ((outputInventory.Count - 1) * height);
        }
        
        
        if (outputInventory.Count > 0)
        {
            outputMarker.SetActive(true);
        }
        else
        {
            outputMarker.SetActive(false);
        }
    }

    void CheckCanProduce()
    {
        if (canProduce)
        {
            return;
        }

        // Capacity is checked before a cycle, and Produce then adds every output. With capacity 1
        // and two outputs, the inventory holds 2.
        if (maxOutputCapacity <= outputInventory.Count)
        {
            canProduce = false;
            return;
        }
        
        bool canMake = true;
        // Counts how many of each type one cycle needs: inputs [A, A, B] give {A: 2, B: 1}.
        Dictionary<PickUpType, int> requirements = new Dictionary<PickUpType, int>();
        
        foreach (var type in input)
        {
            if (requirements.ContainsKey(type))
            {
                requirements[type] += 1;
            }
            else
            {
                requirements.Add(type, 1);
            }
        }
        
        foreach (var kv in requirements)
        {
            canMake &= (inputInventory
                .Count(i => i.PickUpType == kv.Key) >= kv.Value);
        }


        if (canMake)
        {
            // One stored item is consumed per input entry, duplicates included. First cannot fail
            // here, since the counts were just verified.
            foreach (var pt in input)
            {
                var first = inputInventory.First(i => i.PickUpType == pt);
                inputInventory.Remove(first);
                Destroy(first.gameObject);
            }
        }

        canProduce = canMake;
    }

    private void SelectMaterial()
    {
        if (renderer == null)
        {
            return;
        }
        
        // Activation takes priority over the producing look.
        if (activatingPlayers.Count > 0)
        {
            renderer.material = matActive;
        }
        else if (canProduce)
        {
            renderer.material = matProduce;
        } else
        {
            renderer.material = matIdle;
        }
    }

    /// <summary>
    /// Returns null unless a player is activated here. With output ready, the oldest item is taken
    /// and production is re-checked now that capacity is freed. Otherwise _speedupTime is added to
    /// productionTimer and null is returned. That added time persists even while no cycle runs, so
    /// it counts toward the next one.
    /// </summary>
    public PickUpBehaviour Interact()
    {
        if (activatingPlayers.Count == 0)
            return null;

        PickUpBehaviour pickUp = null;

        if (outputInventory.Count > 0)
        {
            pickUp = outputInventory[0];
            outputInventory.RemoveAt(0);
        }
        else
        {
            productionTimer += _speedupTime;
            return null;
        }

        if (outputInventory.Count < 1)
        {
            outputMarker.SetActive(false);
        }

        CheckCanProduce();
        // Reparenting before the restack means the loop below only moves items still under the
        // marker.
        pickUp.transform.SetParent(transform);
        pickUp.transform.localScale = Vector3.one;
        pickUp.transform.localPosition = Vector3.zero;
        for (int i = 0; i < outputMarker.transform.childCount; i++)
        {
            // The remaining items restack one unit apart from the bottom.
            outputMarker.transform.GetChild(i).transform.localPosition = Vector3.up * i;
        }

        return pickUp;
    }

    /// <summary>
    /// Any type listed in input is accepted, with no activation check and no limit on how many are
    /// stored.
    /// </summary>
    public bool Interact(PickUpBehaviour pickUp)
    {
        if (input.Count > 0 && input.Any(i => pickUp.PickUpType == i))
        {
            inputInventory.Add(pickUp);
            pickUp.gameObject.SetActive(false);
            pickUp.transform.SetParent(transform);
            CheckCanProduce();
            return true;
        }

        return false;
    }

    public string TypeName()
    {
        return locType.ToString();
    }

    public void Activate(int id)
    {
        activatingPlayers.Add(id);
        SelectMaterial();
    }

    public void Deactivate(int id)
    {
        activatingPlayers.RemoveAll(i => i == id);
        SelectMaterial();
    }
}
