// Shared helpers: the host's scenes and commands in this process, or the host program in another.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class G
{
	static readonly List<string> dirs = new List<string>();
	public static readonly string Data = Dir();
	static bool booted;

	[ModuleInitializer]
	internal static void Init()
	{
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Data);
		Environment.SetEnvironmentVariable("REMOTE_SETTINGS", null);
		AppDomain.CurrentDomain.ProcessExit += (s, e) => dirs.ForEach(d => { try { Directory.Delete(d, true); } catch (IOException) { } });
	}

	public static string Dir()
	{
		string d = Directory.CreateTempSubdirectory("blocktests").FullName;
		lock (dirs) dirs.Add(d);
		return d;
	}

	/// <summary>Runs the action with Console.Out and Console.Error captured; returns both.</summary>
	public static string Cap(Action a)
	{
		TextWriter o = Console.Out, e = Console.Error;
		StringWriter w = new StringWriter();
		Console.SetOut(w);
		Console.SetError(w);
		try { a(); }
		finally { Console.SetOut(o); Console.SetError(e); }
		return w.ToString();
	}

	public static string Run(params string[] lines) { return Cap(() => { foreach (string l in lines) Commands.Run(l); }); }

	/// <summary>Frames until the condition holds (at most max seconds).</summary>
	public static string Until(Func<bool> done, float max = 30) { return Cap(() => { for (int i = 0; i < max * 60 && !done(); i++) Host.Frame(); }); }

	/// <summary>The host's start, once, and the frames in which the remote settings (none) arrive.</summary>
	static void Boot()
	{
		if (!booted) Cap(() => { Scenes.Boot(); Host.RunFrames(3); });
		booted = true;
	}

	/// <summary>A clean start: no PlayerPrefs, English, normal time, the scene and two frames.</summary>
	public static void Start(string scene = "Home")
	{
		Boot();
		Time.timeScale = 1;
		Host.SetPointer(Vector2.zero, false);
		PlayerPrefs.DeleteAll();
		MutiLanguage.getInstance().setLanguage("English");
		Cap(() => { Host.LoadScene(scene); Host.RunFrames(2); });
	}

	/// <summary>A saved unfinished game opened in the game scene.</summary>
	public static void Game(int round, int bullets, string cells, float x = 0)
	{
		Start();
		Save(round, bullets, cells, x);
		Cap(() => { Host.LoadScene("scence1"); Host.RunFrames(2); });
	}

	public static void Save(int round, int bullets, string cells, float x = 0)
	{
		PlayerPrefs.SetInt("Progress_GameOver", 0);
		PlayerPrefs.SetString("Progress_Gameinfo", JsonUtility.ToJson(new ProgressGame { currentLevel = round, bulletCount = bullets, shootPos = new Vector2(x, -3.35f) }));
		PlayerPrefs.SetString("progress_cells", Cells(cells));
	}

	/// <summary>Saved cells from e.g. "B7,6,99 X5,3,3 L3,3,h C2,2 N6,3 O5,3 W7,3": block (blood),
	/// black hole (blood), super laser (h or v), coin, new bullet, boom, worm hole.</summary>
	public static string Cells(string spec)
	{
		CellsManager.ProgressCells p = new CellsManager.ProgressCells();
		foreach (string s in spec.Split(' ', StringSplitOptions.RemoveEmptyEntries))
		{
			string[] a = s.Substring(1).Split(',');
			int r = int.Parse(a[0]), c = int.Parse(a[1]), n = a.Length > 2 && int.TryParse(a[2], out int v) ? v : 0;
			if (s[0] == 'B') p.Blocks.Add(new CellInfoBlock { Row = r, Col = c, Blood = n });
			else if (s[0] == 'X') p.BlackHoles.Add(new CellInfoBlackHole { Row = r, Col = c, Blood = n });
			else if (s[0] == 'L') p.SuperLaser.Add(new CellInfoSuperLaser { Row = r, Col = c, IsHorizontal = a[2] == "h" });
			else new[] { p.NewBullets, p.NewCoins, p.Booms, p.WormHoles }["NCOW".IndexOf(s[0])].Add(new CellInfo { Row = r, Col = c });
		}
		return JsonUtility.ToJson(p);
	}

	/// <summary>The board as the last `show` in the text prints it: 9 rows of 7 codes.</summary>
	public static string[][] Board(string shown)
	{
		return shown.Split('\n').Where(l => Regex.IsMatch(l, @"^\s+\S+(\s+\S+){6}\s*$"))
			.Select(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries)).TakeLast(9).ToArray();
	}

	public static string Rows(string shown) { return string.Join("|", Board(shown).Select(r => string.Join(" ", r))); }

	/// <summary>What `show` printed for a name, else null.</summary>
	public static string Val(string shown, string name)
	{
		Match m = Regex.Match(shown, "^" + Regex.Escape(name) + ": (.*)$", RegexOptions.Multiline);
		return m.Success ? m.Groups[1].Value.TrimEnd('\r') : null;
	}

	public static string Vals(string shown, string names) { return string.Join(" ", names.Split(' ').Select(n => Val(shown, n))); }

	public static string[] Buttons(string shown) { return (Val(shown, "buttons") ?? "").Split(' '); }

	public static List<GameObject> Bullets() { return Host.SceneObjects().Where(g => g.activeInHierarchy && g.GetComponent<Bullet>() != null).ToList(); }

	public static bool Flying() { return Bullets().Any(b => b.GetComponent<Rigidbody2D>().velocity != Vector2.zero); }

	/// <summary>Shoots straight up (or up-left) and waits for the round's end or the game over.</summary>
	public static string Shoot(bool up = true)
	{
		int round = GameManager.Instance.CurrentRound;
		return Run(up ? "drag 540 900 540 500" : "drag 540 900 700 500")
			+ Until(() => GameManager.Instance.CurrentRound != round || GameManager.Instance.IsGameOver()) + Run("wait 1");
	}

	public static long LogLength() { return new FileInfo(Path.Combine(Data, "Player.log")).Length; }

	/// <summary>The player log from the given length on.</summary>
	public static string Log(long from)
	{
		using FileStream f = new FileStream(Path.Combine(Data, "Player.log"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
		f.Position = from;
		return new StreamReader(f).ReadToEnd();
	}

	/// <summary>The host program in a new process: commands on stdin ('|' between lines), then quit.</summary>
	public static (string Out, string Err) Proc(string dir, string commands, string remote = null, string lang = "en_US.UTF-8")
	{
		ProcessStartInfo psi = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Example.dll") + "\"")
		{ RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
		psi.Environment["PERSISTENT_DATA_PATH"] = dir;
		psi.Environment.Remove("REMOTE_SETTINGS");
		if (remote != null) File.WriteAllText(psi.Environment["REMOTE_SETTINGS"] = Path.Combine(dir, "remote.json"), remote);
		psi.Environment["LANG"] = psi.Environment["LC_ALL"] = lang;
		using Process p = Process.Start(psi);
		var o = p.StandardOutput.ReadToEndAsync();
		var e = p.StandardError.ReadToEndAsync();
		p.StandardInput.Write(commands.Replace("|", "\n") + "\nquit\n");
		p.StandardInput.Close();
		p.WaitForExit();
		return (o.Result, e.Result);
	}

	/// <summary>PlayerPrefs for a process: those the action sets here, merged into dir's.</summary>
	public static void PrefsTo(string dir, Action set)
	{
		PlayerPrefs.DeleteAll();
		set();
		string to = Path.Combine(dir, "PlayerPrefs.json");
		JsonNode src = JsonNode.Parse(File.ReadAllText(Path.Combine(Data, "PlayerPrefs.json")));
		JsonNode dst = File.Exists(to) ? JsonNode.Parse(File.ReadAllText(to)) : src;
		foreach (string k in new[] { "ints", "strings" })
			foreach (var kv in src[k].AsObject().ToList()) dst[k][kv.Key] = kv.Value.DeepClone();
		File.WriteAllText(to, dst.ToJsonString());
		PlayerPrefs.DeleteAll();
	}

	/// <summary>A remote settings file: game_config (and ads_config) as strings.</summary>
	public static string Remote(string game, string ads = null)
	{
		Dictionary<string, string> d = new Dictionary<string, string> { ["game_config"] = game };
		if (ads != null) d["ads_config"] = ads;
		return System.Text.Json.JsonSerializer.Serialize(d);
	}

	/// <summary>{"GenerateChance…": …} from "Block=1 NewBullet=0"; "A" sets every chance but the black hole's to 0.</summary>
	public static string Config(string set)
	{
		return "{" + string.Join(",", Pairs(set).GroupBy(kv => kv[0]).Select(g => "\"GenerateChance" + g.Key + "\":" + g.Last()[1])) + "}";
	}

	static IEnumerable<string[]> Pairs(string set)
	{
		return set.Split(' ').SelectMany(t => t == "A" ? "Block=0 NewBullet=0 SuperLaser=0 NewCoin=0 Boom=0 BlockDoubleBlood=0".Split(' ') : new[] { t })
			.Select(t => t.Split('='));
	}

	public static readonly string FullRow = Config("A Block=1 BlockCellCount=7");

	/// <summary>Sets Configration's chances as Config does ("WormStart=2" the first round of worm holes) for the action.</summary>
	public static void Chances(string set, Action a)
	{
		Boot();
		var fs = typeof(Configration).GetFields().Where(f => f.Name.StartsWith("Generate") && !f.IsLiteral).ToList();
		var old = fs.Select(f => f.GetValue(null)).ToList();
		foreach (string[] kv in Pairs(set))
		{
			var f = typeof(Configration).GetField(kv[0] == "WormStart" ? "GenerateStartLevelWormHole" : "GenerateChance" + kv[0]);
			f.SetValue(null, Convert.ChangeType(float.Parse(kv[1], CultureInfo.InvariantCulture), f.FieldType));
		}
		try { a(); }
		finally { for (int i = 0; i < fs.Count; i++) fs[i].SetValue(null, old[i]); }
	}

	/// <summary>A private field, where there is no other way.</summary>
	public static System.Reflection.FieldInfo Field(Type t, string name) { return t.GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance); }

	/// <summary>Delivers a purchase as the store would.</summary>
	public static PurchaseProcessingResult Deliver(string id, ProductType type)
	{
		PurchaseProcessingResult r = default;
		Cap(() => r = IAPManager.instance.ProcessPurchase(new PurchaseEventArgs(new Product(id, type))));
		return r;
	}

	/// <summary>Runs the action, then takes back a delivered no-ads purchase (it lasts the process).</summary>
	public static void WithAds(Action a)
	{
		try { a(); }
		finally { Field(typeof(Ads), "noAds").SetValue(Ads.instance, false); ShareUtils.HAS_ADS = 1; }
	}
}
