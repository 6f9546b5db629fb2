/*
 * UI for one box slot. It finds its slot from its position among its siblings and shows the empty,
 * opening or opened panel with the box's sprite. Once per real-time second it refreshes the
 * countdown and skip-cost labels, and it redraws the panels when the slot's state changes. Tapping
 * passes the slot's data to boxInfo.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using System.Collections;
public class ObtainBox : MonoBehaviour
{
    [SerializeField]
    GameObject empty;
    [SerializeField]
    GameObject opening;
    [SerializeField]
    Image openingIcon;
    [SerializeField]
    Text openingCash;
    [SerializeField]
    Text openingTime;
    [SerializeField]
    GameObject opened;
    [SerializeField]
    Image openedIcon;

    private BoxState currentState;

    private int order;
    public BoxInfo boxInfo;


    public void OnClick()
    {
        boxInfo.SetForOther(DataObtainBox.GetAt(order));
    }

    void Start()
    {
        // Sibling order must match slot order, so the first child shows slot 0.
        order = transform.GetSiblingIndex();
        UpdateState();
        RoutineCountDown = StartCoroutine(CountDown());
    }

    public void UpdateState()
    {
        DataObtainBox data = DataObtainBox.GetAt(order);
        // The state is cached so CountDown can tell when it changes, e.g. from OPENING to OPENED
        // at the deadline.
        currentState = data.State;
        switch (data.State)
        {
            case BoxState.EMPTY:
                opening.SetActive(false);
                opened.SetActive(false);
                empty.SetActive(true);
                break;
            case BoxState.READY:
                // OpenStart calls UpdateState on this slot again before notifying the networking
                // manager.
                data.OpenStart(this);
                break;
            case BoxState.OPENING:
                opening.SetActive(true);
                opened.SetActive(false);
                empty.SetActive(false);
                openingIcon.sprite = data.Data.sprite;
                break;
            case BoxState.OPENED:
                openedIcon.sprite = data.Data.sprite;
                opening.SetActive(false);
                opened.SetActive(true);
                empty.SetActive(false);
                break;
        }
    }
    Coroutine RoutineCountDown;

    IEnumerator CountDown()
    {
        while (true)
        {
            DataObtainBox data = DataObtainBox.GetAt(order);
            if (data.index != -1)
            {
                // Labels update only for filled slots. WaitForSecondsRealtime keeps the one-second
                // tick independent of timeScale.
                openingTime.text = timeToString(data.RemainTime);
                openingCash.text = data.OpenNeedCash.ToString("N0");
            }

            if (data.State != currentState)
            {
                UpdateState();
            }

            yield return new WaitForSecondsRealtime(1);
        }
    }

    public static string timeToString(int time)
    {
        // Splits the seconds into clamped hour, minute and second parts and shows the two largest
        // units, each followed by its localized unit string: 3725 gives 1 and 2, and 125 gives 2
        // and 5. Negative input clamps to zero, e.g. -30 shows 0 seconds.
        int h = Mathf.Clamp(time / 3600, 0, 10000);
        int m = Mathf.Clamp(time % 3600 / 60, 0, 60);
        int s = Mathf.Clamp(time % 60, 0, 60);
        StringBuilder sb = new StringBuilder(30);
        if (h > 0)
        {
            sb.Append(h); sb.Append(LocalizeManager.instance.GetString(45) + " "); sb.Append(m); sb.Append(LocalizeManager.instance.GetString(46));
        }
        else if (m > 0)
        {
            sb.Append(m); sb.Append(LocalizeManager.instance.GetString(46) + " "); sb.Append(s); sb.Append(LocalizeManager.instance.GetString(23));
        }
        else
        {
            sb.Append(s); sb.Append(LocalizeManager.instance.GetString(23));
        }
        return sb.ToString();
    }
}
