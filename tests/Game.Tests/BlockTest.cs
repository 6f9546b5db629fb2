/*
 * Exercises pooled blocks: crack sprites by hp band, dividing and maker blocks that spawn others,
 * stage-dependent max hp, training mode, the door mode, fragments and the blue box push. The
 * constructor starts story mode and steps once, so every test begins on a running stage. Pop takes
 * a block from a numbered pool or a given pool, places it at the origin and optionally sets its
 * max hp. Live counts only active blocks, because pushed pool objects stay in the scene but
 * inactive.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static SceneBuilder;
using static UnityEngine.EngineHost;

public class BlockTest : GameTest
{
    public BlockTest()
    {
        Game.StartStory();
        Step(0.02f);
    }

    static Block Pop(int pool, float hp = 100, ObjectPool from = null)
    {
        var block = (from ?? ObjectPoolManager.Instance.blockPoolList[pool]).PopObject() as Block;
        block.Gen(Vector3.zero);
        // A hp of 0 or less keeps the max hp that Gen gave the block, which the strong-block test
        // relies on.
        if (hp > 0) block.maxhp = hp;
        return block;
    }

    static int Live<T>() where T : Component
    {
        return Object.FindObjectsOfType<T>().Count(b => b.gameObject.activeInHierarchy);
    }

    [Fact]
    public void ABlockCracksByHpBandsAndDiesOnce()
    {
        Game.StartChallenge();
        Step(0.02f);
        // Two blocks are popped, so the box count reads 2 and drops to 1 when one dies.
        Pop(0);
        var block = Pop(0);
        var sr = block.GetComponent<SpriteRenderer>();
        Assert.Equal(("crack0", 2), (sr.sprite.name, MainChallengeManager.Instance.boxCount));
        // With max hp 100, 30 damage leaves 70 and shows crack1. Another 45 leaves 25 and shows
        // crack3, and the last 25 reaches 0.
        block.OnDamaged(30);
        Assert.Equal("crack1", sr.sprite.name);
        block.OnDamaged(45);
        Assert.Equal("crack3", sr.sprite.name);
        block.OnDamaged(25);
        block.DieByInGame();
        block.Push();
        Assert.Equal((false, 1), (block.gameObject.activeSelf, MainChallengeManager.Instance.boxCount));
        // Tuple parts evaluate left to right, so the first pop returns the pushed block and the
        // second pop gets a different one.
        Assert.Equal((block, false), (Pop(0), Pop(0) == block));
    }

    [Fact]
    public void BlocksAreThrownByDividingAndByBlockMakeInPlay()
    {
        // Killing the pool 1 block leaves 2 live blocks, and popping the maker makes 3. After
        // another 4 seconds it has added 8 more, for 11. Once the maker is pushed the count drops
        // to 10, and no more are made.
        Pop(1).OnDamaged(100);
        Assert.Equal(2, Live<Block>());
        var maker = Pop(3, 0);
        Run(1f);
        Assert.Equal(3, Live<Block>());
        Run(4f);
        Assert.Equal(3 + 8, Live<Block>());
        maker.Push();
        Run(4f);
        Assert.Equal(10, Live<Block>());
    }

    [Fact]
    public void StrongBlocksHaveTenfoldRateOnTheLastStage()
    {
        var map = DataMap.CurrentMap;
        // Pool 2 blocks get 20 times the stage box hp, and 200 times once the stage index is set
        // to the stage count. Pool 0 blocks keep the plain box hp in both cases.
        Assert.Equal((map.CurrentStage.boxHp * 20, map.CurrentStage.boxHp), (Pop(2, 0).maxhp, Pop(0, 0).maxhp));
        map.CurrentStageIndex = map.stages.Count;
        Assert.Equal((map.CurrentStage.boxHp * 200, map.CurrentStage.boxHp), (Pop(2, 0).maxhp, Pop(0, 0).maxhp));
    }

    [Fact]
    public void TrainingCountsDamageInsteadOfHp()
    {
        Activate(Obj("Training").AddComponent<TrainingManager>().gameObject);
        var block = Pop(0);
        HitAll(40);
        // In training the block's hp stays 100 while the 40 damage is added to the manager's
        // total.
        Assert.Equal((100f, 40f), (block.hp, TrainingManager.Instance.TotalDamage));
    }

    [Fact]
    public void ADoorDrivesTheGaugeAndClearsTheMode()
    {
        // The door mode's walls, texts and gauge are wired by hand before activation, with one
        // Text serving as both title and description.
        var mode = Obj("Door").AddComponent<BreakDoorBoxManager>();
        mode.WallTop = mode.WallBottom = Obj("Wall", mode.transform);
        mode.stageTitleText = mode.stageDescText = Child<Text>("Text", mode.transform);
        mode.doorHpGauge = Child<Image>("Gauge", mode.transform);
        Activate(mode.gameObject);
        var door = Pop(0, 100, new ObjectPool(BlockPrefab<DoorBlock>("DoorBlock")));
        Assert.Equal(1, mode.boxCount);
        door.OnDamaged(25);
        // The gauge shows hp over max hp, 75 / 100 = 0.75. The remaining 75 damage clears the mode
        // and brings the box count to 0.
        Assert.Equal(0.75f, mode.doorHpGauge.fillAmount);
        door.OnDamaged(75);
        Assert.Equal((IngameState.Clear, 0), (mode.ingameState, mode.boxCount));
        RunUntil(() => mode.ingameState == IngameState.End);
    }

    [Fact]
    public void FragmentsPopInFourAndReturnAndBlueBoxesPushBoxes()
    {
        var gen = Obj("Gen").AddComponent<GenFragment>();
        var blue = gen.gameObject.AddComponent<BlueBox>();
        Activate(gen.gameObject);
        gen.gen();
        Run(0.1f);
        Assert.Equal(4, Live<Fragment>());
        Run(2.5f);
        Assert.Equal(0, Live<Fragment>());
        // A box at x = 1 is sent to the blue box trigger twice, first with its own tag and then
        // untagged. The expected velocity of (1.4, 0) is checked only after both calls.
        var box = Pop(0).GetComponent<Rigidbody2D>();
        box.transform.position = new Vector3(1, 0, 0);
        blue.SendMessage("OnTriggerStay2D", box.GetComponent<Collider2D>());
        box.tag = "Untagged";
        blue.SendMessage("OnTriggerStay2D", box.GetComponent<Collider2D>());
        Assert.True(box.velocity == new Vector2(1.4f, 0));
    }
}
