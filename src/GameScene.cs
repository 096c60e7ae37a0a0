/*
 * Builds the whole game in code and links its parts together. BuildScene runs in this order: the
 * services object with audio and the GameController, the ground and the player, the camera, the
 * chunk factory with its difficulty zones, the background, the object pools, and last the UI
 * canvas through BuildMenus. Helpers such as Menu<T>, UI and BackButton read the static fields
 * while a build runs, so the value each field holds at that moment ends up in the menu being made,
 * and the order of creation matters. Button lambdas read _menuManager when clicked, and it is set
 * only in the last step of BuildMenus. Prefabs are kept as inactive GameObjects, and the pool
 * copies them.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Com.LuisPedroFonseca.ProCamera2D;
using IAPs;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The game's start. There is no scene file: this builds in code what the scene and its prefabs
/// held, with the inspector values and references the scripts read and blank placeholder art, and
/// wires the buttons as the scene did.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// The bounce of platforms and enemies: about 21 units at the player's mass and gravity.
    /// </summary>
    private const float kPlatformJumpPower = 400f;

    /// <summary>
    /// Parent of every UI object. BuildScene sets it before any menu or label is made, since all
    /// the UI helpers hang their objects from it.
    /// </summary>
    private static Transform _canvas;
    /// <summary>
    /// Added to the Services object before the menus are made, so that Menu&lt;T&gt; can hand it to
    /// each menu and the HUD, pause, retry and bubble buttons can bind its handlers.
    /// </summary>
    private static GameController _gameController;
    /// <summary>
    /// The button lambdas read this when they are clicked, not when they are made. It is assigned
    /// only at the end of BuildMenus, so clicks work only once a build has finished.
    /// </summary>
    private static MenuManager _menuManager;
    /// <summary>
    /// Menu&lt;T&gt; copies this into every menu it makes, so it is set at the start of BuildMenus,
    /// before the first menu.
    /// </summary>
    private static CollectableHeaderDisplay _header;
    /// <summary>
    /// Menu&lt;T&gt; copies this into each menu. Menus made before it is assigned in BuildMenus get
    /// whatever value it held at that time.
    /// </summary>
    private static NotEnoughCurrency _notEnoughCurrency;
    /// <summary>
    /// Every back button and the game-over home button show this menu.
    /// </summary>
    private static BaseMenu _titleMenu;

    public static void Build()
    {
        // BuildScene is handed to Engine.Load instead of being called here, and BuildScene is what
        // does all the building.
        Engine.Load(BuildScene);
    }

    private static void BuildScene()
    {
        // Static fields keep their values from one build to the next. Clearing this one means the
        // only manager the button lambdas can reach is the one this build creates at the end of
        // BuildMenus.
        _menuManager = null;
        // The daily word is picked before the displays that show it wake.
        string dailyWord = Dailys.DailyTaskManager.Manager.CurrentWord;

        // The scene's own services.
        GameObject services = new GameObject("Services");
        // One object holds three separate AudioSources, for GUI, gameplay and the kill channel,
        // plus a clip array for each audio enum.
        AudioController audio = services.AddComponent<AudioController>();
        audio.guiSource = services.AddComponent<AudioSource>();
        audio.gameplaySource = services.AddComponent<AudioSource>();
        audio.killChannel = services.AddComponent<AudioSource>();
        // Clips makes one clip per enum member, in the order Enum.GetNames returns them (sorted by
        // value), and names each clip after its member.
        audio.menuClips = Clips(typeof(AudioController.MenuAudioType));
        audio.gameplayClips = Clips(typeof(AudioController.GameplayAudioType));
        audio.gameOverScreenScoresTally = AudioClip.Create("GameOverTally", 4.5f);
        services.AddComponent<GlobalLaserState>();
        SpritesMapObject sprites = services.AddComponent<SpritesMapObject>();
        // Holds one sprite per letter: index 0 is 'A' and index 25 is 'Z'. For example, i = 2
        // gives 'A' + 2, the sprite named "C". Each is 0.6 by 0.6 units, which Blank turns into a
        // 60 by 60 texture.
        sprites.letterSprites = new Sprite[26];
        for (int i = 0; i < 26; i++)
        {
            sprites.letterSprites[i] = Blank(((char)('A' + i)).ToString(), 0.6f, 0.6f);
        }
        // The GameController lives on the same Services object. Its menu, player and HUD fields
        // stay empty until the end of BuildMenus.
        _gameController = services.AddComponent<GameController>();

        // The player's own skeleton data. CharacterSkeleton builds a new asset on every call, so
        // the player and each menu graphic get separate assets.
        SkeletonDataAsset characterData = CharacterSkeleton();

        // Ground and player.
        GameObject ground = new GameObject("Ground");
        // The box is 20 wide and 1 tall, and its centre sits 0.5 below the object's origin. It
        // therefore spans y -1 to 0, which puts the ground's top surface exactly at the Ground
        // object's height.
        BoxCollider2D groundBox = ground.AddComponent<BoxCollider2D>();
        groundBox.size = new Vector2(20f, 1f);
        groundBox.offset = new Vector2(0f, -0.5f);

        GameObject playerObj = new GameObject("Player");
        // Tagged "Player" so that code looking the object up by tag finds it.
        playerObj.tag = "Player";
        Rigidbody2D body = playerObj.AddComponent<Rigidbody2D>();
        body.gravityScale = GameConstants.PLAYER_GRAVITY_SCALE;
        BoxCollider2D playerBox = playerObj.AddComponent<BoxCollider2D>();
        playerBox.size = GameConstants.PLAYER_COLLIDER_SIZE;
        playerBox.offset = GameConstants.PLAYER_COLLIDER_OFFSET;
        MeshRenderer playerMesh = playerObj.AddComponent<MeshRenderer>();
        playerMesh.size = new Vector3(1f, 2f, 0f);
        // Uses the asset made at 896. Its animation names are the ones the player's string fields
        // below refer to.
        SkeletonAnimation playerSkel = playerObj.AddComponent<SkeletonAnimation>();
        playerSkel.skeletonDataAsset = characterData;
        PlayerController player = playerObj.AddComponent<PlayerController>();
        player.ground = ground;
        player.animator = playerObj.AddComponent<Animator>();
        player.renderer = playerMesh;
        player.skel = playerSkel;
        // These names match the animations defined in CharacterSkeleton, and each has a duration
        // there. A name not in that list would have no entry in the asset.
        player.idle = "idle";
        player.bounce = "bounce";
        player.fall = "fall";
        player.boost = "boost";
        player.spin = "spin";
        player.frazzle = "frazzle";
        player.collide = "collide";
        player.animState = PlayerController.SpineState.Bouncing;
        // Makes one PlayerSkeleton per CharacterList.Type member, in enum order, each with its own
        // fresh asset named after the member. For example, the SANTA member gives an asset named
        // "SANTA_SkeletonData".
        Array types = Enum.GetValues(typeof(CharacterList.Type));
        player.skeletons = new PlayerSkeleton[types.Length];
        for (int i = 0; i < types.Length; i++)
        {
            SkeletonDataAsset asset = CharacterSkeleton();
            asset.name = types.GetValue(i) + "_SkeletonData";
            player.skeletons[i] = new PlayerSkeleton { skeletonAsset = asset, type = (CharacterList.Type)types.GetValue(i) };
        }
        // The PlayerFX component sits on a child object, so it moves with the player.
        GameObject fxObj = new GameObject("PlayerFX");
        fxObj.transform.SetParent(playerObj.transform);
        player.fX = fxObj.AddComponent<PlayerFX>();

        // Camera.
        GameObject camObj = new GameObject("Main Camera");
        camObj.tag = "MainCamera";
        // Orthographic size 7.5 at y 7.5 shows y 0 to 15, so the ground's top at y 0 lies on the
        // bottom edge of the view. z -10 keeps the camera in front of the world, which sits at z 0
        // and above.
        camObj.transform.position = new Vector3(0f, 7.5f, -10f);
        Camera cam = camObj.AddComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = 7.5f;
        camObj.AddComponent<ProCamera2D>();
        // The CameraController gets the player and ground transforms. GameController later uses it
        // to follow the player and to pan at the start of a run.
        CameraController camController = camObj.AddComponent<CameraController>();
        camController.player = playerObj.transform;
        camController.ground = ground.transform;

        // Level.
        GameObject factoryObj = new GameObject("ChunkFactory");
        ChunkFactory factory = factoryObj.AddComponent<ChunkFactory>();
        factory.player = playerObj.transform;
        // The factory reads the player transform and starts with the STANDARD sequence type.
        factory.sequenceSpawnType = SequenceMap.SequenceType.STANDARD;
        DifficultyDebug.DifficultyZones zones = factoryObj.AddComponent<DifficultyDebug.DifficultyZones>();
        // Zones turns each start into a band that ends one below the next start. Heights become
        // veryEasy 0–99, easy 100–299, easyMedium 300–599, medium 600–999, mediumHard 1000–1499,
        // and hard from 1500 with max 0.
        zones.heights = Zones(0, 100, 300, 600, 1000, 1500);
        // The same band rule applied to sequence IDs gives 0–0, 1–9, 10–19, 20–29 and 30–39, with
        // the last band starting at 40 and left open.
        zones.sequenceIDs = Zones(0, 1, 10, 20, 30, 40);
        factory.zones = zones;

        Background background = BuildBackground();
        // Built before the canvas. The pool only creates its copies from poolInfo, which
        // BuildPools fills at its end.
        BuildPools();

        // UI.
        _canvas = UI("Canvas", null).transform;
        GameObject debugTexts = UI("DifficultyDebug", _canvas);
        // The four debug labels on the factory are grouped under one DifficultyDebug object on the
        // canvas.
        factory.chunkTxtDisplay = Label("ChunkName", debugTexts.transform);
        factory.sequenceTxtDisplay = Label("SequenceName", debugTexts.transform);
        factory.difficultyIDDisplay = Label("DifficultyForSequence", debugTexts.transform);
        factory.difficultyHeightDisplay = Label("DifficultyForHeight", debugTexts.transform);

        // Gets the player, camera controller, factory and background, so it can hand them to
        // GameController once every menu exists.
        BuildMenus(player, camController, factory, background);
    }

    #region World

    private static Background BuildBackground()
    {
        GameObject bgObj = new GameObject("Background");
        Background background = bgObj.AddComponent<Background>();
        // Four back-to-back ranges, each 0.2 wide, covering 0.1 to 0.9.
        background.zone0Range = Range(0.1f, 0.3f);
        background.zone1Range = Range(0.3f, 0.5f);
        background.zone2Range = Range(0.5f, 0.7f);
        background.zone3Range = Range(0.7f, 0.9f);
        // Every parallax item and the background tile share one material built on Unity's built-in
        // sprite shader.
        background.defaultParalaxItemShader = Shader.Find("Sprites/Default");
        background.defaultParalaxItemMaterial = new Material(background.defaultParalaxItemShader);
        background.itemSpawnDistance = Range(4f, 8f);
        background.maxSpawnsFromZoneInRow = 3;
        background.bufferZoneHittingMaxZoneSpawn = 2;
        background.standardItemSpawnChance = 50;

        // Added first, so it is child 0 of the background. The startup-cloud lookup below depends
        // on that.
        GameObject tile = new GameObject("BackgroundTile");
        tile.transform.SetParent(bgObj.transform);
        // The 10 by 20 sprite is centred, so the tile covers x -5 to 5 and y 0 to 20. At z 0.95 it
        // is further from the camera at z -10 than the clouds at z 0.4, so it draws behind them.
        tile.transform.position = new Vector3(0f, 10f, 0.95f);
        SpriteRenderer tileSprite = tile.AddComponent<SpriteRenderer>();
        tileSprite.sprite = Blank("BackgroundTile", 10f, 20f);
        tileSprite.sharedMaterial = background.defaultParalaxItemMaterial;
        background.tiledBackground = tile.transform;

        background.paralaxItemsAtStartup = new Transform[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject cloud = new GameObject("StartupCloud" + i);
            cloud.transform.SetParent(bgObj.transform);
            // Cloud 0 goes to (-2.5, 6) and cloud 1 to (2.5, 10).
            cloud.transform.position = new Vector3(i == 0 ? -2.5f : 2.5f, 6f + 4f * i, 0.4f);
            cloud.AddComponent<SpriteRenderer>().sprite = Blank("Cloud", 2f, 1f);
        }
        for (int i = 0; i < 2; i++)
        {
            // Child 0 is the tile, so the clouds are children 1 and 2. Adding another child to the
            // background before the clouds would shift these indices.
            background.paralaxItemsAtStartup[i] = bgObj.transform.GetChild(i + 1);
        }

        // The standard zone, with clouds and birds, is separate from the array of named zones that
        // follows.
        background.standardParalaxZone = Zone("Standard", ParalaxItem("Cloud", 2f, 1f), ParalaxItem("Bird", 0.8f, 0.5f));
        background.paralaxZones = new Paralax.ParalaxZone[]
        {
            Zone("City", ParalaxItem("Tower", 2f, 5f), ParalaxItem("Balloon", 1f, 1.5f)),
            Zone("Space", ParalaxItem("Planet", 3f, 3f), ParalaxItem("Star", 0.5f, 0.5f))
        };
        return background;
    }

    private static Paralax.ParalaxZone Zone(string name, params Paralax.ParalaxItemWrapper[] items)
    {
        // Every zone is between 150 and 300 long. Serialized replaces any null List field with an
        // empty list.
        return Serialized(new Paralax.ParalaxZone { name = name, length = Range(150f, 300f), items = items });
    }

    /// <summary>
    /// A parallax item template: a wrapper object holding one ParalaxingItem with a sprite for
    /// every depth zone.
    /// </summary>
    private static Paralax.ParalaxItemWrapper ParalaxItem(string name, float width, float height)
    {
        // The template is an inactive prefab. ParalaxItem returns its wrapper component rather
        // than the GameObject.
        GameObject obj = Prefab(name + "Item");
        Paralax.ParalaxingItem item = obj.AddComponent<Paralax.ParalaxingItem>();
        item.name = name;
        // All four zone textures have the same size and name. Each is a separate sprite, built
        // from its own texture.
        item.textureVarients = Serialized(new Paralax.ZoneTextures
        {
            zone0Texture = Blank(name, width, height),
            zone1Texture = Blank(name, width, height),
            zone2Texture = Blank(name, width, height),
            zone3Texture = Blank(name, width, height)
        });
        // An empty array rather than null, so code that loops over the children finds none.
        item.children = new Paralax.ChildTexture[0];
        item.isFlipable = true;
        item.alpha = 200;
        item.scale = Range(0.6f, 1f);
        item.rotation = Range(-10f, 10f);
        // The wrapper is read back, not added, so it must already be on the object once
        // ParalaxingItem has been added. Otherwise the next line throws on a null reference.
        Paralax.ParalaxItemWrapper wrapper = obj.GetComponent<Paralax.ParalaxItemWrapper>();
        wrapper.paralaxItemCount = 1;
        return wrapper;
    }

    private static void BuildPools()
    {
        GameObject poolObj = new GameObject("EasyObjectPool");
        // EasyObjectPool fills its pools from poolInfo and makes each first copy with Instantiate
        // from these inactive prefabs.
        EasyObjectPool pool = poolObj.AddComponent<EasyObjectPool>();

        GameObject paralax = Prefab("ParalaxItem");
        paralax.AddComponent<SpriteRenderer>().sprite = Blank("ParalaxItem", 1f, 1f);

        // Coins, gems and letters get no collider. GameController.PickUpCollectables finds them by
        // distance from the player's centre.
        GameObject coin = Prefab("Coin");
        coin.AddComponent<SpriteRenderer>().sprite = Blank("Coin", 0.5f, 0.5f);
        coin.AddComponent<CoinObject>();

        GameObject gem = Prefab("Gem");
        gem.AddComponent<SpriteRenderer>().sprite = Blank("Gem", 0.6f, 0.6f);
        gem.AddComponent<GemCollectableObject>();

        GameObject letter = Prefab("Letter");
        letter.AddComponent<SpriteRenderer>().sprite = Blank("Letter", 0.6f, 0.6f);
        // Letters share the platform bounce strength.
        letter.AddComponent<LetterObject>().jumpPower = kPlatformJumpPower;

        GameObject powerup = Prefab("Powerup");
        powerup.AddComponent<SpriteRenderer>().sprite = Blank("Powerup", 0.8f, 0.8f);
        // PickUpCollectables counts a power-up as collectable only while it is not InUse.
        powerup.AddComponent<PowerupObject>();

        GameObject platform = Prefab("Platform");
        platform.AddComponent<SpriteRenderer>().sprite = Blank("Platform", 2.3f, 0.4f);
        // The box is 2.3 by 0.4 with its centre 0.2 down, so it spans y -0.4 to 0 and its top is
        // at the platform's own height, like the ground.
        BoxCollider2D platformBox = platform.AddComponent<BoxCollider2D>();
        platformBox.size = new Vector2(2.3f, 0.4f);
        platformBox.offset = new Vector2(0f, -0.2f);
        platform.AddComponent<PlatformObject>().jumpPower = kPlatformJumpPower;

        GameObject breakable = Prefab("BreakablePlatform");
        breakable.AddComponent<MeshRenderer>().size = new Vector3(2.3f, 0.4f, 0f);
        PlatformBreakableObject breakableObj = breakable.AddComponent<PlatformBreakableObject>();
        // The edge collider and skeleton are read back, not added, so they must exist once
        // PlatformBreakableObject is on the object. The edge runs from x -1.15 to 1.15 at y 0, the
        // same width and top line as the plain platform's box.
        breakable.GetComponent<EdgeCollider2D>().points = new Vector2[] { new Vector2(-1.15f, 0f), new Vector2(1.15f, 0f) };
        // Two animations of 0.5 s each. Their names are the ones given to the platform below.
        breakable.GetComponent<SkeletonAnimation>().skeletonDataAsset = SkeletonData("Cloud", null, null, null, "break_full", 0.5f, "break_half", 0.5f);
        breakableObj.jumpPower = kPlatformJumpPower;
        breakableObj.breakAnimationFullSize = "break_full";
        breakableObj.breakAnimationHalfSize = "break_half";

        GameObject enemy = Prefab("Enemy");
        enemy.AddComponent<MeshRenderer>().size = new Vector3(1f, 1f, 0f);
        enemy.AddComponent<SkeletonAnimation>().skeletonDataAsset = SkeletonData("Enemy", null, null, new[] { "head" }, "idle", 1f);
        Rigidbody2D enemyBody = enemy.AddComponent<Rigidbody2D>();
        // Kinematic, so when its Dynamic moves it, Dynamic.FixedUpdate sets Rigidbody2D.position
        // instead of the transform.
        enemyBody.bodyType = RigidbodyType2D.Kinematic;
        BoxCollider2D bounceZone = enemy.AddComponent<BoxCollider2D>();
        bounceZone.size = new Vector2(1f, 0.4f);
        // The solid bounce zone spans y 0.1 to 0.5, the top of the enemy.
        bounceZone.offset = new Vector2(0f, 0.3f);
        BoxCollider2D killZone = enemy.AddComponent<BoxCollider2D>();
        killZone.size = new Vector2(0.8f, 0.6f);
        killZone.offset = new Vector2(0f, -0.15f);
        // The trigger kill zone spans y -0.45 to 0.15, so it overlaps the bounce zone between 0.1
        // and 0.15.
        killZone.isTrigger = true;
        BoxCollider2D enemyGround = enemy.AddComponent<BoxCollider2D>();
        // The ground collider starts disabled and is only handed to EnemyObject.
        enemyGround.enabled = false;
        // Added disabled. Dynamic.FixedUpdate also does nothing until InitLinear or InitCircular
        // sets its transform.
        enemy.AddComponent<Dynamic>().enabled = false;
        EnemyObject enemyObj = enemy.AddComponent<EnemyObject>();
        enemyObj.jumpPower = kPlatformJumpPower;
        enemyObj.groundCollider = enemyGround;
        enemyObj.bounceZone = bounceZone;
        enemyObj.killZone = killZone;
        // "head" matches the single slot given to the enemy's skeleton data. The head_* names are
        // only stored here.
        enemyObj.headSlot = "head";
        enemyObj.headForward = "head_forward";
        enemyObj.headLeft = "head_left";
        enemyObj.headRight = "head_right";
        enemyObj.headUp = "head_up";
        enemyObj.headDown = "head_down";

        GameObject laser = Prefab("Laser");
        LineRenderer line = laser.AddComponent<LineRenderer>();
        // Two points, one for each end of the beam.
        line.positionCount = 2;
        GameObject start = new GameObject("Start");
        start.transform.SetParent(laser.transform);
        start.AddComponent<SpriteRenderer>().sprite = Blank("LaserEnd", 0.5f, 0.5f);
        GameObject end = new GameObject("End");
        end.transform.SetParent(laser.transform);
        end.AddComponent<SpriteRenderer>().sprite = Blank("LaserEnd", 0.5f, 0.5f);
        GameObject beam = new GameObject("Beam");
        beam.transform.SetParent(laser.transform);
        BoxCollider2D beamBox = beam.AddComponent<BoxCollider2D>();
        // The beam's collision component sits on its own child, apart from the LaserObject on the
        // root.
        beam.AddComponent<LaserObjectCollision>();
        GameObject sparks = new GameObject("Sparks");
        sparks.transform.SetParent(laser.transform);
        LaserObject laserObj = laser.AddComponent<LaserObject>();
        laserObj.startPos = start.transform;
        laserObj.endPos = end.transform;
        laserObj.laserCollider = beamBox;
        // The Sparks child gets a ParticleSystem, handed over as a one-element array.
        laserObj.sparks = new ParticleSystem[] { sparks.AddComponent<ParticleSystem>() };

        GameObject trail = Prefab("UnicornTrail");
        trail.AddComponent<TrailRenderer>();

        // The pool starts with 30+30+3+3+5+15+10+8+4+2 = 110 copies. GetObjectFromPool makes more
        // when a pool runs empty.
        pool.poolInfo = new EasyObjectPool.PoolInfo[]
        {
            PoolInfo(EasyObjectPool.PoolNames.PARALAX_ITEM, paralax, 30),
            PoolInfo(EasyObjectPool.PoolNames.COINS, coin, 30),
            PoolInfo(EasyObjectPool.PoolNames.GEMS, gem, 3),
            PoolInfo(EasyObjectPool.PoolNames.LETTERS, letter, 3),
            PoolInfo(EasyObjectPool.PoolNames.POWERUP, powerup, 5),
            PoolInfo(EasyObjectPool.PoolNames.PLATFORM, platform, 15),
            PoolInfo(EasyObjectPool.PoolNames.BREAKABLE_PLATFORM, breakable, 10),
            PoolInfo(EasyObjectPool.PoolNames.ENEMY, enemy, 8),
            PoolInfo(EasyObjectPool.PoolNames.LASER, laser, 4),
            PoolInfo(EasyObjectPool.PoolNames.UNICORN_FX, trail, 2)
        };
    }

    private static EasyObjectPool.PoolInfo PoolInfo(EasyObjectPool.PoolNames name, GameObject prefab, int size)
    {
        return new EasyObjectPool.PoolInfo { poolName = name, prefab = prefab, poolSize = size };
    }

    #endregion

    #region Menus

    private static void BuildMenus(PlayerController player, CameraController camController, ChunkFactory factory, Background background)
    {
        // Shared pieces that the menus reference.
        GameObject headerObj = UI("Header", _canvas);
        _header = headerObj.AddComponent<CollectableHeaderDisplay>();
        _header.coinsText = Label("HeaderCoins", headerObj.transform);
        _header.gemsText = Label("HeaderGems", headerObj.transform);

        // Made before _notEnoughCurrency is assigned. The store items, skip popup, game-over
        // screen and free button all share this one popup.
        RecievedPopup recieved = Menu<RecievedPopup>("RecievedPopup");
        recieved.titlePopup = Label("Title", recieved.transform);
        recieved.desc = Label("Description", recieved.transform);
        recieved.icon_Object = UI("IconObject", recieved.transform);
        recieved.icon = recieved.icon_Object.AddComponent<Image>();
        recieved.icon_Double_Object = UI("IconDouble", recieved.transform);
        recieved.characterSkel = Graphic("Character", recieved.transform, CharacterSkeleton());
        recieved.characterShadow = "chardropshadow";
        recieved.smallCoinRewardSprite = Blank("CoinReward", 1f, 1f);
        recieved.smallGemRewardSprite = Blank("GemReward", 1f, 1f);
        // Both buttons just close the popup.
        recieved.okButton = MakeButton("OkButton", recieved.transform, MenuManager.ClosePopup).gameObject;
        recieved.moreButton = MakeButton("MoreButton", recieved.transform, MenuManager.ClosePopup).gameObject;

        // Every menu made after this line gets this popup through Menu<T>.
        _notEnoughCurrency = Menu<NotEnoughCurrency>("NotEnoughCurrency");
        NotEnoughCurrency notEnough = _notEnoughCurrency;
        notEnough.header = Label("Header", notEnough.transform);
        notEnough.panelRectTransform = Rect("Panel", notEnough.transform, 600f, 884f);
        notEnough.videoAdOption = UI("VideoAdOption", notEnough.transform);
        notEnough.recievePopup = recieved;
        notEnough.collectHeader = _header;
        notEnough.itemContainer = UI("Items", notEnough.transform);
        // Only two offers here. The full list of nine packs goes into iaps at 1219.
        notEnough.avaiableItems = new BaseIAP[]
        {
            StoreItem("OfferItem0", notEnough.itemContainer.transform, IAPEnumType.Coin_Pack_1, recieved),
            StoreItem("OfferItem1", notEnough.itemContainer.transform, IAPEnumType.Coin_Pack_2, recieved)
        };
        MakeButton("CloseButton", notEnough.transform, MenuManager.ClosePopup);
        // No action yet, because the store menu does not exist. The listener is added at 1221,
        // once it does.
        _header.storeButtons = new Button[] { MakeButton("HeaderStoreButton", headerObj.transform, null) };

        // Title.
        _titleMenu = Menu<BaseMenu>("TitleMenu");
        Transform title = _titleMenu.transform;

        // Store.
        IAPMenu store = Menu<IAPMenu>("IAPMenu");
        store.layout = UI("Layout", store.transform).AddComponent<VerticalLayoutGroup>();
        store.scrollView = Rect("ScrollView", store.transform, 600f, 800f);
        List<BaseIAP> packs = new List<BaseIAP>();
        // Nine packs, five coin and four gem, each a store row under the scroll view. StoreItem
        // calls Init on each.
        foreach (IAPEnumType type in new[] { IAPEnumType.Coin_Pack_1, IAPEnumType.Coin_Pack_2, IAPEnumType.Coin_Pack_3, IAPEnumType.Coin_Pack_4, IAPEnumType.Coin_Pack_5, IAPEnumType.Gem_Pack_1, IAPEnumType.Gem_Pack_2, IAPEnumType.Gem_Pack_3, IAPEnumType.Gem_Pack_4 })
        {
            packs.Add(StoreItem("Buy" + type, store.scrollView, type, recieved));
        }
        notEnough.iaps = packs.ToArray();
        BackButton(store);
        // The lambda captures store and reads _menuManager only when clicked.
        _header.storeButtons[0].onClick.AddListener(() => _menuManager.ShowMenu(store));

        // Missions, shared by the pause, game-over and missions menus.
        SkipMissionPopup skipPopup = Menu<SkipMissionPopup>("SkipMissionPopup");
        skipPopup.coinCost = UI("CoinCost", skipPopup.transform);
        skipPopup.vidCost = UI("VideoCost", skipPopup.transform);
        skipPopup.costTxt = Label("Cost", skipPopup.coinCost.transform);
        skipPopup.costRectTransform = skipPopup.costTxt.GetComponent<RectTransform>();
        skipPopup.coinIconRectTransform = Rect("CoinIcon", skipPopup.coinCost.transform, 40f, 40f);
        skipPopup.letterWidth = 30f;
        skipPopup.panelRectTransform = Rect("Panel", skipPopup.transform, 600f, 884f);
        skipPopup.videoAdOption = UI("VideoAdOption", skipPopup.transform);
        skipPopup.recievePopup = recieved;
        skipPopup.collectHeader = _header;
        // The Skip button calls SkipMission on the popup itself. The close button only closes the
        // popup.
        MakeButton("SkipButton", skipPopup.transform, skipPopup.SkipMission);
        MakeButton("CloseButton", skipPopup.transform, MenuManager.ClosePopup);

        // One mission display under the canvas, handed to the missions, pause and game-over menus.
        // Each of them has its own missionSetContainer.
        MissionSetDisplay missionSet = UI("MissionSet", _canvas).AddComponent<MissionSetDisplay>();
        missionSet.header = _header;
        missionSet.notEnoughCurrenyPopup = notEnough;
        missionSet.skipMissionPopup = skipPopup;
        missionSet.layoutTransform = Rect("Layout", missionSet.transform, 600f, 400f);
        missionSet.missions = new MenuMissionDisplay[3];
        // Three rows with mission IDs 0, 1 and 2.
        for (int i = 0; i < 3; i++)
        {
            missionSet.missions[i] = MissionRow(i, missionSet);
        }

        // Power-up upgrades.
        UpgradesMenu upgrades = Menu<UpgradesMenu>("UpgradesMenu");
        // One upgrade row for each of these six power-up types.
        foreach (PowerupObject.ItemType type in new[] { PowerupObject.ItemType.BOOST, PowerupObject.ItemType.DUO_COINS, PowerupObject.ItemType.DUO_SCORE, PowerupObject.ItemType.EXPAND, PowerupObject.ItemType.MAGNET, PowerupObject.ItemType.SHIELD })
        {
            UpgradeRow(type, upgrades);
        }
        BackButton(upgrades);

        // Characters.
        CharacterMenu characters = Menu<CharacterMenu>("CharacterMenu");
        Transform charT = characters.transform;
        characters.characterName = Label("CharacterName", charT);
        characters.characterDesc = Label("CharacterDescription", charT);
        characters.selectedText = Label("SelectedText", charT);
        characters.collectablesText = Label("CollectablesText", charT);
        characters.timeObject = UI("Time", charT);
        characters.timeRemainingText = Label("TimeRemaining", characters.timeObject.transform);
        characters.buyObj = UI("Buy", charT);
        characters.costText = Label("Cost", characters.buyObj.transform);
        characters.selectBuyBtn = MakeButton("SelectBuyButton", charT, characters.EquipOrBuyCharacter);
        characters.centreChar = Graphic("CentreCharacter", charT, CharacterSkeleton());
        characters.centreCharAnim = "idle";
        characters.panel = Rect("Panel", charT, 640f, 700f);
        characters.scrollView = UI("Roster", charT).AddComponent<ScrollRect>();
        characters.scrollView.GetComponent<RectTransform>().sizeDelta = new Vector2(600f, 250f);
        GameObject rosterLayout = UI("RosterLayout", characters.scrollView.transform);
        characters.layoutRectTransform = rosterLayout.GetComponent<RectTransform>();
        characters.layout = rosterLayout.AddComponent<HorizontalLayoutGroup>();
        characters.layout.spacing = 10f;
        // A template entry, 200 wide, with a button and a skeleton graphic. It is given to the
        // menu as characterTemplate.
        GameObject template = UI("CharacterTemplate", rosterLayout.transform);
        template.AddComponent<LayoutElement>().preferredWidth = 200f;
        MakeButton("CharacterButton", template.transform, null);
        Graphic("CharacterSkeleton", template.transform, CharacterSkeleton());
        characters.characterTemplate = template;
        characters.selectedIcon = Rect("SelectedIcon", charT, 50f, 50f);
        characters.player = player;
        // The wheel buttons pass false for left and true for right.
        MakeButton("WheelLeftButton", charT, () => characters.MoveWheel(false));
        MakeButton("WheelRightButton", charT, () => characters.MoveWheel(true));
        BackButton(characters);

        // What's new.
        WhatsNewPopup whatsNew = Menu<WhatsNewPopup>("WhatsNewPopup");
        whatsNew.versionText = Label("Version", whatsNew.transform);
        whatsNew.collectablesText = Label("Collectables", whatsNew.transform);
        whatsNew.timeRemainingTxt = Label("TimeRemaining", whatsNew.transform);
        whatsNew.character = Graphic("Character", whatsNew.transform, CharacterSkeleton());
        whatsNew.newCharacterID = CharacterList.Type.SANTA;
        whatsNew.characterShadow = "chardropshadow";
        MakeButton("CloseButton", whatsNew.transform, MenuManager.ClosePopup);

        // Missions menu.
        MissionsMenu missions = Menu<MissionsMenu>("MissionsMenu");
        Transform misT = missions.transform;
        missions.rankProgress = Label("RankProgress", misT);
        missions.currentRank = Label("CurrentRank", misT);
        missions.rankName = Label("RankName", misT);
        missions.nextRank = Label("NextRank", misT);
        missions.prevRank = Label("PrevRank", misT);
        missions.achivements = Label("Achievements", misT);
        missions.missionCompleted = Label("MissionsCompleted", misT);
        missions.rankProgressObj = UI("RankProgressObj", misT);
        missions.rankMaxedObj = UI("RankMaxedObj", misT);
        missions.rankProgressBar = Rect("RankProgressBar", missions.rankProgressObj.transform, 300f, 20f).gameObject;
        missions.missionSet = missionSet;
        missions.missionSetContainer = UI("MissionSetContainer", misT).transform;
        // These three buttons get no click action here.
        missions.iOSGameCentreBtn = MakeButton("GameCentreButton", misT, null);
        missions.androidLeaderboardsBtn = MakeButton("LeaderboardsButton", misT, null);
        missions.androidAchivementsBtn = MakeButton("AchievementsButton", misT, null);
        // true only for the missions screen. The pause menu's copy at 1356 passes false.
        missions.dailyWord = DailyWord("DailyWord", misT, true);
        missions.missionsCompletedObject = Rect("MissionsCompletedObject", misT, 200f, 50f);
        BackButton(missions);

        // How to play.
        HowToPlayMenu howToPlay = Menu<HowToPlayMenu>("HowToPlayMenu");
        howToPlay.settingsBtn = MakeButton("SettingsButton", howToPlay.transform, null);
        BackButton(howToPlay);

        // The run.
        HUDMenu hud = Menu<HUDMenu>("HUDMenu");
        // The player's ButtonStateHolder sits on the HUD object.
        player.buttonStateHolder = hud.gameObject.AddComponent<ButtonStateHolder>();
        hud.timers = new PowerupTimer[3];
        for (int i = 0; i < hud.timers.Length; i++)
        {
            PowerupTimer timer = UI("PowerupTimer" + i, hud.transform).AddComponent<PowerupTimer>();
            // The timer animation lasts 49/30, about 1.63 s. Each of the three timers gets its own
            // skeleton data, with the default skin plus one skin per upgradable item.
            timer.timer = Graphic("Timer", timer.transform, SkeletonData("PowerupTimer", PowerupSkins(), null, null, "timer", 49f / 30f));
            timer.timerAnim = "timer";
            hud.timers[i] = timer;
        }
        // Only the score display gets a Best label, and BeginRun passes ScoreBest to it.
        HUDItemDisplay scoreDisplay = HudDisplay("Score", hud.transform, true);
        HUDItemDisplay coinDisplay = HudDisplay("Coins", hud.transform, false);
        DistanceBar distanceBar = UI("DistanceBar", hud.transform).AddComponent<DistanceBar>();
        // Inside a background 30 wide and 520 tall, the fill and marker both start 20 tall. The
        // marker's lower offset is 480, and baseSizeDeltaY matches the fill's starting height.
        RectTransform barBG = Rect("BarBG", distanceBar.transform, 30f, 520f);
        distanceBar.fill = Rect("Fill", barBG, 30f, 20f);
        distanceBar.marker = Rect("Marker", barBG, 30f, 20f);
        distanceBar.marker.offsetMin = new Vector2(0f, 480f);
        distanceBar.distanceTxt = Label("BestDistance", distanceBar.transform);
        distanceBar.baseSizeDeltaY = 20f;
        // Three animations of 1 s each. Their names are the ones stored below.
        distanceBar.recordHeader = Graphic("RecordHeader", distanceBar.transform, SkeletonData("RecordHeader", null, null, null, "current", 1f, "new", 1f, "new_loop", 1f));
        distanceBar.currentRecordAnim = "current";
        distanceBar.newRecordAnim = "new";
        distanceBar.newRecordContinuedAnim = "new_loop";
        // Pause only acts while a run is going and not paused. The bubble button uses a bubble or,
        // with none left, pauses and opens bubbleBuy as a popup.
        MakeButton("PauseButton", hud.transform, _gameController.OnPauseGame);
        MakeButton("BubbleButton", hud.transform, _gameController.OnTriggerPowerupButton);

        PausedMenu paused = Menu<PausedMenu>("PausedMenu");
        paused.missionSet = missionSet;
        paused.missionSetContainer = UI("MissionSetContainer", paused.transform).transform;
        paused.word = DailyWord("DailyWord", paused.transform, false);
        // OnResumeGame reopens the HUD if needed and unpauses the player.
        MakeButton("ResumeButton", paused.transform, _gameController.OnResumeGame);

        BubbleBuyMenu bubbleBuy = Menu<BubbleBuyMenu>("BubbleBuyMenu");
        bubbleBuy.gameController = _gameController;
        bubbleBuy.bubbleCostText = Label("BubbleCost", bubbleBuy.transform);
        bubbleBuy.coinQuantity = Label("Coins", bubbleBuy.transform);
        bubbleBuy.bubbleQuantity = Label("Bubbles", bubbleBuy.transform);
        MakeButton("BuyBubbleButton", bubbleBuy.transform, bubbleBuy.BuyCoinsButton);
        MakeButton("UseBubbleButton", bubbleBuy.transform, bubbleBuy.GetBubblesUnpause);
        // The bubble-buy menu has four buttons, each bound to one of its own handlers.
        MakeButton("CloseButton", bubbleBuy.transform, bubbleBuy.CloseBubbleMenu);
        MakeButton("HomeButton", bubbleBuy.transform, bubbleBuy.CloseBubbleMainMenu);

        // GameOverRoutine shows this menu on a new best score, then calls ShowGameOver when it
        // closes.
        HighScoreMenu highScore = Menu<HighScoreMenu>("HighScoreMenu");
        highScore.charSkel = Graphic("Character", highScore.transform, CharacterSkeleton());
        highScore.characterAnim = "idle";
        highScore.characterShadow = "chardropshadow";
        highScore.highScoreText = Label("HighScore", highScore.transform);

        GameOverMenu gameOver = BuildGameOver(missionSet, recieved);

        Notification notification = BuildNotification();

        // Title buttons.
        MakeButton("CharactersButton", title, () => _menuManager.ShowMenu(characters));
        MakeButton("MissionsButton", title, () => _menuManager.ShowMenu(missions));
        MakeButton("StoreButton", title, () => _menuManager.ShowMenu(store));
        MakeButton("UpgradesButton", title, () => _menuManager.ShowMenu(upgrades));
        MakeButton("HowToPlayButton", title, () => _menuManager.ShowMenu(howToPlay));
        whatsNew.whatsNewTitleMenuButton = MakeButton("WhatsNewButton", title, () => MenuManager.ShowPopup(whatsNew));
        PurchaseAvaiableIcon charactersIcon = UI("CharactersAvailableIcon", title).AddComponent<PurchaseAvaiableIcon>();
        // The header holds the purchase icon shown on the title.
        _header.purchaseIcons = new PurchaseAvaiableIcon[] { charactersIcon };

        // GameController.Start uses titleScreen, menuManager, chunkFactory and player, and its
        // runs use the rest. All of them must be set before Start runs.
        _gameController.titleScreen = _titleMenu;
        _gameController.hudMenu = hud;
        _gameController.pausedMenu = paused;
        _gameController.gameOverMenu = gameOver;
        _gameController.highScoreMenu = highScore;
        _gameController.bubbleBuyMenu = bubbleBuy;
        _gameController.player = player;
        _gameController.cameraController = camController;
        _gameController.chunkFactory = factory;
        _gameController.background = background;
        _gameController.notification = notification;
        _gameController.scoreDisplay = scoreDisplay;
        _gameController.coinDisplay = coinDisplay;

        // Made last, so that it hides every menu once the others have woken.
        _menuManager = UI("MenuManager", _canvas).AddComponent<MenuManager>();
        _gameController.menuManager = _menuManager;
    }

    private static GameOverMenu BuildGameOver(MissionSetDisplay missionSet, RecievedPopup recieved)
    {
        GameOverMenu gameOver = Menu<GameOverMenu>("GameOverMenu");
        Transform t = gameOver.transform;
        // The score and height texts each sit inside their own parent object.
        gameOver.scoreObj = UI("Score", t);
        gameOver.scoreTxt = Label("ScoreText", gameOver.scoreObj.transform);
        gameOver.heightObj = UI("Height", t);
        gameOver.heightTxt = Label("HeightText", gameOver.heightObj.transform);
        gameOver.justCoinsPannel = UI("JustCoinsPanel", t);
        // Two coin texts: one in the coins-only panel, and one next to the gem text in the
        // coins-and-gems panel.
        gameOver.coinTxt = Label("CoinsText", gameOver.justCoinsPannel.transform);
        gameOver.coinsGemsPannel = UI("CoinsGemsPanel", t);
        gameOver.coinTxt2 = Label("CoinsText", gameOver.coinsGemsPannel.transform);
        gameOver.gemTxt = Label("GemsText", gameOver.coinsGemsPannel.transform);
        gameOver.missionSet = missionSet;
        gameOver.missionSetContainer = UI("MissionSetContainer", t).transform;
        gameOver.recievePopup = recieved;

        // The carousel is a 600 by 300 scroll rect whose items sit in a horizontal layout, 10
        // apart.
        CarouselDisplay carousel = UI("Carousel", t).AddComponent<CarouselDisplay>();
        carousel.scrollRect = carousel.gameObject.AddComponent<ScrollRect>();
        carousel.scrollRectTransform = carousel.GetComponent<RectTransform>();
        carousel.scrollRectTransform.sizeDelta = new Vector2(600f, 300f);
        GameObject items = UI("Items", carousel.transform);
        carousel.itemContainerRectTransform = items.GetComponent<RectTransform>();
        carousel.horizontalLayout = items.AddComponent<HorizontalLayoutGroup>();
        carousel.horizontalLayout.spacing = 10f;
        gameOver.carousel = carousel;

        // The first carousel item: a starter-pack promo, 280 tall, with its own BaseIAP and a buy
        // button that has no action.
        GameObject promo = UI("StarterPackPromo", items.transform);
        promo.AddComponent<LayoutElement>().preferredHeight = 280f;
        IAPItemPromoDisplay promoDisplay = promo.AddComponent<IAPItemPromoDisplay>();
        promoDisplay.saleType = IAPManager.PromoIAP.PROMO_STARTER_PACK;
        gameOver.starterPackPromo = promoDisplay;
        BaseIAP promoIAP = promo.AddComponent<BaseIAP>();
        promoIAP.popup = recieved;
        promoIAP.priceText = Label("Price", promo.transform);
        promoIAP.buyButton = MakeButton("BuyStarterPackButton", promo.transform, null);
        gameOver.watchVideoForCoinsObj = UI("WatchVideoForCoins", items.transform);
        gameOver.watchVideoForCoinsObj.AddComponent<LayoutElement>();
        // A house-ad button template with no click action, kept by the game-over menu.
        Button adTemplate = MakeButton("HouseAdTemplate", items.transform, null);
        adTemplate.gameObject.AddComponent<LayoutElement>();
        gameOver.houseAdTemplate = adTemplate;

        FreeButton free = UI("FreeButton", t).AddComponent<FreeButton>();
        free.header = _header;
        free.recievePopup = recieved;
        // The free-reward button calls WatchVideoForCoins on the FreeButton.
        free.button = MakeButton("FreeRewardButton", free.transform, free.WatchVideoAdForReward);
        free.freeGemsObj = UI("FreeGems", free.transform);
        free.freeCoinsObj = UI("FreeCoins", free.transform);
        free.recievedFreeCoinsObj = UI("RecievedFreeCoins", free.transform);
        free.recievedFreeGemsObj = UI("RecievedFreeGems", free.transform);
        free.recievedFreeCoinsAndGems = UI("RecievedFreeCoinsAndGems", free.transform);
        free.carousel = carousel;
        free.coinQuants = new Text[] { Label("FreeCoinsAmount", free.transform) };
        free.gemQUants = new Text[] { Label("FreeGemsAmount", free.transform) };
        gameOver.freeGemsCoinsBtn = free;

        // This button gets no click action here. It is only handed to the menu.
        gameOver.hackyFullScreenBtn = MakeButton("SkipTallyButton", t, null);
        // OnRetry resets every part and shows the title.
        MakeButton("RetryButton", t, _gameController.OnRetry);
        // Home only shows the title. GameController.Update then sees the title open in GAME_OVER
        // state and resets as a retry does.
        MakeButton("HomeButton", t, () => _menuManager.ShowMenu(_titleMenu));
        return gameOver;
    }

    private static Notification BuildNotification()
    {
        GameObject obj = UI("Notification", _canvas);
        // The Animator's clip length is set to 2.
        obj.AddComponent<Animator>().clipLength = 2f;
        Notification notification = obj.AddComponent<Notification>();
        Transform t = obj.transform;
        notification.panel = Rect("Panel", t, 600f, 739f);
        notification.missionCompletedObj = UI("MissionCompleted", t);
        notification.missionName = Label("MissionName", notification.missionCompletedObj.transform);
        notification.missionSetStandardCompletedObj = UI("MissionSetCompleted", t);
        notification.missionSetLoopedCompletedObj = UI("MissionSetLoopedCompleted", t);
        notification.dailyWordObj = UI("DailyWord", t);
        notification.dailyWordCompletedTxt = Label("DailyWordCompleted", notification.dailyWordObj.transform, "DAILY WORD COMPLETED!");
        notification.dailyWordLayout = Rect("DailyWordLayout", notification.dailyWordObj.transform, 400f, 60f);
        notification.gemFoundObj = UI("GemFound", t);
        notification.newHighScoreObj = UI("NewHighScore", t);
        notification.highScoreText = Label("HighScore", notification.newHighScoreObj.transform);
        notification.highScoreGraphic = Graphic("HighScoreGraphic", notification.newHighScoreObj.transform, SkeletonData("HighScore", null, null, null, "show", 1f));
        notification.highScoreAnimation = "show";
        notification.sparkles = Graphic("Sparkles", t, SkeletonData("Sparkles", null, null, null, "sparkle", 1f));
        notification.sparklesAnimation = "sparkle";
        notification.characterCollectableObj = UI("CharacterCollectable", t);
        notification.collectableTxt = Label("Collectables", notification.characterCollectableObj.transform);
        notification.characterUnlockedObj = UI("CharacterUnlocked", t);
        notification.characterUnlockTxt = Label("CharacterName", notification.characterUnlockedObj.transform);
        notification.characterUnlock = Graphic("Character", notification.characterUnlockedObj.transform, CharacterSkeleton()).gameObject;
        // All eight message objects start hidden.
        foreach (GameObject shown in new[] { notification.missionCompletedObj, notification.missionSetStandardCompletedObj, notification.missionSetLoopedCompletedObj, notification.dailyWordObj, notification.gemFoundObj, notification.newHighScoreObj, notification.characterCollectableObj, notification.characterUnlockedObj })
        {
            shown.SetActive(false);
        }
        return notification;
    }

    private static MenuMissionDisplay MissionRow(int id, MissionSetDisplay missionSet)
    {
        MenuMissionDisplay row = UI("Mission" + id, missionSet.layoutTransform).AddComponent<MenuMissionDisplay>();
        row.missionID = id;
        row.barBG = Rect("BarBG", row.transform, 300f, 20f);
        // The progress bar starts 0 wide inside a background 300 wide.
        row.progressBar = Rect("ProgressBar", row.barBG, 0f, 20f).gameObject;
        row.progressText = Label("Progress", row.transform);
        row.descriptionText = Label("Description", row.transform);
        // The lambda captures this row, so each skip button passes its own row to
        // ShowMissionSkipPopup.
        row.skipButton = MakeButton("SkipMission" + id + "Button", row.transform, () => missionSet.ShowMissionSkipPopup(row));
        row.normalSkip = UI("NormalSkip", row.skipButton.transform);
        row.vidSkip = UI("VideoSkip", row.skipButton.transform);
        // The tick animation lasts 35/30, about 1.17 s.
        row.tick = Graphic("Tick", row.transform, SkeletonData("Tick", null, null, null, "tick", 35f / 30f));
        row.tickAnim = "tick";
        return row;
    }

    private static void UpgradeRow(PowerupObject.ItemType type, UpgradesMenu upgrades)
    {
        UpgradeItemDisplay row = UI("Upgrade" + type, upgrades.transform).AddComponent<UpgradeItemDisplay>();
        row.type = type;
        // All the slots in one row share a single skeleton asset, and each row makes a new one.
        SkeletonDataAsset slotData = SkeletonData("UpgradeSlot", null, null, null, "fill", 26f / 30f);
        // One slot per upgrade level, UpgradePrefs.NUMBER_ITEM_UPGRADES in all.
        row.upgradeSlots = new SkeletonGraphic[UpgradePrefs.NUMBER_ITEM_UPGRADES];
        for (int i = 0; i < row.upgradeSlots.Length; i++)
        {
            row.upgradeSlots[i] = Graphic("Slot" + i, row.transform, slotData);
        }
        row.upgradeSlotAnimation = "fill";
        row.icon = Graphic("Icon", row.transform, SkeletonData("UpgradeIcon", PowerupSkins(), null, null, "pop", 1f));
        row.iconAnimation = "pop";
        row.completedTxt = Label("Completed", row.transform, "COMPLETED").gameObject;
        // The lambda captures this row, so BuyUpgrade gets the row whose button was pressed.
        row.upgradeButton = MakeButton("Upgrade" + type + "Button", row.transform, () => upgrades.BuyUpgrade(row));
        row.cost = Label("Cost", row.upgradeButton.transform);
    }

    private static DailyWordDisplay DailyWord(string name, Transform parent, bool onMissionScreen)
    {
        GameObject obj = UI(name, parent);
        // The object stays inactive while its fields are filled. Unity wakes components on an
        // inactive object only when it is activated, so the display wakes with every field already
        // set.
        obj.SetActive(false);
        DailyWordDisplay word = obj.AddComponent<DailyWordDisplay>();
        word.isHackedOntoMissionScreen = onMissionScreen;
        word.wordContainer = UI("Letters", obj.transform);
        word.wordContainer.AddComponent<HorizontalLayoutGroup>().spacing = 5f;
        word.exampleLetter = UI("ExampleLetter", obj.transform);
        word.exampleLetter.GetComponent<RectTransform>().sizeDelta = new Vector2(40f, 40f);
        word.exampleLetter.AddComponent<Image>();
        // The example letter stays inactive even after its parent is activated.
        word.exampleLetter.SetActive(false);
        word.wordDuration = Label("TimeRemaining", obj.transform);
        word.panelTransform = Rect("Panel", obj.transform, 300f, 60f);
        obj.SetActive(true);
        return word;
    }

    private static HUDItemDisplay HudDisplay(string name, Transform parent, bool withBest)
    {
        HUDItemDisplay display = UI(name, parent).AddComponent<HUDItemDisplay>();
        display.panel = UI("Panel", display.transform).AddComponent<Image>();
        display.txt = Label(name + "Text", display.transform);
        // The Best label is made only when asked for. Otherwise display.best is left unset.
        if (withBest)
        {
            display.best = Label("Best", display.transform);
        }
        return display;
    }

    private static BaseIAP StoreItem(string name, Transform parent, IAPEnumType type, RecievedPopup popup)
    {
        GameObject obj = UI(name, parent);
        // Each row is 120 tall in its layout.
        obj.AddComponent<LayoutElement>().preferredHeight = 120f;
        BaseIAP item = obj.AddComponent<IAPCurrency>();
        item.type = type;
        item.popup = popup;
        item.showRewardPopup = true;
        item.priceText = Label("Price", obj.transform);
        item.buyButton = MakeButton(name + "Button", obj.transform, null);
        // Init runs only after type, popup, price text and buy button are all set.
        item.Init();
        return item;
    }

    private static void BackButton(BaseMenu menu)
    {
        MakeButton("BackButton", menu.transform, () => _menuManager.ShowMenu(_titleMenu));
    }

    #endregion

    #region Helpers

    private static T Menu<T>(string name) where T : BaseMenu
    {
        // The new menu goes under _canvas and takes the current values of _gameController, _header
        // and _notEnoughCurrency, so those must be set before any menu that needs them.
        T menu = UI(name, _canvas).AddComponent<T>();
        menu.gameController = _gameController;
        menu.header = _header;
        menu.notEnoughCurrenyPopup = _notEnoughCurrency;
        return menu;
    }

    private static GameObject UI(string name, Transform parent)
    {
        GameObject obj = new GameObject(name);
        // A RectTransform is added to every UI object straight away, so Rect and the layout code
        // can read it back.
        obj.AddComponent<RectTransform>();
        if (parent != null)
        {
            // With a null parent, the object stays at the root.
            obj.transform.SetParent(parent);
        }
        return obj;
    }

    private static RectTransform Rect(string name, Transform parent, float width, float height)
    {
        RectTransform rt = UI(name, parent).GetComponent<RectTransform>();
        // sizeDelta gives the width and height directly.
        rt.sizeDelta = new Vector2(width, height);
        return rt;
    }

    private static Text Label(string name, Transform parent, string text = "")
    {
        Text label = UI(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    private static Button MakeButton(string name, Transform parent, UnityAction onClick)
    {
        GameObject obj = UI(name, parent);
        obj.AddComponent<Image>();
        Button button = obj.AddComponent<Button>();
        if (onClick != null)
        {
            // A null action adds no listener. The caller can add one later, as 1221 does for the
            // header store button.
            button.onClick.AddListener(onClick);
        }
        return button;
    }

    private static SkeletonGraphic Graphic(string name, Transform parent, SkeletonDataAsset data)
    {
        SkeletonGraphic graphic = UI(name, parent).AddComponent<SkeletonGraphic>();
        graphic.skeletonDataAsset = data;
        return graphic;
    }

    /// <summary>
    /// A prefab: kept inactive, so it never wakes and FindObjectsOfType passes it over.
    /// </summary>
    private static GameObject Prefab(string name)
    {
        GameObject obj = new GameObject(name);
        // The object is made active and then switched off at once, before any component is added.
        obj.SetActive(false);
        return obj;
    }

    /// <summary>
    /// Blank placeholder art of the given size in world units.
    /// </summary>
    private static Sprite Blank(string name, float width, float height)
    {
        // Pixels are world units × 100, cut to whole numbers. For example, a 0.5 by 0.5 coin gives
        // a 50 by 50 texture, and Sprite.Create's default 100 pixels per unit turns that back into
        // 0.5 units.
        Texture2D texture = new Texture2D((int)(width * 100f), (int)(height * 100f));
        // The pivot is the centre, so the sprite extends half its size on each side of its object.
        Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    private static AudioClip[] Clips(Type audioType)
    {
        string[] names = Enum.GetNames(audioType);
        AudioClip[] clips = new AudioClip[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            // Every clip is 0.5 s long and named after its member.
            clips[i] = AudioClip.Create(names[i], 0.5f);
        }
        return clips;
    }

    /// <summary>
    /// Placeholder skeleton data: skins, bones and slots by name, then animation names each
    /// followed by its duration.
    /// </summary>
    private static SkeletonDataAsset SkeletonData(string name, IEnumerable<string> skins, string[] bones, string[] slots, params object[] animations)
    {
        SkeletonDataAsset asset = new SkeletonDataAsset();
        asset.name = name;
        // "default" is always the first skin, before any given skins.
        asset.skinNames.Add("default");
        if (skins != null)
        {
            asset.skinNames.AddRange(skins);
        }
        if (bones != null)
        {
            asset.boneNames.AddRange(bones);
        }
        if (slots != null)
        {
            asset.slotNames.AddRange(slots);
        }
        // Reads names and durations in pairs, so an odd number of arguments throws on the last
        // name. For example, ("tick", 35f/30f) adds "tick" with about 1.17 s.
        for (int i = 0; i < animations.Length; i += 2)
        {
            asset.animationDurations[(string)animations[i]] = Convert.ToSingle(animations[i + 1]);
        }
        return asset;
    }

    private static SkeletonDataAsset CharacterSkeleton()
    {
        List<string> skins = new List<string>();
        // One skin per character, in CharacterData's order.
        foreach (Character character in CharacterData.Instance.Characters)
        {
            skins.Add(character.menuSpineSkin);
        }
        // One bone and one slot. "chardropshadow" is the slot name the menus store as
        // characterShadow.
        return SkeletonData("Characters", skins, new[] { "boneRotate" }, new[] { "chardropshadow" },
            "idle", 1f, "bounce", 0.5f, "fall", 0.5f, "boost", 1f, "spin", 0.5f, "frazzle", 1.25f, "collide", 1f);
    }

    private static List<string> PowerupSkins()
    {
        List<string> skins = new List<string>();
        // One skin per upgradable item, in ItemUpgradeData's order.
        foreach (var item in ItemUpgradeData.Instance.ItemList)
        {
            skins.Add(item.spineSkin);
        }
        return skins;
    }

    private static DifficultyDebug.Container Zones(params int[] starts)
    {
        // Needs at least six starts, since indices 0 to 5 are read. Fewer throws, and extra starts
        // make bands that are never used.
        DifficultyDebug.Zone[] zones = new DifficultyDebug.Zone[starts.Length];
        for (int i = 0; i < starts.Length; i++)
        {
            // The last zone is open-ended (max 0).
            zones[i] = new DifficultyDebug.Zone { min = starts[i], max = (i + 1 < starts.Length) ? starts[i + 1] - 1 : 0 };
        }
        return new DifficultyDebug.Container { veryEasy = zones[0], easy = zones[1], easyMedium = zones[2], medium = zones[3], mediumHard = zones[4], hard = zones[5] };
    }

    private static Paralax.MinMaxPoint Range(float min, float max)
    {
        return new Paralax.MinMaxPoint { min = min, max = max };
    }

    /// <summary>
    /// Unity's serializer leaves no serialized list null; a value built in code gets empty lists
    /// the same way.
    /// </summary>
    private static T Serialized<T>(T value)
    {
        // Boxed once so that SetValue changes this copy. For a struct, setting a field on an
        // unboxed value would only change a temporary copy.
        object boxed = value;
        foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            // Only fields whose type is exactly List<T> and that are null are touched. Arrays and
            // lists already set stay as they are.
            if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>) && field.GetValue(boxed) == null)
            {
                // Activator creates an empty list of the field's own element type.
                field.SetValue(boxed, Activator.CreateInstance(field.FieldType));
            }
        }
        return (T)boxed;
    }

    #endregion
}
