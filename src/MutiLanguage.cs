/*
 * Lazily created singleton that holds the strings for one language. The first time, the
 * constructor stores a language in PlayerPrefs: the system language if it matches one of the
 * listed names, English otherwise. init then loads the Resources XML for the stored language into
 * a dictionary, and setLanguage saves a new choice and reloads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.Text;

public class MutiLanguage
{

	private static MutiLanguage instance;
	private const string languageKey = "key_language";

	public const string Chinese = "Chinese";

	public const string English = "English";

	public const string ChineseTraditional = "ChineseTraditional";

	public const string French = "French";

	public const string German = "German";

	public const string Spanish = "Spanish";

	public const string Portuguese = "Portuguese";

	public const string Russian = "Russian";


	//词条集合
	private Dictionary<string, string> dic = new Dictionary<string, string> ();

	private List<string> supportsLanguages = new List<string> ();


	private static readonly object lockHelper = new object ();

	private MutiLanguage ()
	{ 
		supportsLanguages.Add (Chinese);
		supportsLanguages.Add (English);
		supportsLanguages.Add (ChineseTraditional);

		supportsLanguages.Add (French);
		supportsLanguages.Add (German);
		supportsLanguages.Add (Spanish);
		supportsLanguages.Add (Portuguese);
		supportsLanguages.Add (Russian);


		string language = PlayerPrefs.GetString (languageKey, string.Empty);
		if (language.Equals (string.Empty)) {
			// SystemLanguage enum names such as French or ChineseTraditional match the constants
			// directly, and any other name falls back to English.
			language = Application.systemLanguage.ToString ();

			if (!supportsLanguages.Contains (language)) {
				language = English;
			}
			PlayerPrefs.SetString (languageKey, language);
		}
	}

	/// <summary>
	/// 获取单例
	/// </summary>
	/// <returns></returns>
	public static MutiLanguage getInstance ()
	{
		// Double-checked locking: the outer test skips the lock once the instance exists, and the
		// inner test keeps two threads from both constructing it.
		if (instance == null) {	 
			lock (lockHelper) {       
				if (instance == null) {
					instance = new MutiLanguage (); 
					instance.init ();
				}
			}
		}

		return instance;
	}


	/// <summary>
	/// 初始化 加载xml词条资料
	/// </summary>
	private void init ()
	{	//干掉之前的词条
		dic.Clear ();

		String language = getLanguage ();

		dic = loadLanguage (language);
	}

	/// <summary>
	///  根据key 获取词条
	/// </summary>
	/// <param name="key"></param>
	/// <returns></returns>
	public String GetValue (String key)
	{
		// An unknown key returns null, which LocalizationText checks for.
		if (!dic.ContainsKey (key)) { 
			return null;
		}
		String text = null;
		dic.TryGetValue (key, out text);
		return text;
	}


	/// <summary>
	/// 设置语言
	/// </summary>
	/// <param name="lang"></param>
	public void setLanguage (string lang)
	{ 
		PlayerPrefs.SetString (languageKey, lang);
		init ();
	}


	/// <summary>
	/// 获取语言类型
	/// </summary>
	/// <returns></returns>
	public string getLanguage ()
	{	
		return PlayerPrefs.GetString (languageKey, English);
	}


	/// <summary>
	/// 读取xml国际化资料
	/// </summary>
	/// <param name="language"></param>
	/// <returns></returns>
	public Dictionary<string, string> loadLanguage (string language)
	{
		//读取xml

		return loadXml ("MutiLanguage/res/" + language + "/strings");

	}

	/// <summary>
	/// Expects a resources root whose children each carry a name attribute, and maps each name to
	/// the child's inner text. A duplicate name makes Dictionary.Add throw.
	/// </summary>
	private Dictionary<string, string> loadXml (string xmlPath)
	{

		//加载xml的国际化资料	

		XmlDocument _xmlDocument = new XmlDocument ();
		// With no resolver, external references in the XML are not fetched.
		_xmlDocument.XmlResolver = null;
		XmlReaderSettings settings = new XmlReaderSettings ();
		settings.IgnoreComments = true;//忽略文档里面的注释  
		// Resources.Load returns null for a missing asset, so a language with no strings file
		// fails here.
		string xmlText = Resources.Load<TextAsset> (xmlPath).text;
		_xmlDocument.Load (XmlReader.Create (new System.IO.StringReader (xmlText), settings));
		XmlNodeList xnlist = _xmlDocument.SelectSingleNode ("resources").ChildNodes;

		Dictionary<string, string> dic = new Dictionary<string, string> ();

		foreach (XmlElement xn in xnlist) {
			dic.Add (xn.GetAttribute ("name"), xn.InnerText);
		}
		return dic;
	}
}
