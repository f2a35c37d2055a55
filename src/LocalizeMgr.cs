/*
 * Builds a table of translated strings from a spreadsheet asset and returns the word for the
 * current language. Awake first picks a language from the device, then builds the table. Start
 * then replaces that language with a saved one if the save holds any. Changing the language
 * notifies every LocalizeItem found in the scene so it can refresh its text.
 */
using UnityEngine;
using System.Collections.Generic;
using SOLLATRALocalize;


public class LocalizeMgr : ManagerBase<LocalizeMgr>
{
	[SerializeField]
	private Entity_Sheet1 languageSheet;


	public LanguageType CurrentLanguageType { get; protected set; }

	/// <summary>
	/// Each value holds four strings in the order Japanese, English, Chinese, Vietnamese; GetWord
	/// indexes it by `(int)CurrentLanguageType`.
	/// </summary>
	private Dictionary<LocalizeKey, string[]> languageDic;


	protected override void Awake()
	{
		base.Awake();
		checkDeviceLanguage();
		initDic();
	}

	protected override void Start()
	{
		base.Start();
		initDefaultLanguage();
	}

	private void initDefaultLanguage(){
		int savedType = SingletonMonoBehaviour<SaveMgr>.Instance.LoadLanguageType();
		// -1 means no saved choice, which keeps the device-based language chosen in Awake.
		if (savedType == -1) {
			return;
		} else {
			SetLanguageType((LanguageType)savedType);
		}
	}

	#region Language Setting
	private void checkDeviceLanguage()
	{
		switch (UnityEngine.Application.systemLanguage)
		{
		case SystemLanguage.Japanese:
			CurrentLanguageType = LanguageType.Japanese;
			break;
		case SystemLanguage.English:
			CurrentLanguageType = LanguageType.English;
			break;
		case SystemLanguage.Chinese:
			CurrentLanguageType = LanguageType.Chinese;
			break;
		case SystemLanguage.Vietnamese:
			CurrentLanguageType = LanguageType.Vietnamese;
			break;
		// Any device language outside the four supported ones falls back to English.
		default:
			CurrentLanguageType = LanguageType.English;
			break;
		}
	}

	private void initDic()
	{
		languageDic = new Dictionary<LocalizeKey, string[]>();
		foreach (Entity_Sheet1.Param param in languageSheet.sheets[0].list)
		{
			List<string> strArr = new List<string>();
			strArr.Add(param.Japanese);
			strArr.Add(param.English);
			strArr.Add(param.Chinese);
			strArr.Add(param.Vietnamese);
			// Enum.Parse throws if a sheet row's KEY is not a LocalizeKey name, and Dictionary.Add
			// throws if two rows share a key.
			LocalizeKey key = (LocalizeKey)System.Enum.Parse(typeof(LocalizeKey), param.KEY);
			languageDic.Add(key, strArr.ToArray());
		}

		// Once the table is built the sheet reference is dropped, so GetLanguageSheet returns null
		// after Awake.
		languageSheet = null;
	}

	public Entity_Sheet1 GetLanguageSheet()
	{
		return languageSheet;
	}

	public void SetLanguageType(LanguageType type)
	{
		CurrentLanguageType = type;
		BroadcastLanguageChange();
	}

	public void SetAndSaveLanguageType(LanguageType type){
		SetLanguageType(type);
		SingletonMonoBehaviour<SaveMgr>.Instance.SaveLanguageType((int)type);
	}

	private void BroadcastLanguageChange()
	{
		// FindObjectsOfType returns only active objects, so inactive LocalizeItems are not told of
		// the change here.
		LocalizeItem[] items = GameObject.FindObjectsOfType<LocalizeItem>();
		foreach (LocalizeItem item in items)
			item.OnChangeLanguage();
	}

	public string GetWord(LocalizeKey key)
	{
		// Before Awake has built the table, an empty string is returned.
		if (languageDic == null){
			return string.Empty;	
		}
		if (languageDic.ContainsKey(key))
			return languageDic[key][(int)CurrentLanguageType];
		Debug.LogError("cannnot find key " + key);
		return string.Empty;
	}

	public string GetWord(string keyStr)
	{
		// Enum.Parse throws on a name that is not a LocalizeKey member.
		return GetWord((LocalizeKey)System.Enum.Parse(typeof(SOLLATRALocalize.LocalizeKey), keyStr));
	}
	#endregion
}
