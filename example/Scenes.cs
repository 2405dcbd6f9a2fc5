// The host that stands in for the Unity editor's scenes and prefabs and the player's frame loop:
// the assets. Builds what the editor would hold as asset files: the prefabs the scenes hold (bullet,
// the seven cells, new bullet, laser particle, guide, settings, shop and its item), the Resources
// prefabs (Prefabs/HomeMenu, GamePauseMenu, GameOverMenu, CommentMenu, Shop) and the scenes Home and
// scence1, with the components, child names, field values and On Click lists the inspector would set.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Static state shared by two phases. Register fills the prefab fields, and the scene builders
/// BuildHome and BuildGame read them when Host.LoadScene runs them, so Register has to run before
/// the first LoadScene. Boot does both, in that order.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The screen is portrait, in pixels. CameraSize is the orthographic half height in world
    /// units, so the view is 10 units tall and 2 * 5 * 1080 / 1920 = 5.625 units wide.
    /// </summary>
    public const int Width = 1080, Height = 1920;
    public const float CameraSize = 5;
    /// <summary>Screen rects (pixels, origin bottom left) of the game's on-screen buttons.</summary>
    public static readonly Rect PauseRect = new Rect(20, 1748, 150, 150), SpeedUpRect = new Rect(900, 40, 150, 150);

    /// <summary>
    /// Filled by Register and handed to GameManager and Cannon by BuildGame; they are null until
    /// Register has run.
    /// </summary>
    static GameObject bullet, cellBlock, cellNewBullet, cellSuperLaser, cellNewCoin, cellBoom, cellBlackHole, cellWormHole;
    /// <summary>
    /// BuildHome hands these three to Home; shop is the same object that Register also registers as
    /// Prefabs/Shop.
    /// </summary>
    static GameObject shop, guide, setting;

    /// <summary>What Program.Main does before reading commands: screen, assets, the first scene and
    /// its first frame (the player shows one before the user can touch anything).</summary>
    public static void Boot()
    {
        // The screen size is set first, before any prefab or scene exists.
        Host.SetScreen(Width, Height);
        Register();
        // Depends on the registration just above: "Home" is the name Register gives BuildHome.
        Host.LoadScene("Home");
        Host.Frame();
    }

    /// <summary>Creates the prefabs and registers the Resources prefabs and the scene builders.</summary>
    public static void Register()
    {
        // One bullet prefab serves both Cannon.BulletPref and GameManager.BulletPref.
        // Commands.Show reads its SpriteRenderer to print the bullets' sprite.
        bullet = Host.CreatePrefab("Bullet");
        bullet.AddComponent<Rigidbody2D>();
        bullet.AddComponent<CircleCollider2D>().radius = 0.1f;
        bullet.AddComponent<SpriteRenderer>().sprite = Art("l_ball1");
        bullet.AddComponent<Bullet>();

        // These two are not registered anywhere. NewBullet is reached only through
        // CellNewBullet.NewBulletPrefab, and LaserParticle only through CellSuperLaser.particle.
        GameObject newBullet = Host.CreatePrefab("NewBullet");
        newBullet.AddComponent<SpriteRenderer>().sprite = Art("l_ball1");
        newBullet.AddComponent<NewBullet>();
        GameObject laserParticle = Host.CreatePrefab("LaserParticle");
        laserParticle.AddComponent<SpriteRenderer>().sprite = Art("p_laserx");

        // CellBlock is the one cell made with a non-trigger 1 x 1 box collider. The other six are
        // triggers of radius 0.4, which Cell.OnTriggerEnter2D and CellBlackHole handle as
        // pass-through cells.
        cellBlock = MakeCell<CellBlock>("CellBlock", "square1", false);
        Child(cellBlock, "Text").AddComponent<Text>();
        cellNewBullet = MakeCell<CellNewBullet>("CellNewBullet", "l_ball1", true);
        cellNewBullet.GetComponent<CellNewBullet>().NewBulletPrefab = newBullet;
        cellSuperLaser = MakeCell<CellSuperLaser>("CellSuperLaser", "p_laserx", true);
        cellSuperLaser.GetComponent<CellSuperLaser>().particle = laserParticle;
        cellNewCoin = MakeCell<CellNewCoin>("CellNewCoin", "guide_point1", true);
        cellBoom = MakeCell<CellBoom>("CellBoom", "guide_point2", true);
        cellBlackHole = MakeCell<CellBlackHole>("CellBlackHole", "square8", true);
        cellWormHole = MakeCell<CellWormHole>("CellWormHole", "square4", true);

        // The three pages are built before the menus and kept in the static fields for BuildHome.
        shop = MakeShop();
        guide = MakeGuide();
        setting = MakeSettings();
        Host.RegisterResource("Prefabs/Shop", shop);
        Host.RegisterResource("Prefabs/HomeMenu", MakeHomeMenu());
        Host.RegisterResource("Prefabs/GamePauseMenu", MakePauseMenu());
        Host.RegisterResource("Prefabs/GameOverMenu", MakeGameOverMenu());
        Host.RegisterResource("Prefabs/CommentMenu", MakeCommentMenu());

        // The names are the ones LoadScene and Commands.Show use; "scence1" is kept as written.
        Host.RegisterScene("Home", BuildHome);
        Host.RegisterScene("scence1", BuildGame);
    }

    // ---- helpers: a child is parented before it gets components, so no Awake fires on an asset

    static GameObject Child(GameObject parent, string name, bool active = true)
    {
        GameObject c = new GameObject(name);
        // With worldPositionStays false the new child keeps a zero local offset, so its place
        // follows the parent.
        c.transform.SetParent(parent.transform, false);
        // The child is deactivated before any component is added, so callers get a hidden child
        // that Commands.Active, and with it show and tap, skip.
        if (!active) c.SetActive(false);
        return c;
    }

    /// <summary>
    /// Looks under Resources/Image. A missing sprite gives null, which show prints as "-".
    /// </summary>
    static Sprite Art(string name) { return Resources.Load<Sprite>("Image/" + name); }

    static Image Img(GameObject go, string sprite)
    {
        Image image = go.AddComponent<Image>();
        image.sprite = Art(sprite);
        return image;
    }

    /// <summary>A child with a Text; with a key, a LocalizationText fills it in the current language.</summary>
    static Text Label(GameObject parent, string name, string text = "", string key = null)
    {
        GameObject go = Child(parent, name);
        Text t = go.AddComponent<Text>();
        t.text = text;
        // The key is added after the text, so the LocalizationText fills a text that starts empty
        // for every keyed label here. Until it is filled, show skips the label because its text is
        // empty.
        if (key != null) go.AddComponent<LocalizationText>().key = key;
        return t;
    }

    /// <summary>A child with a Button (and an Image when a sprite is given); target.method is its On Click.</summary>
    static GameObject Btn(GameObject parent, string name, Object target = null, string method = null, string sprite = null)
    {
        GameObject go = Child(parent, name);
        Button b = go.AddComponent<Button>();
        // The Image is optional. With no target the button gets no On Click entry, as with the
        // menu buttons given only a name.
        if (sprite != null) Img(go, sprite);
        // A persistent listener stored by method name, the way the inspector's On Click list holds
        // it; Commands.Tap fires it through onClick.Invoke.
        if (target != null) b.onClick.AddPersistentListener(target, method);
        return go;
    }

    /// <summary>
    /// Adds the RectTransform and gives it a rect in screen pixels, origin bottom left, like
    /// PauseRect and SpeedUpRect.
    /// </summary>
    static void ScreenRect(GameObject go, Rect rect) { go.AddComponent<RectTransform>().rect = rect; }

    static GameObject Menu(string name)
    {
        GameObject m = Host.CreatePrefab(name);
        m.AddComponent<Canvas>();
        return m;
    }

    // ---- prefabs

    static GameObject MakeCell<T>(string name, string sprite, bool trigger) where T : Cell
    {
        GameObject go = Host.CreatePrefab(name);
        go.AddComponent<SpriteRenderer>().sprite = Art(sprite);
        // Only CellBlock passes false. Every other cell gets a trigger circle, so bullets enter it
        // instead of hitting it.
        if (trigger)
        {
            CircleCollider2D c = go.AddComponent<CircleCollider2D>();
            c.radius = 0.4f;
            c.isTrigger = true;
        }
        else go.AddComponent<BoxCollider2D>().size = new Vector2(1, 1);
        // The cell script goes on last, after its sprite and collider.
        go.AddComponent<T>();
        return go;
    }

    static GameObject MakeHomeMenu()
    {
        GameObject m = Menu("HomeMenu");
        foreach (string b in new[] { "btn_play", "btn_rate", "btn_shop", "btn_guide", "btn_range" }) Btn(m, b);
        Btn(m, "btn_no_ads", null, null, "s_box_bg").AddComponent<NoAds>();
        Btn(m, "btn_music", null, null, "m_music_on").AddComponent<Music>();
        Btn(m, "btn_setting");
        return m;
    }

    static GameObject MakePauseMenu()
    {
        GameObject m = Menu("GamePauseMenu");
        Label(m, "tv_pause_title", "", "pause");
        // Each of the three pause buttons carries a HomeBtn component besides its Button.
        foreach (string b in new[] { "btn_continue", "btn_restart", "btn_home" }) Btn(m, b).AddComponent<HomeBtn>();
        Btn(m, "btn_no_ads", null, null, "s_box_bg").AddComponent<NoAds>();
        Btn(m, "btn_music", null, null, "m_music_on").AddComponent<Music>();
        return m;
    }

    static GameObject MakeGameOverMenu()
    {
        GameObject m = Menu("GameOverMenu");
        Label(m, "tv_game_over_title", "", "game_over");
        Label(m, "tv_score");
        Label(m, "tv_best_score");
        foreach (string b in new[] { "btn_restart", "btn_buy", "btn_home", "btn_range", "btn_share", "btn_continue" }) Btn(m, b);
        return m;
    }

    static GameObject MakeCommentMenu()
    {
        GameObject m = Menu("CommentMenu");
        Label(m, "tv_comment", "", "comment");
        Btn(m, "btn_comment");
        Btn(m, "btn_cancel");
        return m;
    }

    /// <summary>The shop: its grid starts empty, MyGrid makes one item (with BtnItem) per product.</summary>
    static GameObject MakeShop()
    {
        // ShopItem is the template that MyGrid copies once per product. Its named children
        // (sprite, bg, selected, owned and unown/cost) are the parts of one item.
        GameObject item = Host.CreatePrefab("ShopItem");
        item.AddComponent<Button>();
        Img(item, "s_box_bg");
        Img(Child(item, "sprite"), "l_ball1");
        Img(Child(item, "bg"), "s_box_bg");
        Label(item, "selected", "Selected");
        Label(item, "owned", "Owned");
        Label(Child(item, "unown"), "cost");

        GameObject m = Menu("Shop");
        Shop script = m.AddComponent<Shop>();
        Label(m, "tv_shop_title", "", "shop");
        GameObject grid = Child(m, "grid");
        // The grid spans x 40 to 1040 and y 300 to 1600 in screen pixels.
        ScreenRect(grid, new Rect(40, 300, 1000, 1300));
        script.grid = grid.AddComponent<MyGrid>();
        script.itemPrefab = item;
        Btn(m, "btn_shop_close", script, "close");
        return m;
    }

    /// <summary>The guide: two pages side by side, one screen width apart, and their two dots.</summary>
    static GameObject MakeGuide()
    {
        GameObject m = Menu("Guide");
        Guide script = m.AddComponent<Guide>();
        Label(m, "tv_title", "", "guide_title");
        Label(Child(m, "Panel_1"), "tv_guide_page1", "", "guide_page1");
        GameObject page2 = Child(m, "Panel_2");
        // The offset is one full view width: 2 * 5 * 1080 / 1920 = 5.625 world units. That places
        // Panel_2 exactly one screen to the right of Panel_1.
        page2.transform.localPosition = new Vector3(2 * CameraSize * Width / Height, 0, 0);
        Label(page2, "tv_guide_page2", "", "guide_page2");
        Img(Child(m, "iv_1"), "guide_point1");
        Img(Child(m, "iv_2"), "guide_point2");
        Btn(m, "btn_guide_close", script, "close");
        return m;
    }

    /// <summary>The settings: the page (Panel) with the language field, and the list of languages (ScrollView).</summary>
    static GameObject MakeSettings()
    {
        GameObject m = Menu("Settings");
        SettingsPage page = m.AddComponent<SettingsPage>();
        page.SettingTitle = Label(m, "tv_setting_title");
        GameObject panel = page.Panel = Child(m, "Panel");
        Label(panel, "tv_language_label", "", "language");
        // The field is a button whose children are the flag image and the language name. Clicking
        // it calls OnLanguageFieldClicked on the page.
        GameObject field = Btn(panel, "btn_language", page, "OnLanguageFieldClicked");
        page.CountryImage = Img(Child(field, "iv_country"), "setting_USA");
        page.LanguageText = Label(field, "tv_language");
        page.Producer = Label(panel, "tv_producer");
        page.DevTeam = Label(panel, "tv_dev_team");
        page.Media = Label(panel, "tv_media");
        GameObject list = page.ScrollView = Child(m, "ScrollView");
        // These are parallel arrays. Index i gives the item name, its flag sprite setting_<flag>
        // and its LanguageDirId, so both arrays must keep the same order and length (8).
        string[] names = { "English", "French", "German", "Spanish", "Portuguese", "Russian", "Chinese", "ChineseTraditional" };
        string[] flags = { "USA", "France", "Germany", "Spain", "Portugal", "Russia", "china", "HongKong" };
        for (int i = 0; i < names.Length; i++)
        {
            GameObject b = Child(list, names[i]);
            Img(b, "setting_" + flags[i]);
            LanguageItem li = b.AddComponent<LanguageItem>();
            li.LanguageDirId = i;
            li.SettingsPage = page;
            // Each item's Button calls OnItemSelected on that item's own LanguageItem, which knows
            // its index and the page.
            b.AddComponent<Button>().onClick.AddPersistentListener(li, "OnItemSelected");
        }
        Btn(m, "btn_setting_back", page, "dismiss");
        return m;
    }

    // ---- scenes

    static void Camera_EventSystem()
    {
        GameObject cam = new GameObject("Main Camera");
        // At z -10 the camera faces the z 0 plane where new objects sit. With orthographic size 5
        // it shows world y from -5 to 5.
        cam.transform.position = new Vector3(0, 0, -10);
        Camera c = cam.AddComponent<Camera>();
        c.orthographic = true;
        c.orthographicSize = CameraSize;
        // Each scene builder makes its own EventSystem object.
        new GameObject("EventSystem").AddComponent<EventSystem>();
    }

    static void BuildHome()
    {
        Camera_EventSystem();
        Home home = new GameObject("Home").AddComponent<Home>();
        home.shop = shop;
        home.guide = guide;
        home.setting = setting;
        new GameObject("UmengManager").AddComponent<UmengManager>();
    }

    /// <summary>GameManager first: TopBar.Start reads the round that GameManager.Start sets.</summary>
    static void BuildGame()
    {
        GameManager gm = new GameObject("GameManager").AddComponent<GameManager>();
        Camera_EventSystem();

        GameObject canvas = new GameObject("Canvas");
        canvas.AddComponent<Canvas>();
        GameObject top = Child(canvas, "TopBarPanel");
        RectTransform topRect = top.AddComponent<RectTransform>();
        // The bar covers the top tenth of the screen, y from 0.9 * 1920 = 1728 to 1920. PauseRect
        // (y 1748 to 1898) lies inside it.
        topRect.anchorMin = new Vector2(0, 0.9f);
        topRect.rect = new Rect(0, Height * 0.9f, Width, Height * 0.1f);
        TopBar bar = top.AddComponent<TopBar>();
        bar.BestTitle = Label(top, "tv_best_title");
        bar.BestValue = Label(top, "tv_best");
        bar.RoundTitle = Label(top, "tv_round_title");
        bar.RoundValue = Label(top, "tv_round");
        bar.CoinTitle = Label(top, "tv_coin_title");
        bar.CoinValue = Label(top, "tv_coins");
        // The pause button is a child of the bar and calls TopBar.Pause. The speed-up button sits
        // on the canvas and calls GameManager.speedup.
        ScreenRect(Btn(top, "btn_pause", bar, "Pause"), PauseRect);
        GameObject speedUp = Btn(canvas, "btn_speedup", gm, "speedup");
        ScreenRect(speedUp, SpeedUpRect);
        Text levelText = Label(canvas, "tv_level");
        Text guideText = Label(canvas, "tv_guide_tip");
        // The tip starts disabled, so show does not print it.
        guideText.enabled = false;
        // The finger image starts inactive, so show and tap skip it. GameManager gets it below as
        // GuideImage.
        GameObject guideImage = Child(canvas, "iv_guide_finger", false);
        Img(guideImage, "guide_point1");

        Ground ground = new GameObject("Ground").AddComponent<Ground>();
        new GameObject("ScreenEdge").AddComponent<ScreenEdge>();

        GameObject cannonObject = new GameObject("Cannon");
        cannonObject.AddComponent<LineRenderer>();
        Cannon cannon = cannonObject.AddComponent<Cannon>();
        // point_shine starts hidden, 0.3 units above the cannon's origin; particle also starts
        // hidden.
        cannon.point_shine = Child(cannonObject, "point_shine", false);
        cannon.point_shine.transform.localPosition = new Vector3(0, 0.3f, 0);
        cannon.point_org = Child(cannonObject, "point_org");
        cannon.particle = Child(cannonObject, "particle", false);
        cannon.BulletCountText = Label(cannonObject, "tv_bullet_count");
        cannon.CannoImage = Img(Child(cannonObject, "iv_cannon"), "l_battery1");
        cannon.BulletPref = bullet;

        // This is the same bullet prefab the cannon holds.
        gm.BulletPref = bullet;
        gm.CellBlockPrefab = cellBlock;
        gm.CellNewBulletPrefab = cellNewBullet;
        gm.CellSuperLaserPrefab = cellSuperLaser;
        gm.CellNewCoinPrefab = cellNewCoin;
        gm.CellBoomPrefab = cellBoom;
        gm.CellBlackHolePrefab = cellBlackHole;
        gm.CellWormHolePrefab = cellWormHole;
        // GameManager gets the speed-up object itself too, besides being its button's On Click
        // target.
        gm.speedupGO = speedUp;
        gm.GuideImage = guideImage;
        gm.GuideText = guideText;
        gm.Ground = ground;
        gm.LevelText = levelText;
        gm.TopBarPanel = top;
    }
}
