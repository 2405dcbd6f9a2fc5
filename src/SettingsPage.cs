/*
 * Settings page that shows the current language with its flag and localized labels, and lets the
 * player pick a language from a list. languages is ordered so that a LanguageItem's LanguageDirId
 * indexes it, while dicSprites maps the same names to flags. Opening the page shows the main panel
 * with the list hidden, and the language field toggles between the two.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SettingsPage : MonoBehaviour
{
	public Image CountryImage;

	public Text LanguageText;

	public Text SettingTitle;

	public Text Producer;

	public Text DevTeam;

	public Text Media;

	public GameObject Panel;

	public GameObject ScrollView;

	private Dictionary<string, Sprite> dicSprites = new Dictionary<string, Sprite>();

	private List<string> languages = new List<string>();

	/// <summary>
	/// The index order here, English 0 through ChineseTraditional 7, is what LanguageItem ids refer
	/// to.
	/// </summary>
	private void Awake()
	{
		this.dicSprites.Add("English", Resources.Load<Sprite>("Image/setting_USA"));
		this.dicSprites.Add("French", Resources.Load<Sprite>("Image/setting_France"));
		this.dicSprites.Add("German", Resources.Load<Sprite>("Image/setting_Germany"));
		this.dicSprites.Add("Spanish", Resources.Load<Sprite>("Image/setting_Spain"));
		this.dicSprites.Add("Portuguese", Resources.Load<Sprite>("Image/setting_Portugal"));
		this.dicSprites.Add("Russian", Resources.Load<Sprite>("Image/setting_Russia"));
		this.dicSprites.Add("Chinese", Resources.Load<Sprite>("Image/setting_china"));
		this.dicSprites.Add("ChineseTraditional", Resources.Load<Sprite>("Image/setting_HongKong"));
		this.languages.Add("English");
		this.languages.Add("French");
		this.languages.Add("German");
		this.languages.Add("Spanish");
		this.languages.Add("Portuguese");
		this.languages.Add("Russian");
		this.languages.Add("Chinese");
		this.languages.Add("ChineseTraditional");
	}

	private void OnEnable()
	{
		this.Panel.SetActive(true);
		this.ScrollView.SetActive(false);
	}

	private void Start()
	{
		this.RefreshUI();
	}

	private void Update()
	{
		// On Android the Escape key is the back button, which closes the page.
		if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
		{
			this.dismiss();
		}
	}

	public void dismiss()
	{
		base.gameObject.SetActive(false);
		AudioManager.Instance.PlayClick();
	}

	public void RefreshUI()
	{
		string language = MutiLanguage.getInstance().getLanguage();
		this.LanguageText.text = language;
		Sprite countrySprite;
		// A language without a flag leaves the image sprite null.
		this.dicSprites.TryGetValue(language, out countrySprite);
		this.CountryImage.sprite = countrySprite;
		this.SettingTitle.text = MutiLanguage.getInstance().GetValue("setting");
		this.Producer.text = MutiLanguage.getInstance().GetValue("producer");
		this.DevTeam.text = MutiLanguage.getInstance().GetValue("devtem");
		this.Media.text = MutiLanguage.getInstance().GetValue("media");
	}

	public string getLanguageForItem(int itemSequenceId)
	{
		// Ids outside 0 to 7 throw ArgumentOutOfRangeException.
		return this.languages[itemSequenceId];
	}

	public void OnLanguageFieldClicked()
	{
		// OnEnable starts the two in opposite states, so each click swaps which one is visible.
		this.Panel.SetActive(!this.Panel.active);
		this.ScrollView.SetActive(!this.ScrollView.active);
	}
}
