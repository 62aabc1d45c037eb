/*
 * Lets a player pick up, hand over and drop items by pressing Action on their own controller.
 * Trigger colliders keep a list of nearby IInteractable objects with the most recently entered
 * first, and interaction always goes to that first entry. FixedUpdate mirrors the list into the
 * public tar and targetList strings for inspection. PlayerId and ControllerId are read from the
 * PlayerController on the same object.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerAction : MonoBehaviour
{
    [SerializeField] PickUpBehaviour currentItem;
    private List<IInteractable> currentTargets;
    public string tar;
    public List<string> targetList;

    private Animator _animator;

    [SerializeField] private Transform _itemPosition;
    [SerializeField] private Transform _leftHand;
    [SerializeField] private Transform _rightHand;

    private PlayerController _controller;

    public int PlayerId => _controller.PlayerId;
    public int ControllerId => _controller.ControllerId;

    void Start()
    {
        _animator = GetComponentInChildren<Animator>();
        _controller = GetComponent<PlayerController>();
        currentTargets = new List<IInteractable>();
        targetList = new List<string>();
    }

    void Update()
    {
        if (InputManager.GetButtonDown("Action", ControllerId))
        {
            DoInteractAction();
        }
    }

    private void FixedUpdate()
    {
        if (currentTargets.Count > 0)
        {
            // tar holds the name of the front target, and targetList is resized in place to match
            // currentTargets.
            tar = currentTargets[0].TypeName();

            for (int i = 0; i < currentTargets.Count; i++)
            {
                if (i < targetList.Count)
                {
                    targetList[i] = currentTargets[i].TypeName();
                }
                else
                {
                    targetList.Add(currentTargets[i].TypeName());
                }
            }

            // Trims leftover entries when the target list has shrunk. With 5 names and 3 targets,
            // index 3 is removed twice.
            for (int i = targetList.Count - currentTargets.Count ; i > 0; i--)
            {
                targetList.RemoveAt(currentTargets.Count);
            }
        }
        else
        {
            tar = "None";
            targetList.Clear();
        }
    }

    private void DoInteractAction()
    {
        // Presses made while the PickingRight animation plays on layer 0 are ignored.
        if (_animator.GetCurrentAnimatorStateInfo(0).IsName("PickingRight"))
            return;

        if (currentTargets.Count == 0)
        {
            if (currentItem != null)
            {
                DropItem();
                _animator.SetBool("hold", false);
            }
        }
        else
        {
            if (currentItem == null)
            {
                // When empty-handed, asks the front target for an item. On success the item is
                // parented to the hand anchor and that target is removed from the list.
                currentItem = currentTargets[0].Interact();

                if (currentItem != null)
                {
                    currentItem.transform.SetParent(_itemPosition);
                    currentItem.transform.localPosition = Vector3.zero;

                    currentTargets.RemoveAt(0);

                    _animator.SetBool("hold", true);
                }
                else
                {
                    // When no item is returned, only the picking animation plays.
                    _animator.Play("PickingRight");
                }
            }
            else
            {
                // When carrying an item, the target decides whether to take it. If it returns
                // false, the item stays in hand.
                if (currentTargets[0].Interact(currentItem))
                {
                    currentItem = null;

                    _animator.SetBool("hold", false);
                }
            }
        }
    }
    
    void DropItem()
    {
        currentItem.transform.SetParent(null);
        currentItem.Dropped();
        currentItem = null;
    }

    private void OnTriggerEnter(Collider other)
    {
        var interactable = other.GetComponentInParent<IInteractable>();
        if(interactable != null)
        {
            // The newest target goes to the front, so it receives the next interaction.
            currentTargets.Insert(0, interactable);
            interactable.Activate(PlayerId);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        var interactable = other.GetComponentInParent<IInteractable>();

        if (interactable != null)
        {
            interactable.Deactivate(PlayerId);
            currentTargets.Remove(interactable);
        }
    }
}
