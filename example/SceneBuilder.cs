// The engine's content, built in code: the scenes' objects and the prefabs that Unity would load
// from scene and prefab files. The example and the tests start the game through StartGame.
using System;
using System.Collections.Generic;
using Facebook.Unity.Example;
using UnityEngine;
using UnityEngine.UI;

public static class SceneBuilder
{
    public static readonly Sprite Blank = new Sprite("blank");
    static GameObject attacker;
    static RiftAttack rift;

    /// <summary>
    /// Starts the game as the player does: the persistent objects, then the first scene.
    /// </summary>
    public static void StartGame()
    {
        EngineHost.Reset();
        EngineHost.RegisterScene("NewMenu", BuildMenu);
        EngineHost.RegisterScene("Challenge", () => BuildMode(Challenge));
        EngineHost.RegisterScene("Story", () => BuildMode(Defense));
        EngineHost.RegisterScene("ClanAttack", BuildClanAttack);
        EngineHost.RegisterScene("MigrationLoad", () => { BuildPersistent(); UnityEngine.SceneManagement.SceneManager.LoadScene("NewMenu"); });
        EngineHost.RegisterScene("NetworkingError", () => Activate(Obj("NetworkingError")));
        EngineHost.RegisterScene("FacebookExample", BuildFacebookExample);
        BuildPersistent();
        UnityEngine.SceneManagement.SceneManager.LoadScene("NewMenu");
    }

    // ---- building blocks ----

    /// <summary>
    /// A new object, inactive until Activate so its components wake with their fields set, as a
    /// loaded scene's do.
    /// </summary>
    public static GameObject Obj(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        if (parent == null) go.SetActive(false);
        else go.transform.SetParent(parent);
        return go;
    }

    public static T Child<T>(string name, Transform parent) where T : Component
    {
        return Obj(name, parent).AddComponent<T>();
    }

    public static GameObject Panel(string name, Transform parent)
    {
        var go = Obj(name, parent);
        go.SetActive(false);
        return go;
    }

    public static void Activate(params GameObject[] roots)
    {
        foreach (var go in roots) go.SetActive(true);
    }

    static void Set(object target, string field, object value)
    {
        EngineHost.Set(target, field, value);
    }

    static Sprite[] Sprites(int n)
    {
        var s = new Sprite[n];
        for (int i = 0; i < n; i++) s[i] = new Sprite("crack" + i);
        return s;
    }

    /// <summary>
    /// What a struck thing carries: the death mark, the damage number and three hit sounds.
    /// </summary>
    static void HitParts(GameObject go)
    {
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Animator>();
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<Collider2D>();
        Child<Deathmark>("Deathmark", go.transform);
        var number = Obj("Number", go.transform);
        number.AddComponent<Text>();
        number.AddComponent<GenNumber>();
        for (int i = 0; i < 3; i++) Child<AudioSource>("Hit" + i, go.transform);
    }

    public static T BlockPrefab<T>(string name) where T : Block
    {
        var go = EngineHost.NewPrefab(name);
        go.tag = "box";
        HitParts(go);
        Child<GenCoin>("Coin", go.transform);
        var block = go.AddComponent<T>();
        Set(block, "sprites", Sprites(4));
        go.AddComponent<Damaged>();
        return block;
    }

    public static T BossPrefab<T>(string name) where T : Damaged
    {
        var go = EngineHost.NewPrefab(name);
        HitParts(go);
        var boss = go.AddComponent<Boss>();
        Set(boss, "dieEffect", EngineHost.NewPrefab("BossDie"));
        return go.AddComponent<T>();
    }

    /// <summary>
    /// The rift skill: its "attack" clip throws the follow-up that the rune in slot three calls for.
    /// </summary>
    public static RiftAttack RiftPrefab()
    {
        if (rift == null)
        {
            var followUp = EngineHost.NewPrefab("RiftRune");
            followUp.AddComponent<Collider2D>();
            followUp.AddComponent<RiftRuneAttack>();
            var go = EngineHost.NewPrefab("Rift");
            go.AddComponent<Collider2D>();
            EngineHost.SetAnimationEvent(go.AddComponent<Animator>(), "attack", "MakeRuneEffect");
            rift = go.AddComponent<RiftAttack>();
            rift.skillname = "rift";
            rift.skillRiftRune = followUp;
        }
        return rift;
    }

    static ObjectPoolManager Pools()
    {
        var pools = Obj("ObjectPool").AddComponent<ObjectPoolManager>();
        var divide = BlockPrefab<Block>("DivideBlock");
        var blockDivide = divide.gameObject.AddComponent<BlockDivide>();
        Set(blockDivide, "divideCount", 2);
        var strong = BlockPrefab<Block>("StrongBlock");
        Set(strong, "HpRate", 20f);
        pools.blockPoolList.Add(new ObjectPool(BlockPrefab<Block>("Block")));
        pools.blockPoolList.Add(new ObjectPool(divide));
        pools.blockPoolList.Add(new ObjectPool(strong));
        var gen = BlockPrefab<GenBlock>("GenBlock");
        gen.gameObject.AddComponent<BlockMake>();
        pools.blockPoolList.Add(new ObjectPool(gen));
        var fragment = EngineHost.NewPrefab("Fragment");
        fragment.AddComponent<SpriteRenderer>();
        fragment.AddComponent<Rigidbody2D>();
        pools.fragmentPool = new ObjectPool(fragment.AddComponent<Fragment>());
        return pools;
    }

    /// <summary>
    /// The camera, the hero, the pools and the pets that every playing scene holds.
    /// </summary>
    static List<GameObject> Stage()
    {
        var cam = Obj("Main Camera");
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        var camera = cam.AddComponent<Camera>();
        var hero = Obj("Hero");
        var main = Obj("MainManager").AddComponent<MainManager>();
        main.mainCamera = camera;
        main.charactor = hero.AddComponent<MainChar>();
        main.maskRenderer = Child<SpriteRenderer>("Mask", hero.transform);
        var pets = Obj("Pets").AddComponent<PetIngameManager>();
        pets.pets = new Pet[5];
        for (int i = 0; i < 5; i++)
        {
            var pet = Panel("Pet" + i, pets.transform);
            pet.AddComponent<Attack>().damage = 10;
            pets.pets[i] = pet.AddComponent<Pet>();
        }
        return new List<GameObject> { cam, hero, main.gameObject, Pools().gameObject, pets.gameObject };
    }

    static void Mode(IngameManagerBase mode)
    {
        EngineHost.SetAnimationEvent(mode.gameObject.AddComponent<Animator>(), "Danger", "Fail");
        mode.WallTop = Obj("WallTop", mode.transform);
        mode.WallBottom = Obj("WallBottom", mode.transform);
        mode.stageTitleText = Child<Text>("Title", mode.transform);
        mode.stageDescText = Child<Text>("Desc", mode.transform);
        Set(mode, "counttext", Child<Text>("Count", mode.transform));
    }

    static void BuildMode(Func<GameObject> build)
    {
        var roots = Stage();
        roots.Add(build());
        Activate(roots.ToArray());
    }

    // ---- scenes ----

    static void Persistent(GameObject go)
    {
        UnityEngine.Object.DontDestroyOnLoad(go);
        go.SetActive(true);
    }

    static void BuildPersistent()
    {
        Persistent(Obj("LocalizeManager").AddComponent<LocalizeManager>().gameObject);

        var game = Obj("GameManager").AddComponent<GameManager>();
        game.alertText = Panel("Alert", game.transform).AddComponent<Text>();
        game.audioBeep = Child<AudioSource>("Beep", game.transform);
        game.audioCancel = Child<AudioSource>("Cancel", game.transform);
        game.bgmNormal = Child<AudioSource>("Bgm", game.transform);
        game.purchaseLoadingPanelObj = Panel("PurchaseLoading", game.transform);
        game.quitConfirmPanelObj = Panel("QuitConfirm", game.transform);
        game.maskImage = Child<Image>("Mask", game.transform);
        game.tipList.Add("Tap a box to break it.");
        Persistent(game.gameObject);

        var net = Obj("NetworkingManager").AddComponent<NetworkingManager>();
        net.errorAlert = Panel("ErrorAlert", net.transform);
        net.loadingAlert = Panel("LoadingAlert", net.transform);
        net.daeriAlert = Panel("DaeriAlert", net.transform);
        net.errorAlertLoading = Child<Text>("Dots", net.errorAlert.transform);
        Persistent(net.gameObject);

        Persistent(Obj("RuneEffectManager").AddComponent<RuneEffectManager>().gameObject);
        var quest = Obj("QuestDataManager").AddComponent<QuestDataManager>();
        quest.BtnQuestClear = Panel("QuestClearMark", quest.transform);
        Persistent(quest.gameObject);
        Persistent(Obj("PlayTypeQuestDataManager").AddComponent<PlayTypeQuestDataManager>().gameObject);
        Persistent(Obj("UnityAdsController").AddComponent<UnityAdsController>().gameObject);
        var obtain = Obj("ObtainMaskManager").AddComponent<ObtainMaskManager>();
        obtain.resultCanvas = obtain.gameObject.AddComponent<Canvas>();
        obtain.resultCanvas.enabled = false;
        obtain.resultText = Child<Text>("Result", obtain.transform);
        obtain.resultIcon = Child<Image>("Icon", obtain.transform);
        Persistent(obtain.gameObject);
        Persistent(Obj("IAPManager").AddComponent<IAPManager>().gameObject);
        Persistent(Obj("FbManager").AddComponent<FbManager>().gameObject);
    }

    static void BuildMenu()
    {
        var roots = Stage();

        var menu = Obj("NewMenu").AddComponent<NewMenuManager>();
        menu.StoryRankTextUi = Child<Text>("StoryRank", menu.transform);
        menu.ChallengeRankTextUi = Child<Text>("ChallengeRank", menu.transform);
        Child<DeviceManager>("Device", menu.transform);
        Child<ExpBoostIcon>("ExpBoost", menu.transform);

        var pages = Obj("Pages").AddComponent<PageManager>();
        var rank = Panel("RankClan", pages.transform).AddComponent<RankClanManager>();
        rank.prefabClanList = ClanListPrefab();
        rank.content = Obj("Content", rank.transform).transform;
        rank.loadingTextObj = Panel("Loading", rank.transform);
        var ban = Panel("Ban", pages.transform);
        ban.AddComponent<Text>();
        ban.AddComponent<BanDeviceId>();
        pages.pages = new[] { Panel("Nickname", pages.transform), Panel("Tutorial", pages.transform), rank.gameObject, ban };

        var deck = Obj("Deck").AddComponent<DeckManager>();
        deck.deckTab = new CanvasGroup[3];
        for (int i = 0; i < 3; i++) deck.deckTab[i] = Child<CanvasGroup>("Tab" + i, deck.transform);
        deck.canvasBuyDeck = deck.gameObject.AddComponent<Canvas>();
        deck.canvasBuyDeck.enabled = false;
        deck.textNeedDia = Child<Text>("NeedDia", deck.transform);
        deck.textNeedToken = Child<Text>("NeedToken", deck.transform);

        var views = Obj("Views");
        var skills = Child<SkillManager>("Skills", views.transform);
        skills.slotImages = new Image[5];
        for (int i = 0; i < 5; i++) skills.slotImages[i] = Child<Image>("Slot" + i, skills.transform);
        Child<PetManager>("Pet", views.transform).petText = Child<Text>("PetText", views.transform);
        Child<MaskManager>("Mask", views.transform).maskImage = Child<Image>("MaskImage", views.transform);
        Child<RuneManager>("Runes", views.transform);
        Child<QuestAlertUpdater>("QuestAlert", views.transform);

        var clan = Child<ClanManager>("Clan", views.transform);
        clan.clanPanel = Panel("ClanPanel", clan.transform);
        clan.noClanPanel = Panel("NoClanPanel", clan.transform);
        clan.nameText = Child<Text>("Name", clan.transform);
        clan.messageText = Child<Text>("Message", clan.transform);
        clan.memberCountText = Child<Text>("Members", clan.transform);
        clan.chatText = Child<Text>("Chat", clan.transform);
        clan.inviteText = Child<Text>("Invite", clan.transform);
        clan.foundCanvas = Child<Canvas>("Found", clan.transform);
        clan.settingCanvas = Child<Canvas>("Setting", clan.transform);
        clan.prefabClanList = ClanListPrefab();
        clan.findContent = Obj("FindContent", clan.transform).transform;

        var profile = Child<UserProfile>("Profile", views.transform);
        profile.canvas = profile.gameObject.AddComponent<Canvas>();
        profile.canvas.enabled = false;
        profile.nicknameText = Child<Text>("Nickname", profile.transform);
        profile.levelText = Child<Text>("Level", profile.transform);
        profile.storyRankText = Child<Text>("StoryRank", profile.transform);
        profile.challengeRankText = Child<Text>("ChallengeRank", profile.transform);
        profile.clanText = Child<Text>("Clan", profile.transform);

        var setting = Child<SettingManager>("Setting", views.transform);
        setting.input_load_id = Child<InputField>("LoadId", setting.transform);
        setting.input_load_pw = Child<InputField>("LoadPw", setting.transform);
        setting.passwordText = Child<Text>("Password", setting.transform);

        var coupon = Obj("Coupon", views.transform);
        coupon.AddComponent<InputField>();
        coupon.AddComponent<CouponInputField>();
        var couponButton = Obj("CouponButton", views.transform);
        couponButton.AddComponent<Button>();
        couponButton.AddComponent<BtnCouponReset>();

        // The manager collects its items in Awake, so they wake first.
        var picker = Obj("ChallengePicker");
        picker.SetActive(true);
        for (int i = 0; i < DataChallenge.Count; i++)
        {
            var item = Obj("Level" + i, picker.transform);
            item.AddComponent<RectTransform>();
            item.AddComponent<Text>().text = i.ToString();
            item.AddComponent<ChallengeList>();
        }
        picker.AddComponent<ChallengeManager>();

        roots.AddRange(new[] { menu.gameObject, pages.gameObject, deck.gameObject, views, picker });
        roots.AddRange(Quests());
        roots.AddRange(new[] { Boxes(), Auto() });
        Activate(roots.ToArray());
    }

    static ClanList ClanListPrefab()
    {
        var row = EngineHost.NewPrefab("ClanList").AddComponent<ClanList>();
        row.rankText = Child<Text>("Rank", row.transform);
        row.nameText = Child<Text>("Name", row.transform);
        row.messageText = Child<Text>("Message", row.transform);
        row.memberText = Child<Text>("Members", row.transform);
        return row;
    }

    static GameObject[] Quests()
    {
        var info = Obj("QuestInfo");
        var infoCanvas = info.AddComponent<Canvas>();
        infoCanvas.enabled = false;
        var questInfo = info.AddComponent<QuestInfo>();
        foreach (var f in new[] { "questMarkImg", "questStatusBarImg", "rewardBtnImg" })
            Set(questInfo, f, Child<Image>(f, info.transform));
        foreach (var f in new[] { "titleText", "questInfoText", "questStatusText", "rewardCoinText", "rewardDiaText", "rewardMaskTokenText", "rewardExpText" })
            Set(questInfo, f, Child<Text>(f, info.transform));

        var quests = Obj("Quest");
        quests.AddComponent<Canvas>();
        for (int i = 0; i < 5; i++)
        {
            var card = Obj("Quest" + i, quests.transform).AddComponent<QuestList>();
            Set(card, "levelText", Child<Text>("Level", card.transform));
            Set(card, "questContentsText", Child<Text>("Contents", card.transform));
            Set(card, "questIcon", Child<Image>("Icon", card.transform));
            Set(card, "rewardBtnImg", Child<Image>("RewardButton", card.transform));
            Set(card, "unableColor", Color.gray);
            Set(card, "ableColor", Color.yellow);
        }
        var manager = quests.AddComponent<QuestManager>();
        Set(manager, "questInfoCanvas", infoCanvas);
        return new[] { info, quests };
    }

    static GameObject Boxes()
    {
        var root = Obj("Boxes");
        var infoObj = Obj("BoxInfo", root.transform);
        var info = infoObj.AddComponent<BoxInfo>();
        info.boxInfoCanvas = infoObj.AddComponent<Canvas>();
        info.boxInfoCanvas.enabled = false;
        foreach (var f in new[] { "BtnInfoBuyText", "infoChallengeValue", "infoAddHint", "infoCoinValue", "infoDiaValue", "infoMaskTokenValue", "infoExpValue", "infoTitle", "openingCash", "openingTime" })
            Set(info, f, Child<Text>(f, infoObj.transform));
        info.infoIcon = Child<Image>("Icon", infoObj.transform);
        info.infoAddValue = new[] { Child<Text>("Add0", infoObj.transform), Child<Text>("Add1", infoObj.transform) };
        info.btnsForShop = Obj("ShopButtons", infoObj.transform);
        info.btnsForOther = Obj("OtherButtons", infoObj.transform);
        info.btnOpenVideo = Obj("OpenVideo", info.btnsForOther.transform);
        info.btnOpenDia = Obj("OpenDia", info.btnsForOther.transform);
        info.btnOpen = Obj("Open", info.btnsForOther.transform);
        info.spriteForPet = new Sprite("pet");
        info.spriteForRune = new Sprite("rune");

        var slots = Obj("Slots", root.transform);
        for (int i = 0; i < 5; i++)
        {
            var box = Obj("Slot" + i, slots.transform).AddComponent<ObtainBox>();
            box.boxInfo = info;
            Set(box, "empty", Obj("Empty", box.transform));
            var opening = Obj("Opening", box.transform);
            Set(box, "opening", opening);
            Set(box, "openingIcon", Child<Image>("Icon", opening.transform));
            Set(box, "openingCash", Child<Text>("Cash", opening.transform));
            Set(box, "openingTime", Child<Text>("Time", opening.transform));
            var opened = Obj("Opened", box.transform);
            Set(box, "opened", opened);
            Set(box, "openedIcon", Child<Image>("Icon", opened.transform));
        }
        return root;
    }

    static GameObject Auto()
    {
        var go = Obj("Auto");
        go.AddComponent<Canvas>().enabled = false;
        var auto = go.AddComponent<AutoManager>();
        auto.rewardText = Child<Text>("Reward", go.transform);
        auto.expRewardText = Child<Text>("ExpReward", go.transform);
        auto.mapTitle = Child<Text>("MapTitle", go.transform);
        auto.tipText = Child<Text>("Tip", go.transform);
        auto.WallLeft = Obj("WallLeft", go.transform);
        auto.WallRight = Obj("WallRight", go.transform);
        auto.WallTop = Obj("WallTop", go.transform);
        auto.WallBottom = Obj("WallBottom", go.transform);
        auto.defaultSkillIconSprite = Blank;
        auto.activeSkillIcon = Child<Image>("ActiveSkill", go.transform);
        auto.activeSkillCollImage = Child<Image>("ActiveSkillCool", go.transform);
        auto.skillIconsParentTf = Obj("SkillBar", go.transform).transform;
        auto.skillIconList = new List<SkillIcon>();
        auto.noneSkillBtn = EngineHost.NewPrefab("NoneSkill");
        var icon = EngineHost.NewPrefab("SkillIcon").AddComponent<SkillIcon>();
        icon.iconImage = Child<Image>("Icon", icon.transform);
        icon.coolDownImage = Child<Image>("Cool", icon.transform);
        icon.onObj = Obj("On", icon.transform);
        auto.skillBtn = icon;
        return go;
    }

    static GameObject Challenge()
    {
        var go = Obj("Challenge");
        var challenge = go.AddComponent<MainChallengeManager>();
        Mode(challenge);
        Set(challenge, "countAnim", go.AddComponent<Animator>());
        challenge.hpFillImage = Child<Image>("Hp", go.transform);
        challenge.scoretext = Child<Text>("Score", go.transform);

        var dash = BossPrefab<Damaged>("DashBoss");
        dash.gameObject.AddComponent<BossDash>();
        var child = BossPrefab<Damaged>("SmallBoss");
        var divide = BossPrefab<Damaged>("DivideBoss");
        Set(divide.gameObject.AddComponent<BossDivide>(), "dividePrefab", child.GetComponent<Boss>());
        Set(divide.gameObject.GetComponent<BossDivide>(), "divideCount", 2);
        divide.gameObject.AddComponent<BossMakeBlockOnDamaged>();
        var heal = BossPrefab<BossUndamaged>("HealBoss");
        heal.sr = heal.GetComponent<SpriteRenderer>();
        heal.gameObject.AddComponent<BossRecovery>();
        EngineHost.SetAnimationEvent(heal.GetComponent<Animator>(), "heal", "Heal");
        heal.gameObject.AddComponent<BossMakeBlockOnTime>().makeCount = 2;
        heal.gameObject.AddComponent<BossMakeManyBlock>();
        Set(challenge, "bossArray", new[] { dash.GetComponent<Boss>(), divide.GetComponent<Boss>(), heal.GetComponent<Boss>() });
        return go;
    }

    static GameObject Defense()
    {
        var go = Obj("Defense");
        var defense = go.AddComponent<DefenseManage>();
        Mode(defense);
        defense.etcTransform = Obj("Etc", go.transform).transform;
        return go;
    }

    /// <summary>
    /// The Facebook SDK example scene with its three menus.
    /// </summary>
    static void BuildFacebookExample()
    {
        var menus = Obj("FacebookMenus");
        menus.AddComponent<AccessTokenMenu>();
        menus.AddComponent<AppEvents>();
        menus.AddComponent<AppLinks>();
        Activate(menus);
    }

    static void BuildClanAttack()
    {
        var roots = Stage();
        var go = Obj("ClanBoss");
        HitParts(go);
        var block = go.AddComponent<ClanBlock>();
        go.AddComponent<Damaged_ClanBoss>().clanBlock = block;
        roots.Add(go);
        Activate(roots.ToArray());
    }

    // ---- the physics engine's part ----

    /// <summary>
    /// Delivers one hit to every live thing that can be struck, as a collision would, and returns
    /// how many were hit.
    /// </summary>
    public static int HitAll(float damage, string skill = "summon")
    {
        if (attacker == null)
        {
            attacker = new GameObject("HeroAttack");
            attacker.AddComponent<Collider2D>();
            attacker.AddComponent<Attack>();
        }
        var attack = attacker.GetComponent<Attack>();
        attack.damage = damage;
        attack.skillname = skill;
        int n = 0;
        foreach (var target in UnityEngine.Object.FindObjectsOfType<Damaged>())
        {
            if (!target.gameObject.activeInHierarchy) continue;
            target.OnTriggerEnter2D(attacker.GetComponent<Collider2D>());
            n++;
        }
        return n;
    }
}
