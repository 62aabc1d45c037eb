/// <summary>
/// Interactable give the PlayerAction script the possibility to interact with an object that derives from Interactable.
/// Each Object is concreted in its own script.
/// </summary>
public interface IInteractable
{
    PickUpBehaviour Interact();
    bool Interact(PickUpBehaviour pickUp);
    string TypeName();
    void Activate(int id);
    void Deactivate(int id);
}
