/*
 * When UpdateInit runs, petText shows the pet in use, as "Pet 2 +5%" for index 2 and value 5, or
 * stays empty with no pet in use.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Menu view of the current deck's pet.
/// </summary>
public class PetManager : MonoBehaviour
{
    private static PetManager instance;
    public static PetManager Instance { get { return instance; } }

    public Text petText;

    void Awake()
    {
        if (instance == null)
            instance = this;
    }

    public void UpdateInit()
    {
        DataObtainPet pet = DataObtainPet.UsedPet();
        petText.text = pet == null ? string.Empty : "Pet " + pet.Index + " +" + pet.Value + "%";
    }
}
