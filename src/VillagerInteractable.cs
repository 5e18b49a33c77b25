/// <summary>
/// Contract for things a Villager can interact with and be assigned to, with IsAssigned reporting
/// whether one has been assigned.
/// </summary>
public interface VillagerInteractable
{
    void OnInteract(Villager villager);
    bool IsAssigned();
    void Assign(Villager villager);
}
