/*
 * Fills the clan ranking page. OnSelectPage starts a coroutine that clears old rows, posts a
 * checksummed form to the clan ranking endpoint, and turns the returned JSON into one row per
 * clan. A loading text stays visible for the whole request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DuoNET;

public class RankClanManager : MonoBehaviour
{
    public ClanList prefabClanList;
    public Transform content;
    public GameObject loadingTextObj;
    List<ClanList> list = new List<ClanList>();

    private void OnSelectPage()
    {
        StartCoroutine(IeLoadClans());
    }

    private IEnumerator IeLoadClans()
    {
        loadingTextObj.SetActive(true);

        var form = new NETForm();
        form.AddChecksum();

        // Old rows are removed before the request starts, so the page stays empty while loading.
        for (var i = content.childCount - 1; i >= 0; i--)
        {
            Destroy(content.GetChild(i).gameObject);
        }
        list.Clear();
        var www = new WWW(Const.URL_BASE + "rank/clan.php", form);
        yield return www;
        // A failed request's text is parsed as is; an empty answer leaves the page empty.
        var json = JsonUtility.FromJson<JsonClanList>(www.text);
        for (var i = 0; json != null && json.clans != null && i < json.clans.Count; i++)
        {
            var go = Instantiate(prefabClanList, content);
            // A clan's rank is its position in the returned order plus one.
            go.Init(json.clans[i], i + 1);
            list.Add(go);
        }

        loadingTextObj.SetActive(false);
    }
}
