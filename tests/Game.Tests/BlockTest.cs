using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BlockTest : GameTest
{
    public BlockTest()
    {
        Game.StartStory();
        EngineHost.Step(0.02f);
    }

    static Block Pop(int pool, float hp = 100f)
    {
        var block = ObjectPoolManager.Instance.blockPoolList[pool].PopObject() as Block;
        block.Gen(Vector3.zero);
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
        EngineHost.Step(0.02f);
        var challenge = MainChallengeManager.Instance;
        Pop(0);
        var block = Pop(0);
        var sr = block.GetComponent<SpriteRenderer>();
        Assert.Equal(("crack0", 2), (sr.sprite.name, challenge.boxCount));
        block.OnDamaged(30);
        Assert.Equal("crack1", sr.sprite.name);
        block.OnDamaged(45);
        Assert.Equal("crack3", sr.sprite.name);
        block.OnDamaged(25);
        block.DieByInGame();
        block.Push();
        Assert.Equal((false, 1), (block.gameObject.activeSelf, challenge.boxCount));
        Assert.Same(block, Pop(0));
        Assert.NotSame(block, Pop(0));
    }

    [Fact]
    public void ADividingBlockThrowsItsBlocks()
    {
        Pop(1).OnDamaged(100);
        Assert.Equal(2, Live<Block>());
    }

    [Fact]
    public void BlockMakeThrowsWhileInPlayAndStopsOnPush()
    {
        var prefab = SceneBuilder.BlockPrefab<Block>("Maker");
        prefab.gameObject.AddComponent<BlockMake>();
        var maker = new ObjectPool(prefab).PopObject() as Block;
        maker.Gen(Vector3.zero);
        EngineHost.Run(1f);
        Assert.Equal(1, Live<Block>());
        EngineHost.Run(4f);
        Assert.Equal(1 + 8, Live<Block>());
        maker.Push();
        EngineHost.Run(4f);
        Assert.Equal(8, Live<Block>());
    }

    [Fact]
    public void StrongBlocksHaveTenfoldRateOnTheLastStage()
    {
        float hp = DataMap.CurrentMap.CurrentStage.boxHp;
        Assert.Equal(hp * 20, Pop(2, 0).maxhp);
        Assert.Equal(hp, Pop(0, 0).maxhp);
        DataMap.CurrentMap.CurrentStageIndex = DataMap.CurrentMap.stages.Count;
        hp = DataMap.CurrentMap.CurrentStage.boxHp;
        Assert.Equal(hp * 200, Pop(2, 0).maxhp);
        Assert.Equal(hp, Pop(0, 0).maxhp);
    }

    [Fact]
    public void TrainingCountsDamageInsteadOfHp()
    {
        SceneBuilder.Activate(SceneBuilder.Obj("Training").AddComponent<TrainingManager>().gameObject);
        var block = Pop(0);
        SceneBuilder.HitAll(40);
        Assert.Equal(100f, block.hp);
        Assert.Equal(40f, TrainingManager.Instance.TotalDamage);
        EngineHost.Run(1.1f);
        Assert.Equal((40f, 0f), (TrainingManager.Instance.lastDps, TrainingManager.Instance.Dps));
    }

    [Fact]
    public void ADoorDrivesTheGaugeAndClearsTheMode()
    {
        var mode = SceneBuilder.Obj("Door").AddComponent<BreakDoorBoxManager>();
        mode.WallTop = SceneBuilder.Obj("Top", mode.transform);
        mode.WallBottom = SceneBuilder.Obj("Bottom", mode.transform);
        mode.stageTitleText = SceneBuilder.Child<Text>("Title", mode.transform);
        mode.stageDescText = SceneBuilder.Child<Text>("Desc", mode.transform);
        mode.doorHpGauge = SceneBuilder.Child<Image>("Gauge", mode.transform);
        SceneBuilder.Activate(mode.gameObject);
        EngineHost.Step(0.02f);
        var door = new ObjectPool(SceneBuilder.BlockPrefab<DoorBlock>("DoorBlock")).PopObject() as Block;
        door.Gen(Vector3.zero);
        door.maxhp = 100;
        Assert.Equal(1, mode.boxCount);
        door.OnDamaged(25);
        Assert.Equal(0.75f, mode.doorHpGauge.fillAmount);
        door.OnDamaged(75);
        Assert.Equal((IngameState.Clear, 0), (mode.ingameState, mode.boxCount));
        RunUntil(() => mode.ingameState == IngameState.End);
    }

    [Fact]
    public void FragmentsPopInFourAndReturnAfterTwoAndAHalfSeconds()
    {
        var gen = SceneBuilder.Obj("Gen").AddComponent<GenFragment>();
        SceneBuilder.Activate(gen.gameObject);
        gen.gen();
        EngineHost.Run(0.1f);
        Assert.Equal(4, Live<Fragment>());
        EngineHost.Run(2.5f);
        Assert.Equal(0, Live<Fragment>());
    }

    [Fact]
    public void ABlueBoxPushesBoxesAway()
    {
        var blue = SceneBuilder.Obj("Blue").AddComponent<BlueBox>();
        SceneBuilder.Activate(blue.gameObject);
        var box = Pop(0);
        box.transform.position = new Vector3(1, 0, 0);
        var pet = MainManager.Instance.charactor.gameObject.AddComponent<Rigidbody2D>();
        blue.SendMessage("OnTriggerStay2D", box.GetComponent<Collider2D>());
        blue.SendMessage("OnTriggerStay2D", pet.gameObject.AddComponent<Collider2D>());
        Assert.Equal(new Vector2(1.4f, 0), box.GetComponent<Rigidbody2D>().velocity - Vector2.zero);
        Assert.Equal(Vector2.zero, pet.velocity);
    }
}
