/*
 * Fills the attached Text with the localized word for Key whenever the object is enabled or
 * OnChangeLanguage is called.
 */
using UnityEngine;
using SOLLATRALocalize;
using UnityEngine.UI;

public class LocalizeItem : MonoBehaviour
{
    [SerializeField] LocalizeKey Key;

    void OnEnable()
    {
        updateText();
    }

    public void OnChangeLanguage()
    {
        updateText();
    }

    void updateText()
    {
        var text = GetComponent<Text>();
        text.text = SingletonMonoBehaviour<LocalizeMgr>.Instance.GetWord(Key);
    }
}
