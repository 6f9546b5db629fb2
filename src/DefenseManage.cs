/*
 * Runs a defense stage in which the box count is shown against the stage's time value. The first
 * instance becomes the singleton and the current in-game manager. Setting boxCount updates the
 * counter text and swaps the warning animation, and once play starts a coroutine keeps the
 * camera's x following the character.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class DefenseManage : IngameManagerBase {

    private static DefenseManage instance;
    public static DefenseManage Instance { get { return instance; } }
    private int _boxCount = 0;
    private Animator anim;
    [SerializeField]
    private Text counttext;
    public Transform etcTransform;

    private Transform cameraTf;

    void Awake()
    {
        // Later copies skip setup and leave the first instance in place.
        if (instance == null)
        {
            instance = this;
            IngameManagerBase.NowInstance = this;
            anim = GetComponent<Animator>();
            cameraTf = MainManager.Instance.mainCamera.GetComponent<Transform>();
        }
    }

    

    public int boxCount {
        get {
            return _boxCount;
        }

        set
        {
            // Negative values are clamped to 0.
            _boxCount = Mathf.Clamp(value, 0, int.MaxValue);
            counttext.text = " " + _boxCount + " / " +
                DataMap.CurrentMap.CurrentStage.time;
            // Danger plays when the count exactly reaches the stage time; counts above it change
            // the text but leave the animation as it is.
            if (_boxCount == DataMap.CurrentMap.CurrentStage.time)
            {
                anim.Play("Danger", 0, 0);
            }
            else if(_boxCount < DataMap.CurrentMap.CurrentStage.time)
            {
                anim.Play("Normal", 0, 0);
            }
        }
    }

    protected override void SetWallAndCharPos()
    {
        // Viewport y 1.3 puts the top wall above the visible screen; the bottom wall, etcTransform
        // and the character all share the point at y 0.2.
        Vector3 pos = MainManager.Instance.mainCamera.ViewportToWorldPoint(new Vector2(0.5f, 1.3f));
        pos.z = 0;
        WallTop.transform.position = pos;
        pos = MainManager.Instance.mainCamera.ViewportToWorldPoint(new Vector2(0.5f, 0.2f));
        pos.z = 0;
        WallBottom.transform.position = pos;
        etcTransform.position = pos;
        MainManager.Instance.charactor.transform.position = pos;
    }

    public override void Retry()
    {
        Ready();
        GameManager.Instance.StartStory();
    }

    public override void NextStage()
    {
        base.NextStage();
    }

    protected override void OnGameInit()
    {
        SetStageInfo("집지키기 : WAVE 1", "박스들이 쳐들어온다 으아앍");
        Ready();
    }

    protected override void OnGameReady()
    {
        
    }

    protected override void OnGamePlayStart()
    {
        StartCoroutine( RoutineCamera());
    }

    protected override void OnGameClear()
    {

    }

    protected override void OnGameFail()
    {

    }

    protected override void OnGameEnd()
    {

    }

    protected override void OnGamePause()
    {

    }

    private IEnumerator RoutineCamera()
    {
        
        // Each frame closes 10% of the x gap, e.g. camera x 0 and character x 10 give 1, then 1.9;
        // the loop ends only when the coroutine is stopped or the object is disabled.
        while (true)
        {
            Vector3 v = cameraTf.transform.position;
            v.x = Mathf.Lerp(v.x, MainManager.Instance.charactor.transform.position.x, 0.1f);
            cameraTf.transform.position = v;
            yield return null;
        }
    }
}
