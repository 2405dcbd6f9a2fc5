// The rules the jobs rest on, related cases grouped.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// Each test drives the live game singletons and then checks one rule; the helpers below read
/// CellsManager.Instance, so they see whatever board the most recent setup or round left behind.
/// </summary>
public class Rules
{
	/// <summary>
	/// Rows are indexed [row][col], and the tests walk them as 9 rows by 7 columns, with null
	/// marking an empty square.
	/// </summary>
	static List<List<Cell>> Board() { return CellsManager.Instance.GetCells(); }

	/// <summary>
	/// Null squares are dropped, so All().Count() is the number of occupied squares.
	/// </summary>
	static IEnumerable<Cell> All() { return Board().SelectMany(r => r).Where(c => c != null); }

	/// <summary>
	/// OfType matches on runtime type, so subclasses of T are counted too.
	/// </summary>
	static int Count<T>() { return All().OfType<T>().Count(); }

	/// <summary>
	/// The extra second of host time after LoadNextLevel lets the round's moves and generation run
	/// before the caller asserts anything.
	/// </summary>
	static void NextRound() { G.Cap(() => { GameManager.Instance.LoadNextLevel(); Host.RunSeconds(1); }); }

	/// <summary>The saved cells in G.Cells' notation, sorted.</summary>
	static string Saved()
	{
		// Reads what SaveProgress last stored and rewrites each list in the same token form the
		// tests pass in, so saved and expected boards can be compared as plain strings.
		var p = JsonUtility.FromJson<CellsManager.ProgressCells>(PlayerPrefs.GetString("progress_cells"));
		// For example, a block at row 2, column 6 with blood 9 becomes "B2,6,9": blocks and black
		// holes append their blood, and lasers append h or v.
		string At(string k, CellInfo c) { return k + c.Row + "," + c.Col; }
		return Sorted(string.Join(" ", p.Blocks.Select(c => At("B", c) + "," + c.Blood).Concat(p.BlackHoles.Select(c => At("X", c) + "," + c.Blood))
			.Concat(p.SuperLaser.Select(c => At("L", c) + (c.IsHorizontal ? ",h" : ",v"))).Concat(p.NewBullets.Select(c => At("N", c)))
			.Concat(p.NewCoins.Select(c => At("C", c))).Concat(p.Booms.Select(c => At("O", c))).Concat(p.WormHoles.Select(c => At("W", c)))));
	}

	/// <summary>
	/// Tokens split on single spaces and sort with the default comparer, so two specs holding the
	/// same tokens in any order compare equal.
	/// </summary>
	static string Sorted(string spec) { return string.Join(" ", spec.Split(' ').OrderBy(s => s)); }

	[Fact]
	public void BoardGeometryFitsScreenAndWalls()
	{
		G.Game(2, 1, "");
		float w = CellsManager.GetBlockWidth();
		// 1080x1920, camera size 5: the screen is 5.625 x 10 world units.
		Assert.Equal((5.625f - 0.8f) / 7, w, 4);
		Assert.Equal("0.000 1.000 1.500", string.Join(" ", new[] { CellsManager.GetMarginX(), CellsManager.GetMarginTop(), CellsManager.GetMarginBottom() }.Select(f => f.ToString("F3"))));
		Vector2[] walls = ((ScreenEdge)UnityEngine.Object.FindObjectOfType(typeof(ScreenEdge))).GetComponent<EdgeCollider2D>().points;
		Vector2 ground = ((Ground)UnityEngine.Object.FindObjectOfType(typeof(Ground))).GetComponent<EdgeCollider2D>().points[0];
		// The side walls sit at ±5.625/2, the top at 5 − 1.0 margin, and the ground at −5 + 1.5
		// margin.
		Assert.Equal("-2.81 4.00 2.81 -3.50", string.Join(" ", new[] { walls[0].x, walls[1].y, walls[2].x, ground.y }.Select(f => f.ToString("F2"))));
		Vector3 first = CellsManager.Instance.GetCellPosition(0, 0);
		// The first centre lies one gap plus half a cell inside the left wall: −2.8125 + 0.1 +
		// 0.3446 ≈ −2.368.
		Assert.Equal(-2.8125f + 0.1f + w / 2, first.x, 4);
		Assert.Equal(4 - 0.1f - w / 2, first.y, 4);
		for (int r = 0; r < 9; r++)
			for (int c = 0; c < 7; c++)
			{
				Vector3 p = CellsManager.Instance.GetCellPosition(r, c);
				// The 1e-4 tolerance absorbs float rounding. Row 8's bottom edge comes out near
				// −3.10, above the −3.3 limit.
				Assert.True(Mathf.Abs(p.x) + w / 2 <= 2.8125f - 0.1f + 1e-4f && p.y + w / 2 <= 4 - 0.1f + 1e-4f && p.y - w / 2 > -3.5f + 0.2f, r + "," + c);
				// Neighbouring centres are one pitch (w + 0.1) apart across a row and down a
				// column.
				if (c < 6) Assert.Equal(w + 0.1f, CellsManager.Instance.GetCellPosition(r, c + 1).x - p.x, 4);
				if (r < 8) Assert.Equal(w + 0.1f, p.y - CellsManager.Instance.GetCellPosition(r + 1, c).y, 4);
			}
		// Move time is half the pitch, about (0.6893 + 0.1) / 2 ≈ 0.395.
		Assert.Equal((w + 0.1f) / 2, CellsManager.Instance.GetCellMoveTime(), 4);
		// The block prefab is scaled to the cell width, so a block fills its square exactly.
		Assert.Equal(w, GameManager.Instance.CellBlockPrefab.transform.localScale.x, 4);
	}

	[Fact]
	public void GameOverOnlyForBlockInRow7AtRoundEnd()
	{
		// A block already in row 7 ends the game when the round ends, is saved as
		// Progress_GameOver = 1, and stays in row 7 instead of moving on.
		G.Game(5, 1, "B7,2,9 C3,3");
		NextRound();
		Assert.True(GameManager.Instance.IsGameOver());
		Assert.Equal(1, PlayerPrefs.GetInt("Progress_GameOver"));
		Assert.IsType<CellBlock>(Board()[7][2]);
		// Row 7 full of non-block cells does not end the game. The block from row 6 only reaches
		// row 7 at round 6, so the game ends one round later.
		G.Game(5, 1, "C7,2 N7,3 X7,4,3 L7,5,h B6,0,9 W7,6 W2,6");
		NextRound();
		Assert.False(GameManager.Instance.IsGameOver());
		Assert.Equal(6, GameManager.Instance.CurrentRound);
		Assert.IsType<CellBlock>(Board()[7][0]);
		NextRound();
		Assert.True(GameManager.Instance.IsGameOver());
	}

	[Fact]
	public void MoveCellsDownShiftsEveryCellOneRow()
	{
		G.Chances("WormHole=0 NewCoin=0 Boom=0", () =>
		{
			// Cells in row 8 (coin, boom, black hole, laser, bullet) have nowhere to go and must
			// vanish. The two wormholes vanish as well, since the count is zero afterwards.
			G.Game(5, 1, "B2,3,5 N4,4 W1,0 W6,2 L3,5,h X0,6,3 B6,0,8 C8,1 O8,5 X8,3,2 L8,6,v N8,4");
			NextRound();
		});
		var b = Board();
		// Blocks keep their blood when they move: 5 and 8.
		Assert.Equal((5, 8), (((CellBlock)b[3][3]).GetBlood(), ((CellBlock)b[7][0]).GetBlood()));
		Assert.IsType<CellNewBullet>(b[5][4]);
		Assert.True(((CellSuperLaser)b[4][5]).IsHorizontal());
		Assert.Equal(3, ((CellBlackHole)b[1][6]).GetBlood());
		Assert.Equal(0, Count<CellWormHole>());
		// Row 0 ends empty and row 8 has been cleared. Row 1 holds the new generated blocks next
		// to the black hole moved down from row 0.
		Assert.All(b[0].Concat(b[8]), c => Assert.Null(c));
		Assert.Contains(b[1], c => c is CellBlock);
		for (int r = 0; r < 9; r++)
			for (int c = 0; c < 7; c++)
				if (b[r][c] != null)
					Assert.Equal((r, c, CellsManager.Instance.GetCellPosition(r, c)), (b[r][c].Row, b[r][c].Col, b[r][c].transform.position));
		// The count of active scene objects carrying a Cell equals the board count, so no removed
		// cell stays active in the scene.
		Assert.Equal(All().Count(), Host.SceneObjects().Count(g => g.activeInHierarchy && g.GetComponent<Cell>() != null));
	}

	[Fact]
	public void SaveLoadAndResetProgress()
	{
		// These are the cells in rows 0–2 that ResetProgress keeps; every extra cell in the next
		// line sits in row 3 and is dropped.
		const string kept = "B0,1,7 B2,6,9 X1,2,2 O2,3 N0,4 C2,5 L1,5,v L0,2,h W0,0 W2,2";
		G.Game(5, 1, kept + " B3,0,11 X3,2,1 O3,3 N3,4 C3,5 L3,6,h");
		var b = Board();
		// 10 kept cells plus 6 in row 3.
		Assert.Equal(16, All().Count());
		Assert.Equal((11, 2), (((CellBlock)b[3][0]).GetBlood(), ((CellBlackHole)b[1][2]).GetBlood()));
		// Wormholes are linked both ways.
		Assert.Same(b[2][2], ((CellWormHole)b[0][0]).GetAnotherWormHole());
		Assert.Same(b[0][0], ((CellWormHole)b[2][2]).GetAnotherWormHole());
		Assert.False(((CellSuperLaser)b[1][5]).IsHorizontal());
		// Clearing the key first means Saved can only see what SaveProgress writes next.
		PlayerPrefs.SetString("progress_cells", "");
		CellsManager.Instance.SaveProgress();
		// Saving round-trips every cell, including blood and laser direction.
		Assert.Equal(Sorted(kept + " B3,0,11 X3,2,1 O3,3 N3,4 C3,5 L3,6,h"), Saved());
		CellsManager.Instance.ResetProgress();
		Assert.Equal(Sorted(kept), Saved());
		// Both pairs have at least one end outside rows 0–2. The whole pair is dropped, including
		// the partner at W2,0 or W0,4.
		foreach (string pair in new[] { "W2,0 W3,4", "W6,0 W0,4" })
		{
			PlayerPrefs.SetString("progress_cells", G.Cells("B1,1,3 " + pair));
			CellsManager.Instance.ResetProgress();
			Assert.Equal("B1,1,3", Saved());
		}
	}

	[Fact]
	public void GeneratorChancesZeroNeverOneAlways()
	{
		// Each seed repeats the checks under a different random stream.
		for (int seed = 1; seed <= 5; seed++)
		{
			UnityEngine.Random.InitState(seed);
			G.Chances("Block=1 BlockCellCount=7 BlackHole=1 NewBullet=1 BlockDoubleBlood=0", () => { G.Start("scence1"); G.Run("wait 1"); });
			// A non-block in row 1 turns into null, which Concat renders as nothing, so the string
			// would come out shorter than seven digits.
			Assert.Equal("1111111", string.Concat(Board()[1].Select(c => (c as CellBlock)?.GetBlood())));
			CellBlackHole x = All().OfType<CellBlackHole>().Single();
			// The single black hole is placed outside the new row 1 and above row 8, with blood 3.
			Assert.True(x.Row < 8 && x.Row != 1 && x.GetBlood() == 3);
			G.Chances("A Block=1 BlockCellCount=3", () => G.Start("scence1"));
			// Three blocks and no other cell.
			Assert.Equal(3, Count<CellBlock>());
			Assert.Equal(3, All().Count());
			G.Chances("A NewBullet=1 SuperLaser=1 NewCoin=1 Boom=1 BlockDoubleBlood=1", () => G.Start("scence1"));
			// With BlockDoubleBlood at 1, the single block gets blood 2.
			Assert.Equal(2, All().OfType<CellBlock>().Single().GetBlood());
			Assert.Equal((1, 1, 1, 1), (Count<CellNewBullet>(), Count<CellSuperLaser>(), Count<CellNewCoin>(), Count<CellBoom>()));
			G.Chances("A BlackHole=0", () => { G.Start("scence1"); G.Run("wait 1"); });
			// Single() fails if any cell besides the block exists.
			Assert.Equal(1, All().Single().GetComponent<CellBlock>().GetBlood());
		}
	}

	[Fact]
	public void WormHolesFromStartRoundInPairsAtLeast4RowsApart()
	{
		// Three starting boards (empty, a full row 2 plus one block, and scattered blocks) rotate
		// with seed % 3.
		string[] boards = { "", "B2,0,9 B2,1,9 B2,2,9 B2,3,9 B2,4,9 B2,5,9 B2,6,9 B5,2,9", "B0,0,9 B6,3,9 B5,1,9" };
		for (int seed = 1; seed <= 30; seed++)
		{
			UnityEngine.Random.InitState(seed);
			G.Chances("WormHole=1 BlackHole=0", () => { G.Game(10, 1, boards[seed % 3]); NextRound(); });
			CellWormHole[] w = All().OfType<CellWormHole>().ToArray();
			Assert.Equal(2, w.Length);
			Assert.Same(w[1], w[0].GetAnotherWormHole());
			Assert.Same(w[0], w[1].GetAnotherWormHole());
			// Both ends are at least 4 rows apart and above row 8.
			Assert.True(Math.Abs(w[0].Row - w[1].Row) >= 4 && w.All(h => h.Row < 8), w[0].Row + " " + w[1].Row);
		}
		// Chance 1 still yields no wormhole in this round-9 setup, while the round-10 setup above
		// always yields a pair.
		G.Chances("WormHole=1", () => { G.Game(9, 1, ""); NextRound(); });
		Assert.Equal(0, Count<CellWormHole>());
		G.Chances("WormHole=0", () => { G.Game(20, 1, ""); NextRound(); });
		Assert.Equal(0, Count<CellWormHole>());
	}

	[Fact]
	public void BlockTiersSpriteAndColour()
	{
		// top[t] is the highest blood in tier t. Both ends of each tier are checked: tier 0 covers
		// 0–4, tier 1 covers 5–12, and so on.
		int[] top = { 4, 12, 28, 44, 76, 140, 268, 100000 };
		string[] colors = { "#f1ff19", "#ffa019", "#34fe5d", "#2ff6fd", "#99abff", "#c87aff", "#ff3dcb", "#ff3d3d" };
		CellResourceManager m = CellResourceManager.Instance;
		for (int t = 0; t < 8; t++)
		{
			// The parsed colour is compared through its string form next to the sprite name.
			ColorUtility.TryParseHtmlString(colors[t], out Color c);
			foreach (int blood in new[] { t == 0 ? 0 : top[t - 1] + 1, top[t] })
				Assert.Equal("square" + (t + 1) + " " + c, m.GetSprite(blood).name + " " + m.GetColor(blood));
		}
		Assert.Equal(8, m.GetColorCount());
	}

	[Fact]
	public async Task RemoteGameConfigGoodAndBadJson()
	{
		// Two well-formed configs and three malformed ones: truncated JSON, plain text, and a JSON
		// array.
		string[] configs = { G.Config("A NewBullet=0 SuperLaser=1 NewCoin=1 Boom=1 BlockDoubleBlood=1 BlackHole=1"),
			G.Config("A Block=1"), "{\"GenerateChanceBlock\":1,", "not json", "[1]" };
		// The five processes run in parallel, each in its own directory.
		var r = await Task.WhenAll(configs.Select(c => Task.Run(() => G.Proc(G.Dir(), "tap btn_play|wait 1|show", G.Remote(c)))));
		Assert.Equal("", string.Concat(r.Select(x => x.Err)));
		// X becomes "." and tokens sort ordinally, so "." comes before digits and digits before
		// letters.
		string Row(int i) { return string.Join(" ", G.Board(r[i].Out)[1].Select(c => c == "X" ? "." : c).OrderBy(c => c, StringComparer.Ordinal)); }
		Assert.Equal(". . . 2 B C L", Row(0));
		// Exactly one X on the whole board.
		Assert.Equal(1, G.Rows(r[0].Out).Count(c => c == 'X'));
		// Six blocks of blood 1 and one empty square.
		Assert.Equal(". 1 1 1 1 1 1", Row(1));
		for (int i = 2; i < 5; i++)
		{
			Assert.Contains("N", Row(i));
			// Each malformed config still gives a row with an N, between one and six blocks of
			// blood 1 or 2, and no X on any row.
			Assert.InRange(Row(i).Split(' ').Count(c => c == "1" || c == "2"), 1, 6);
			Assert.DoesNotContain("X", G.Rows(r[i].Out));
		}
	}

	[Fact]
	public async Task LanguageFallsBackToEnglish()
	{
		// Separate directories keep each process's PlayerPrefs.json apart.
		string[] dirs = { G.Dir(), G.Dir(), G.Dir() };
		string[] langs = { "ja_JP.UTF-8", "it_IT.UTF-8", "C.UTF-8" };
		var r = await Task.WhenAll(Enumerable.Range(0, 3).Select(i => Task.Run(() => G.Proc(dirs[i], Jobs.Texts, null, langs[i]))));
		foreach (int i in Enumerable.Range(0, 3))
		{
			// Japanese, Italian and C locales all yield the English texts and store "English" as
			// key_language.
			Assert.Equal("How to play|Best Round Coins|Drag back to aim, release to shoot|Paused", Jobs.TextsOf(r[i].Out));
			Assert.Contains("\"key_language\":\"English\"", File.ReadAllText(Path.Combine(dirs[i], "PlayerPrefs.json")));
		}
	}

	[Fact]
	public void OwnedProductsAndCoins()
	{
		G.Start();
		Assert.Equal(new[] { 0, 8 }, ShareUtils.getOwnedProduct());
		// 3 is added once and 8 is already owned, so insertion order holds with no duplicates.
		foreach (int i in new[] { 3, 3, 8, 12, 1 }) ShareUtils.setOwnedProduct(i);
		Assert.Equal(new[] { 0, 8, 3, 12, 1 }, ShareUtils.getOwnedProduct());
		List<int> seen = new List<int>();
		// The same delegate instance must be passed to removeListener.
		ShareUtils.OnCoinsChanged l = seen.Add;
		ShareUtils.addListener(l);
		try
		{
			ShareUtils.increaseCoin();
			ShareUtils.updateCoins(10);
			ShareUtils.updateCoins(-4);
			ShareUtils.setCoins(50);
		}
		finally { ShareUtils.removeListener(l); }
		ShareUtils.increaseCoin();
		// The listener sees each new total: 1, 1+10=11, 11−4=7, then 50. The final increase after
		// removal goes unseen but still makes the stored total 51.
		Assert.Equal(new[] { 1, 11, 7, 50 }, seen);
		Assert.Equal((51, 51), (ShareUtils.getCoins(), PlayerPrefs.GetInt("Progress_Coins")));
	}

	[Fact]
	public void ObjectPoolReusesRecycledObjects()
	{
		G.Game(2, 1, "");
		GameObject prefab = GameManager.Instance.CellNewCoinPrefab;
		ObjectPool pool = ObjectPool.Instance;
		GameObject Spawn(float x) { return pool.Spawn(prefab, new Vector3(x, 1, 0), Quaternion.identity); }
		GameObject a = Spawn(1), b = Spawn(2);
		Assert.NotSame(a, b);
		Assert.True(a.activeSelf && a.transform.position == new Vector3(1, 1, 0));
		pool.Recycle(a);
		// Recycling twice is harmless: a comes back only once and is hidden.
		pool.Recycle(a);
		Assert.False(a.activeSelf);
		GameObject c = Spawn(-1);
		// The recycled object is reused and moved to the new position.
		Assert.Same(a, c);
		Assert.True(c.activeSelf && c.transform.position == new Vector3(-1, 1, 0));
		// a and b are in use, so d must be new.
		GameObject d = Spawn(0);
		Assert.True(d != a && d != b && d.activeSelf);
		pool.Recycle(d);
		// Reactivated by hand after recycling, d is not handed out again.
		d.SetActive(true);
		GameObject e = Spawn(0);
		Assert.True(e != d && e != a && e != b && e.activeSelf);
	}

	[Fact]
	public void InterstitialOnlyAfter60sInBackground()
	{
		G.Start();
		// pauseTime is set by reflection so the test can fake the time spent away.
		var f = G.Field(typeof(BaseBehaviour), "pauseTime");
		Home home = (Home)UnityEngine.Object.FindObjectOfType(typeof(Home));
		string Resume(double away)
		{
			return G.Cap(() =>
			{
				Host.ApplicationPause(true);
				// Overwrites the pause time with "now minus away", in seconds since the Unix
				// epoch, taken from local time.
				f.SetValue(home, (DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds - away);
				Host.ApplicationPause(false);
				Host.RunSeconds(0.45f);
				// The marker shows the ad comes after the first 0.45 s and within the next 0.2 s.
				Console.WriteLine("|");
				Host.RunSeconds(0.2f);
			});
		}
		Assert.DoesNotContain("ad:", G.Cap(() => { Host.ApplicationPause(false); Host.RunSeconds(1); }));
		Assert.DoesNotContain("ad:", Resume(0));
		Assert.DoesNotContain("ad:", Resume(59.5));
		// 59.5 s gives no ad and 60 s does, so the limit is 60 inclusive.
		Assert.Contains("|\nad: interstitial", Resume(60));
		Assert.Contains("|\nad: interstitial", Resume(3600));
	}

	[Fact]
	public void ProcessPurchaseByProductType() => G.WithAds(() =>
	{
		G.Start();
		List<string> done = new List<string>();
		Action<IAPItem> l = i => done.Add(i.productID);
		EventService.Instance.GetEvent<Messages.PURCHASE_SUCCESS>().Subscribe(l);
		// The test subscription is removed in finally so later tests never see it.
		IAPItem sub = new IAPItem { productID = "sub_test", productType = ProductType.Subscription, value = 7 };
		IAPManager.instance.iapItems.Add(sub);
		try
		{
			foreach (string id in new[] { "coins_100", "coins_500", "coins_1200" })
				Assert.Equal(PurchaseProcessingResult.Complete, G.Deliver(id, ProductType.Consumable));
			// 100 + 500 + 1200 = 1800.
			Assert.Equal(1800, ShareUtils.getCoins());
			Assert.Equal(PurchaseProcessingResult.Complete, G.Deliver("sub_test", ProductType.Subscription));
			// The subscription leaves coins at 1800, keeps HAS_ADS at 1, and raises no success
			// event.
			Assert.Equal((1800, 1), (ShareUtils.getCoins(), ShareUtils.HAS_ADS));
			G.Deliver("201707060303sku04", ProductType.NonConsumable);
			// The non-consumable sets HAS_ADS to 0, after which showInterstitial prints no ad.
			Assert.Equal((1800, 0), (ShareUtils.getCoins(), ShareUtils.HAS_ADS));
			Assert.DoesNotContain("ad:", G.Cap(() => Ads.instance.showInterstitial()));
			Assert.Equal(new[] { "coins_100", "coins_500", "coins_1200", "201707060303sku04" }, done);
		}
		finally
		{
			IAPManager.instance.iapItems.Remove(sub);
			EventService.Instance.GetEvent<Messages.PURCHASE_SUCCESS>().Unsubscribe(l);
		}
	});
}
