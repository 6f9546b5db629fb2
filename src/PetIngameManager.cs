using UnityEngine;

/// <summary>
/// Picks the pet object of the current deck's pet; pets holds one Pet per pet index.
/// </summary>
public class PetIngameManager : MonoBehaviour
{
    public static PetIngameManager instance;

    public Pet[] pets;
    public Pet currentPet;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        DataObtainPet used = DataObtainPet.UsedPet();
        currentPet = used == null ? null : pets[used.Index];
    }
}
