using UnityEngine;

/// <summary>
/// Menu pages; one shown at a time, chosen by its GameObject name.
/// </summary>
public class PageManager : MonoBehaviour
{
    private static PageManager instance;
    public static PageManager Instance { get { return instance; } }

    public GameObject[] pages;
    public string currentPage;

    void Awake()
    {
        if (instance == null)
            instance = this;
    }

    public void Select(string name)
    {
        GameObject selected = null;
        foreach (GameObject page in pages)
        {
            page.SetActive(page.name == name);
            if (page.name == name)
                selected = page;
        }
        if (selected == null)
            return;
        currentPage = name;
        // Only some pages (the clan ranking) answer it.
        selected.SendMessage("OnSelectPage", SendMessageOptions.DontRequireReceiver);
    }
}
