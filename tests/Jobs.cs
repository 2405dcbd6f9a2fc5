// One test a job of the game, through the host's scenes and commands.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ElteLin.UnitySocialPlay;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// Each fact drives the game through the host: most run in this process, where G.Start or G.Game
/// resets PlayerPrefs and loads a scene, G.Run sends commands, and assertions read the values that
/// `show` prints. Others start the host program in a separate process on its own data directory via
/// G.Proc, seeding PlayerPrefs beforehand with G.PrefsTo. In-process tests share static state: the
/// booted host, PlayerPrefs, the language, Configration's chances and the ads flag. Tests that
/// change any of these put them back in a finally block, and the assembly disables test
/// parallelization.
/// </summary>
public class Jobs
{
	/// <summary>
	/// Splitting on the part gives one more piece than there are occurrences, so "x signed in y
	/// signed in" splits into 3 pieces and counts 2.
	/// </summary>
	static int Count(string s, string part) { return s.Split(part).Length - 1; }

	/// <summary>
	/// Only first occurrences are compared; if `then` is missing its index is -1, so the assertion
	/// fails.
	/// </summary>
	static void Before(string s, string first, string then) { Assert.True(s.IndexOf(first) >= 0 && s.IndexOf(first) < s.IndexOf(then), first + " before " + then + ":\n" + s); }

	/// <summary>
	/// The trailing '|' lets this be concatenated into a G.Proc command string, where '|' separates
	/// lines.
	/// </summary>
	const string Up = "drag 540 900 540 500|wait 8|";

	/// <summary>A straight shot can bounce between a worm hole pair and a block for ever.</summary>
	static readonly string NoWorms = G.Remote(G.Config("WormHole=0"));

	[Fact]
	public void StartShowsHomeMenuAndStartsServicesOnce()
	{
		// A fresh directory means no PlayerPrefs or log from earlier runs, so the service counts
		// below start from zero.
		string dir = G.Dir();
		var (o, e) = G.Proc(dir, "show|wait 1|show|wait 0.5|tap btn_play|wait 1|tap btn_pause|tap btn_home|wait 2|show");
		Assert.Equal("", e);
		Assert.Equal("Home", G.Val(o, "scene"));
		Assert.Equal("btn_play btn_rate btn_shop btn_guide btn_range btn_no_ads btn_music btn_setting", G.Val(o, "buttons"));
		// The sign-in line comes after the "> wait 0.5" echo and before the play tap, so it is not
		// printed during the first `show` or `wait 1`.
		Before(o, "> wait 0.5", "signed in: Player");
		Before(o, "signed in: Player", "> tap btn_play");
		Assert.Equal("Home", G.Val(o.Split("> show").Last(), "scene"));
		string log = File.ReadAllText(Path.Combine(dir, "Player.log"));
		// Each service reports once across Home, game and back to Home, so returning to Home does
		// not start them again.
		Assert.Equal("1 1 1 1 1", string.Join(" ", Count(o, "signed in"), Count(o, "store: initialised with 4 products"),
			Count(log, "umeng: start key"), Count(log, "remote game config"), Count(log, "remote ads config")));
	}

	[Fact]
	public void PlayOpensNewGame()
	{
		G.Start();
		// The saved round-7 game is marked as over, so Play must start round 1, and none of the
		// saved blood-9 blocks may appear.
		G.Save(7, 3, "B7,6,9 B3,3,9");
		PlayerPrefs.SetInt("Progress_GameOver", 1);
		string o = G.Run("tap btn_play", "wait 1", "show");
		Assert.Contains("sound: click", o);
		Assert.Equal("scence1 1", G.Vals(o, "scene tv_round"));
		// The default of 1 in GetInt below makes a missing key fail too; only an explicit 0
		// passes.
		Assert.DoesNotContain("9", G.Rows(o));
		Assert.Equal(0, PlayerPrefs.GetInt("Progress_GameOver", 1));
	}

	[Fact]
	public void GuideDotsSwapAndClose()
	{
		G.Start();
		string o = G.Run("tap btn_guide", "show");
		Assert.Equal("How to play guide_point1 guide_point2", G.Vals(o, "tv_title iv_1 iv_2"));
		// Scrolling the panel by -5.625 swaps the two dot sprites; scrolling by the same amount
		// back restores them.
		Assert.Equal("guide_point2 guide_point1", G.Vals(G.Run("scroll Panel_1 -5.625", "show"), "iv_1 iv_2"));
		Assert.Equal("guide_point1 guide_point2", G.Vals(G.Run("scroll Panel_1 5.625", "show"), "iv_1 iv_2"));
		o = G.Run("tap btn_guide_close", "show");
		Assert.Null(G.Val(o, "iv_1"));
		Assert.DoesNotContain("btn_guide_close", G.Buttons(o));
	}

	[Fact]
	public void ShopBuysAndSelects()
	{
		G.Start();
		// From 250 coins, each purchase below costs 100: 250 → 150 after shop item 2, 150 → 50
		// after item 10.
		ShareUtils.setCoins(250);
		string o = G.Run("tap btn_shop", "show");
		Assert.Equal(16, Enumerable.Range(1, 16).Count(i => G.Buttons(o).Contains(i.ToString())));
		string State() { return ShareUtils.getCoins() + " " + ShareUtils.getSelectedBullet() + " " + ShareUtils.getSelectedCannon(); }
		G.Run("tap 2");
		Assert.Equal("150 Image/l_ball2 Image/l_battery1", State());
		G.Run("tap 1");
		Assert.Equal("150 Image/l_ball1 Image/l_battery1", State());
		// With 150 coins, item 4 changes neither the coins nor the selection.
		G.Run("tap 4");
		Assert.Equal("150 Image/l_ball1 Image/l_battery1", State());
		// Item 2 is already owned at this point, so selecting it again costs nothing and the coins
		// stay at 50.
		G.Run("tap 10", "tap 2");
		Assert.Equal("50 Image/l_ball2 Image/l_battery2", State());
		// Owned indices are one below the button numbers: buttons 2 and 10 became 1 and 9, after
		// the 0 and 8 owned from the start.
		Assert.Equal(new[] { 0, 8, 1, 9 }, ShareUtils.getOwnedProduct());
		o = G.Run("tap btn_shop_close", "tap btn_play", "wait 1", "show");
		Assert.Equal("l_ball2 l_battery2", G.Val(o, "bullet sprite") + " " + G.Val(o, "iv_cannon"));
		// The block at row 7 ends this game in game over, as in GameOverThenContinueRestartHome;
		// the game-over screen's buy button then opens the shop.
		G.Game(3, 1, "B7,6,9");
		G.Shoot();
		Assert.Contains("16", G.Buttons(G.Run("tap btn_buy", "show")));
	}

	[Fact]
	public void LeaderboardShowsAndGetsTheRound()
	{
		G.Start();
		Assert.Contains("leaderboard LEADERBOARD_ID_PLACEHOLDER:", G.Run("tap btn_range"));
		Assert.True(SocialPlay.instance.IsAuthenticated());
		// One shot moves round 99998 to 99999, which then shows as the score and as the reported
		// best.
		G.Game(99998, 1, "B7,6,9");
		G.Shoot();
		string o = G.Run("show", "tap btn_range");
		Assert.Equal("99999", G.Val(o, "tv_score"));
		Assert.Contains("leaderboard LEADERBOARD_ID_PLACEHOLDER: best 99999", o);
	}

	[Fact]
	public void RateOpensStoreAndCommentAsksFromRound20()
	{
		const string url = "open url: https://play.google.com/store/apps/details?id=";
		string dir = G.Dir();
		// Blood 999 blocks survive every shot, so the row-7 block ends the first game, and after
		// continuing, the row-2 block reaches the bottom within the seven further shots.
		G.PrefsTo(dir, () => G.Save(20, 1, "B7,6,999 B2,0,999"));
		// Output is split on "> show": s[0] holds the rate tap, s[1] the first game over, s[2] the
		// screen after cancel, and s[3] the second game over.
		var (o, e) = G.Proc(dir, "tap btn_rate|tap btn_play|wait 1|" + Up + "show|tap btn_cancel|show|tap btn_continue|wait 1|"
			+ string.Concat(Enumerable.Repeat(Up, 7)) + "show", NoWorms);
		Assert.Equal("", e);
		string[] s = o.Split("> show");
		Assert.Contains(url, s[0]);
		Assert.NotNull(G.Val(s[1], "tv_comment"));
		Assert.Contains("btn_comment", G.Buttons(s[1]));
		// Cancelling hides the prompt; the second game over in the same run shows none.
		Assert.Null(G.Val(s[2], "tv_comment"));
		Assert.Equal("Game Over", G.Val(s[3], "tv_game_over_title"));
		Assert.Null(G.Val(s[3], "tv_comment"));
		// PrefsTo merges into the PlayerPrefs.json this directory already holds, so the earlier
		// run's saved keys carry over into the round-30 and round-40 runs.
		G.PrefsTo(dir, () => G.Save(30, 1, "B7,6,999"));
		s = G.Proc(dir, "tap btn_play|wait 1|" + Up + "show|tap btn_comment|show", NoWorms).Out.Split("> show");
		Assert.NotNull(G.Val(s[1], "tv_comment"));
		Assert.Contains(url, s[1]);
		Assert.Null(G.Val(s[2], "tv_comment"));
		G.PrefsTo(dir, () => G.Save(40, 1, "B7,6,999"));
		o = G.Proc(dir, "tap btn_play|wait 1|" + Up + "show", NoWorms).Out;
		Assert.Equal("Game Over", G.Val(o, "tv_game_over_title"));
		Assert.Null(G.Val(o, "tv_comment"));
	}

	[Fact]
	public void SettingsSwitchLanguage()
	{
		G.Start();
		// The language lives in a shared singleton, so the finally block restores English for the
		// tests that follow.
		try
		{
			const string page = "tv_setting_title tv_language iv_country";
			Assert.Equal("Settings English setting_USA", G.Vals(G.Run("tap btn_setting", "show"), page));
			string o = G.Run("tap btn_language", "show");
			Assert.Null(G.Val(o, "tv_language"));
			Assert.Equal(8, G.Buttons(o).Intersect("English French German Spanish Portuguese Russian Chinese ChineseTraditional".Split(' ')).Count());
			Assert.Equal("Paramètres", G.Val(G.Run("tap French", "show"), "tv_setting_title"));
			Assert.Equal("French", PlayerPrefs.GetString("key_language"));
			Assert.Null(G.Val(G.Run("tap btn_setting_back", "show"), "tv_setting_title"));
			Assert.Equal("Paramètres French setting_France", G.Vals(G.Run("tap btn_setting", "show"), page));
			Assert.Null(G.Val(G.Run("key escape", "show"), "tv_setting_title"));
			// The registered strings file has an XML comment before its entry; GetValue must still
			// find "best".
			Host.RegisterResource("MutiLanguage/res/Commented/strings", new TextAsset("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<resources>\n\t<!-- top bar -->\n\t<string name=\"best\">Best</string>\n</resources>"));
			MutiLanguage.getInstance().setLanguage("Commented");
			Assert.Equal("Best", MutiLanguage.getInstance().GetValue("best"));
		}
		finally { MutiLanguage.getInstance().setLanguage("English"); }
	}

	[Fact]
	public void MusicButtonTurnsSoundsOffAndOn()
	{
		G.Start();
		// A straight shot from the centre passes column 3, so the single bullet collects the coin
		// at row 7 and the new bullet at row 6.
		G.Save(3, 1, "B3,3,50 C7,3 N6,3 O5,3 L4,3,h");
		string o = G.Run("tap btn_music", "show", "tap btn_play", "wait 1") + G.Shoot();
		Assert.Equal("m_music_off", G.Val(o, "btn_music"));
		// One collected coin, and the bullet count is 1 plus the collected new bullet.
		Assert.Equal((1, 2), (ShareUtils.getCoins(), Cannon.Instance.GetBulletCount()));
		Assert.DoesNotContain("sound:", o);
		Assert.Equal("m_music_off", G.Val(G.Run("tap btn_pause", "show"), "btn_music"));
		o = G.Run("tap btn_music", "show", "tap btn_continue") + G.Shoot();
		Assert.Equal("m_music_on", G.Val(o, "btn_music"));
		Assert.Contains("sound: click", o);
		Assert.Contains("sound: collision", o);
	}

	/// <summary>
	/// WithAds takes back the delivered no-ads purchase afterwards, since it would otherwise last
	/// the whole process.
	/// </summary>
	[Fact]
	public void NoAdsAndCoinPurchases() => G.WithAds(() =>
	{
		G.Start();
		// Tapping the button only asks the store, which declines; nothing changes until a purchase
		// is delivered.
		string o = G.Run("tap btn_no_ads", "show");
		Assert.Contains("store: purchase of 201707060303sku04 declined", o);
		Assert.Equal("s_box_bg", G.Val(o, "btn_no_ads"));
		Assert.Contains("ad: interstitial", G.Cap(() => Ads.instance.showInterstitial()));
		// Delivering the non-consumable switches the button sprite and stops interstitials; the
		// game scene's pause panel shows the same state.
		G.Deliver("201707060303sku04", ProductType.NonConsumable);
		Assert.Equal("m_ads", G.Val(G.Run("show"), "btn_no_ads"));
		Assert.DoesNotContain("ad:", G.Cap(() => Ads.instance.showInterstitial()));
		G.Game(2, 1, "");
		Assert.Equal("m_ads", G.Val(G.Run("tap btn_pause", "show"), "btn_no_ads"));
		G.Deliver("coins_500", ProductType.Consumable);
		Assert.Equal("500", G.Val(G.Run("show"), "tv_coins"));
	});

	[Fact]
	public void NewGameStartsRoundOne()
	{
		G.Start();
		ShareUtils.setCoins(7);
		ShareUtils.setBestRound(4);
		// At 0.05 s the first row is still dropping in, so its cells sit more than 0.2 units above
		// their slots.
		G.Run("tap btn_play", "wait 0.05");
		Cell first = CellsManager.Instance.GetCells()[1].First(c => c != null);
		Assert.True(first.transform.position.y > CellsManager.Instance.GetCellPosition(1, first.Col).y + 0.2f);
		string o = G.Run("wait 1", "show");
		Assert.Equal(CellsManager.Instance.GetCellPosition(1, first.Col), first.transform.position);
		Assert.Equal("1 4 7 1 guide_point1", G.Vals(o, "tv_round tv_best tv_coins tv_bullet_count iv_guide_finger"));
		Assert.Equal("Drag back to aim, release to shoot", G.Val(o, "tv_guide_tip"));
		string[] rows = G.Rows(o).Split('|');
		Assert.Equal(". . . . . . .", rows[0]);
		// Row 1 is the newly generated row; its blocks have 1 or 2 blood at round one.
		Assert.Matches("\\b[12]\\b", rows[1]);
		Assert.All(rows.Skip(2), r => Assert.Equal(". . . . . . .", r));
	}

	[Fact]
	public void DragAimsAndReleaseFires()
	{
		G.Game(2, 3, "B0,0,9");
		LineRenderer line = Cannon.Instance.GetComponent<LineRenderer>();
		G.Cap(() =>
		{
			// The pointer moves 16 px left and 40 px down per frame, ending at (380, 500) when i
			// is 10.
			for (int i = 0; i <= 10; i++) { Host.SetPointer(new Vector2(540 - 16 * i, 900 - 40 * i), true); Host.Frame(); }
		});
		Assert.Equal(2, line.positionCount);
		Vector3 aim = (line.GetPosition(1) - line.GetPosition(0)).normalized;
		// The aim is the drag reversed: the drag of (-160, -400) normalises to about (0.37, 0.93)
		// for the aim, which is above 0.3 and 0.8.
		Assert.True(aim.x > 0.3f && aim.y > 0.8f);
		Assert.False(G.Flying());
		int most = 0;
		G.Cap(() => Host.SetPointer(new Vector2(380, 500), false));
		// Bullets must leave one at a time: before any has flown, at most one moves, and the first
		// moves within 1° of the aim line; the wait ends once all three move together.
		G.Until(() =>
		{
			var moving = G.Bullets().Select(b => b.GetComponent<Rigidbody2D>().velocity).Where(v => v != Vector2.zero).ToList();
			Assert.True(most > 0 || moving.Count <= 1);
			if (most == 0 && moving.Count == 1) Assert.True(Vector3.Angle(aim, moving[0]) < 1);
			most = Math.Max(most, moving.Count);
			return most == 3;
		}, 2);
		Assert.Equal(3, most);
		Assert.Equal(0, line.positionCount);
		// Only the last drag fires: dragging up, or sideways by 40 px over 340, is refused; 57 px
		// over 340 is accepted, so the lowest accepted angle lies between about 6.7° and 9.5°.
		foreach (string drag in new[] { "drag 540 900 540 950", "drag 540 900 200 860", "drag 540 900 880 860", "drag 540 900 200 843" })
		{
			G.Game(2, 3, "B0,0,9");
			G.Run(drag, "wait 0.5");
			Assert.Equal(drag.EndsWith("843"), G.Flying());
		}
	}

	[Fact]
	public void BulletsBounceAndBlocksLoseBlood()
	{
		G.Game(2, 1, "");
		Rigidbody2D body = G.Bullets()[0].GetComponent<Rigidbody2D>();
		bool right = false, down = false;
		// A drag to the right sends the bullet up and to the left.
		G.Run("drag 540 900 700 500");
		Assert.True(body.velocity.x < 0 && body.velocity.y > 0);
		// The `&` evaluates both sides on every frame, so each flag keeps updating; `&&` would
		// stop checking the downward flag while rightward motion had not yet been seen.
		G.Until(() => (right |= body.velocity.x > 0) & (down |= body.velocity.y < 0) || Math.Abs(body.transform.position.x) > 2.82f, 5);
		Assert.True(right && down && Math.Abs(body.transform.position.x) <= 2.82f);
		G.Game(2, 6, "B3,3,6");
		CellBlock block = (CellBlock)CellsManager.Instance.GetCells()[3][3];
		SpriteRenderer sr = block.GetComponent<SpriteRenderer>();
		string o = G.Run("drag 540 900 540 500");
		// Each hit takes one blood: at 5 the block has the square2 sprite and orange colour, and
		// at 4 the square1 sprite and yellow colour.
		foreach (var (blood, sprite, color) in new[] { (5, "square2", "#ffa019"), (4, "square1", "#f1ff19") })
		{
			o += G.Until(() => block.GetBlood() <= blood, 3);
			ColorUtility.TryParseHtmlString(color, out Color c);
			Assert.Equal(blood + " " + sprite + " " + c, block.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text + " " + sr.sprite.name + " " + sr.color);
		}
		// When its blood runs out, the block is deactivated and its grid slot becomes null.
		o += G.Until(() => !block.gameObject.activeSelf, 3);
		Assert.Null(CellsManager.Instance.GetCells()[3][3]);
		Assert.Contains("sound: collision", o);
	}

	[Fact]
	public void RoundEndMovesCannonAndBoard()
	{
		// The block at row 5 with 40 blood cannot break, so after the round ends it must appear
		// one row lower, at row 6.
		G.Game(3, 3, "B5,0,40");
		ShareUtils.setBestRound(3);
		string o = G.Shoot(false) + G.Run("show");
		Vector3 pos = Cannon.Instance.GetShootPos();
		Assert.NotEqual(0, pos.x);
		Assert.Equal(pos, Cannon.Instance.transform.position);
		// After the round, exactly one active bullet remains, and it waits at the new shoot
		// position where the cannon now sits.
		Assert.Equal(new[] { pos }, G.Bullets().Select(b => b.transform.position));
		Assert.Equal("4 4 3", G.Vals(o, "tv_round tv_best tv_bullet_count"));
		Assert.Equal(4, ShareUtils.getBestRound());
		string[][] b = G.Board(o);
		Assert.Equal("40", b[6][0]);
		Assert.All(b[0], c => Assert.Equal(".", c));
		Assert.Contains(b[1], c => c != ".");
		ProgressGame p = JsonUtility.FromJson<ProgressGame>(PlayerPrefs.GetString("Progress_Gameinfo"));
		Assert.Equal((4, 3, pos.x), (p.currentLevel, p.bulletCount, p.shootPos.x));
		Assert.Contains("{\"Row\":6,\"Col\":0,\"Blood\":40}", PlayerPrefs.GetString("progress_cells"));
	}

	[Fact]
	public void SpecialCells()
	{
		string o = "";
		// With "A", the chances listed in G.Pairs are zero during this game, so new rows add
		// nothing and the board after the round shows what remains of these cells.
		G.Chances("A", () =>
		{
			G.Game(2, 1, "C7,3 N6,3 O5,3 L3,3,h L1,3,v B0,3,55 B4,2,55 B4,4,55 B6,4,55 B5,0,77 B3,0,55 B3,6,55 B2,6,77");
			o = G.Shoot() + G.Run("show");
		});
		foreach (string s in new[] { "Coin", "bulletAdd", "boom", "laser" }) Assert.Contains("sound: " + s, o);
		Assert.Equal("3 1 2", G.Vals(o, "tv_round tv_coins") + " " + Cannon.Instance.GetBulletCount());
		// Every blood-55 block is cleared by the laser and boom cells; only the two blood-77
		// blocks are left, apart from cells shown as "3".
		Assert.Equal(new[] { "77", "77" }, G.Board(o).SelectMany(r => r).Where(c => c != "." && c != "3"));

		// A black hole with blood 3 swallows the only bullet: the game ends with round 4 unchanged
		// and no bullets.
		G.Game(4, 1, "X5,3,3");
		o = G.Shoot() + G.Run("show");
		Assert.Equal("Game Over", G.Val(o, "tv_game_over_title"));
		Assert.Equal((4, 0), (GameManager.Instance.CurrentRound, Cannon.Instance.GetBulletCount()));

		// A straight shot enters the worm hole at row 7, column 3 and comes out at row 2, column
		// 0, which is left of x = -2 and above y = 1.
		G.Game(12, 1, "W7,3 W2,0");
		Transform bullet = G.Bullets()[0].transform;
		G.Run("drag 540 900 540 500");
		G.Until(() => bullet.position.x < -2, 2);
		Assert.True(bullet.position.x < -2 && bullet.position.y > 1);
	}

	[Fact]
	public void SpeedUpShowsAfter4sAndRuns4x()
	{
		G.Game(2, 40, "B0,0,9");
		// The speed-up button must stay hidden at 3.5 s and appear by 4.1 s.
		Assert.DoesNotContain("btn_speedup", G.Buttons(G.Run("drag 540 900 540 500", "wait 3.5", "show")));
		Assert.Contains("btn_speedup", G.Buttons(G.Run("wait 0.6", "show", "tap btn_speedup")));
		Assert.Equal(4, Time.timeScale);
		G.Until(() => GameManager.Instance.CurrentRound == 3, 10);
		Assert.Equal(1, Time.timeScale);
		Assert.DoesNotContain("btn_speedup", G.Buttons(G.Run("show")));
	}

	[Fact]
	public void PauseContinueRestartHome()
	{
		G.Game(5, 40, "B0,0,9");
		// Pausing sets time scale 0, so bullet positions stay the same through the following
		// second.
		string o = G.Run("drag 540 900 540 500", "wait 4.2", "tap btn_speedup", "tap btn_pause", "show");
		Assert.Equal(0, Time.timeScale);
		Assert.Equal("Paused", G.Val(o, "tv_pause_title"));
		Assert.Contains("btn_restart", G.Buttons(o));
		Vector3[] at = G.Bullets().Select(b => b.transform.position).ToArray();
		G.Run("wait 1");
		Assert.Equal(at, G.Bullets().Select(b => b.transform.position));
		Assert.DoesNotContain("btn_restart", G.Buttons(G.Run("tap btn_continue", "show")));
		Assert.Equal(4, Time.timeScale);
		G.Until(() => GameManager.Instance.CurrentRound == 6, 10);
		Assert.Equal("Home", G.Val(G.Run("tap btn_pause", "tap btn_home", "wait 0.1", "show"), "scene"));
		Assert.Equal(1, Time.timeScale);
		// Home saved the unfinished round 6, so Play resumes it, while Restart starts again at
		// round 1.
		Assert.Equal("6", G.Val(G.Run("tap btn_play", "wait 1", "show"), "tv_round"));
		Assert.Equal("1", G.Val(G.Run("tap btn_pause", "tap btn_restart", "wait 1", "show"), "tv_round"));
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void GameOverThenContinueRestartHome()
	{
		// The shot ends round 8 in game over, so the score is 9.
		G.Game(8, 1, "B1,0,9 B2,6,9 C2,2 B5,1,9 B7,6,99");
		string o = G.Shoot() + G.Run("show");
		Assert.Contains("ad: interstitial", o);
		Assert.Equal("Game Over 9 9", G.Vals(o, "tv_game_over_title tv_score tv_best_score"));
		Assert.Equal(3, G.Buttons(o).Intersect(new[] { "btn_restart", "btn_home", "btn_continue" }).Count());
		o = G.Run("tap btn_continue", "wait 1", "show");
		Assert.Contains("ad: reward video", o);
		Assert.Null(G.Val(o, "tv_game_over_title"));
		Assert.Equal("8", G.Val(o, "tv_round"));
		// Continue returns to round 8 with rows 0 to 2 as saved before the shot, and every row
		// from 3 down is cleared, including the blocks at rows 5 and 7.
		Assert.Equal(". . . . . . .|9 . . . . . .|. . C . . . 9", string.Join("|", G.Rows(o).Split('|').Take(3)));
		Assert.Matches("^[ .|]*$", string.Join("|", G.Rows(o).Split('|').Skip(3)));
		G.Game(3, 1, "B7,6,9");
		Assert.Contains("ad: interstitial", G.Shoot());
		Assert.Equal("1", G.Val(G.Run("tap btn_restart", "wait 1", "show"), "tv_round"));
		G.Game(3, 1, "B7,6,9");
		G.Shoot();
		Assert.Equal("Home", G.Val(G.Run("tap btn_home", "show"), "scene"));
	}

	[Fact]
	public void ShareWritesImageOnceInLanguage()
	{
		// The image is deleted first, so the first share must write it and the second must leave
		// it alone.
		string jpg = Path.Combine(G.Data, "share.jpg");
		File.Delete(jpg);
		G.Game(6, 1, "B7,6,9");
		try
		{
			MutiLanguage.getInstance().setLanguage("German");
			G.Shoot();
			string o = G.Run("tap btn_share");
			Assert.Contains("share: Ich habe Runde 7 erreicht! | Bälle abprallen lassen, Blöcke zerstören: Wie weit kommst du? | ", o);
			Assert.Contains("[image: " + jpg + "]", o);
			// FF D8 is the JPEG start-of-image marker.
			Assert.Equal(new byte[] { 0xFF, 0xD8 }, File.ReadAllBytes(jpg).Take(2));
			// Overwriting the file shows whether the next share writes it again; "kept" must
			// survive.
			File.WriteAllText(jpg, "kept");
			Assert.Contains("share: Ich habe Runde 7", G.Run("tap btn_share"));
			Assert.Equal("kept", File.ReadAllText(jpg));
		}
		finally { MutiLanguage.getInstance().setLanguage("English"); }
	}

	[Fact]
	public void UnfinishedGameComesBack()
	{
		string dir = G.Dir();
		// Both processes share the directory, so the second one reads the prefs the first one
		// saved after its shot.
		var (o1, e1) = G.Proc(dir, "tap btn_play|wait 1|drag 540 900 700 500|wait 8|show");
		var (o2, e2) = G.Proc(dir, "tap btn_play|wait 1|show");
		Assert.Equal("", e1 + e2);
		Assert.Equal("2", G.Val(o1, "tv_round"));
		const string top = "tv_round tv_best tv_bullet_count";
		Assert.Equal(G.Vals(o1, top) + G.Rows(o1), G.Vals(o2, top) + G.Rows(o2));
		// The saved shoot x of -1.25 is overwritten by where the up-left shot lands; Home then
		// Play must restore that new position.
		G.Game(4, 2, "B3,3,9 C0,6 N4,1", -1.25f);
		G.Shoot(false);
		Vector3 pos = Cannon.Instance.GetShootPos();
		string board = G.Rows(G.Run("show"));
		G.Run("tap btn_pause", "tap btn_home", "wait 1", "tap btn_play", "wait 1");
		Assert.Equal(pos, Cannon.Instance.GetShootPos());
		Assert.Equal(pos, Cannon.Instance.transform.position);
		Assert.Equal((5, 2), (GameManager.Instance.CurrentRound, Cannon.Instance.GetBulletCount()));
		Assert.Equal(board, G.Rows(G.Run("show")));
	}

	[Fact]
	public async Task BackAfter60sShowsInterstitial()
	{
		// Each process gets its own directory, so the three can run in parallel; index [1] after
		// the split is the output after the background command.
		var all = new[] { "background 61", "tap btn_play|wait 1|background 61", "tap btn_play|wait 1|background 5" }
			.Select(c => Task.Run(() => G.Proc(G.Dir(), c))).ToArray();
		var r = await Task.WhenAll(all);
		Assert.Contains("ad: interstitial", r[0].Out.Split("> background")[1]);
		Assert.Contains("ad: interstitial", r[1].Out.Split("> background")[1]);
		Assert.DoesNotContain("ad:", r[2].Out);
		Assert.Equal("", string.Concat(r.Select(x => x.Err)));
	}

	[Fact]
	public async Task RemoteSettingsSetChancesWormRoundAndAdIds()
	{
		string worm = G.Dir(), ads = G.Dir();
		// Each directory is seeded with a saved round-1 game that the host resumes on Play.
		G.PrefsTo(worm, () => G.Save(1, 1, "B5,6,999"));
		G.PrefsTo(ads, () => G.Save(1, 1, "B7,6,999"));
		var r = await Task.WhenAll(
			Task.Run(() => G.Proc(worm, "tap btn_play|wait 1|" + Up + "show", G.Remote(G.FullRow.TrimEnd('}') + ",\"GenerateChanceWormHole\":1,\"GenerateStartLevelWormHole\":2}"))),
			Task.Run(() => G.Proc(ads, "tap btn_play|wait 1|" + Up + "show", G.Remote("{}", "{\"admob\":{\"interstitialIDAndroid\":\"\",\"rewardIDAndroid\":\"\"}}"))));
		Assert.Equal("", r[0].Err + r[1].Err);
		// The next row has all 7 cells as blocks, with blood 2 at round two, and two worm holes
		// appear from round 2 on.
		Assert.Equal("2 2 2 2 2 2 2", G.Rows(r[0].Out).Split('|')[1]);
		Assert.Equal(2, Count(G.Rows(r[0].Out), "W"));
		// Empty interstitial and reward ids leave the game over without a continue button and
		// without any ad line.
		Assert.Equal("Game Over", G.Val(r[1].Out, "tv_game_over_title"));
		Assert.DoesNotContain("btn_continue", G.Buttons(r[1].Out));
		Assert.DoesNotContain("ad:", r[1].Out);
	}

	public const string Texts = "tap btn_guide|show|tap btn_guide_close|tap btn_play|wait 1|tap btn_pause|show";

	/// <summary>The guide's title, the top bar's titles, the guide tip and the pause title that Texts shows.</summary>
	public static string TextsOf(string o)
	{
		// s[1] is the guide's `show` on Home, and s[2] is the pause `show` in the game.
		string[] s = o.Split("> show");
		return G.Val(s[1], "tv_title") + "|" + G.Vals(s[2], "tv_best_title tv_round_title tv_coin_title") + "|" + G.Val(s[2], "tv_guide_tip") + "|" + G.Val(s[2], "tv_pause_title");
	}

	[Fact]
	public async Task TextsInSavedElseDeviceLanguage()
	{
		string saved = G.Dir();
		G.PrefsTo(saved, () => PlayerPrefs.SetString("key_language", "German"));
		// The first process has no saved language and uses the French device locale; the second
		// has German saved, which wins over the locale.
		var r = await Task.WhenAll(Task.Run(() => G.Proc(G.Dir(), Texts, null, "fr_FR.UTF-8")), Task.Run(() => G.Proc(saved, Texts, null, "fr_FR.UTF-8")));
		Assert.Equal("Comment jouer|Record Manche Pièces|Tirez vers l'arrière pour viser, relâchez pour tirer|Pause", TextsOf(r[0].Out));
		Assert.Equal("Spielanleitung|Rekord Runde Münzen|Zum Zielen zurückziehen, zum Schießen loslassen|Pause", TextsOf(r[1].Out));
	}

	[Fact]
	public void AnalyticsInPlayerLog()
	{
		G.Start();
		G.Save(4, 1, "B6,6,99");
		// Reading from the current log length ignores lines written by earlier tests.
		long at = G.LogLength();
		G.Run("tap btn_guide", "tap btn_guide_close", "tap btn_shop", "tap btn_shop_close", "tap btn_setting", "tap btn_setting_back",
			"tap btn_range", "tap btn_play", "wait 1", "tap btn_pause", "tap btn_continue", "background 0");
		G.Shoot();
		G.Shoot();
		string log = G.Log(at);
		// Each expected line must end the line, so "\n" follows the event text.
		foreach (string e in "event 14,event 13,event 18,event 15,event 11,event 26,event 21,pause,resume,start level 4,finish level 4,start level 5,fail level 6".Split(','))
			Assert.Contains("umeng: " + e + "\n", log);
	}

	/// <summary>
	/// Reports not signed in and counts every call that reaches it; SocialPlay must make no such
	/// calls while signed out.
	/// </summary>
	class SignedOut : SocialPlayPlatform
	{
		public int calls;
		public string PlatformKey() { return "test"; }
		public void Authenticate() { }
		public void Authenticate(Action<bool> done) { done(false); }
		public bool IsAuthenticated() { return false; }
		public void ReportScoreToLeaderboard(string id, long score) { calls++; }
		public void UnlockAchievement(string id) { calls++; }
		public void IncrementAchievement(string id, int total, int achieved, int steps) { calls++; }
		public void ShowLeaderboards(string id) { calls++; }
		public void ShowAchievements() { calls++; }
	}

	[Fact]
	public void SocialPlaySignInScoresAchievements()
	{
		SocialPlay sp = SocialPlay.instance;
		G.Cap(() => sp.Authenticate());
		Assert.True(sp.IsAuthenticated());
		string o = G.Cap(() =>
		{
			// The lower score after 42 must not replace the best.
			sp.ReportScoreToLeaderboard("j24_board", 42);
			sp.ReportScoreToLeaderboard("j24_board", 17);
			sp.ShowLeaderboards("j24_board");
			sp.UnlockAchievement("j24_a");
			sp.IncrementAchievement("j24_b", 5, 3, 3);
			sp.ShowAchievements();
		});
		Assert.Contains("leaderboard j24_board: best 42", o);
		Assert.Contains("achievements: j24_a 100%", o);
		Assert.Contains("achievements: j24_b 0% (steps 3)", o);
		Assert.Contains("achievements: j24_b 100% (steps 5)", G.Cap(() => { sp.IncrementAchievement("j24_b", 5, 5, 2); sp.ShowAchievements(); }));
		// The private platform field is replaced by reflection; the finally block restores it and
		// removes the handler.
		var field = G.Field(typeof(SocialPlay), "platform");
		object real = field.GetValue(sp);
		SignedOut fake = new SignedOut();
		int events = 0;
		SocialPlay.ScoreReportedEventHandler count = (id, s) => events++;
		sp.ScoreReported += count;
		try
		{
			field.SetValue(sp, fake);
			o = G.Cap(() =>
			{
				sp.ReportScoreToLeaderboard("j24_board", 99);
				sp.UnlockAchievement("j24_c");
				sp.IncrementAchievement("j24_c", 1, 1, 1);
				sp.ShowLeaderboards("j24_board");
				sp.ShowAchievements();
			});
			// While signed out, no calls reach the platform, no ScoreReported event fires, and
			// nothing is printed.
			Assert.Equal((0, 0, ""), (fake.calls, events, o));
		}
		finally { field.SetValue(sp, real); sp.ScoreReported -= count; }
	}
}
