/*
 * Language list entry that applies the SettingsPage language at its LanguageDirId index, then
 * refreshes that page.
 */
using UnityEngine;

public class LanguageItem : MonoBehaviour
{
	public int LanguageDirId;

	public SettingsPage SettingsPage;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void OnItemSelected()
	{
		MutiLanguage.getInstance().setLanguage(this.SettingsPage.getLanguageForItem(this.LanguageDirId));
		this.SettingsPage.RefreshUI();
	}
}
