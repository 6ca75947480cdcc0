/*
 * Scene-persistent singleton that chooses CN for any Chinese system language and EN otherwise, and
 * loads the matching TextAsset JSON into a key/value dictionary. It answers text lookups from that
 * dictionary, and GetIsReady tells waiting code that a load has finished.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocalizationManager : MonoBehaviour
{
    public static LocalizationManager instance;

    private Dictionary<string, string> localizedText;
    private bool isReady = false;
    private string missingTextString = "Localized text not found";
    public string CurrentLanguage = "EN";
    public TextAsset EN;
    public TextAsset CN;

    void Awake()
    {
          // The first instance wins and any later one destroys its own GameObject.
          if (instance == null)
        {
            instance = this;
        }
          else if (instance != this)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);

        if(Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage ==  SystemLanguage.ChineseTraditional)
        {
            LoadLocalizedText("CN");
        }
        else
        {
            LoadLocalizedText("EN");
        }
    }

    public void LoadLocalizedText(string fileName)
    {
        CurrentLanguage = fileName;
        TextAsset currentLanguage;
        // Any name other than "CN" loads the EN asset, though CurrentLanguage keeps the name that
        // was passed.
        if(CurrentLanguage == "CN")
        {
            currentLanguage = CN;
        }
        else
        {
            currentLanguage = EN;
        }

        localizedText = new Dictionary<string, string>();
        LocalizationData loadedData = JsonUtility.FromJson<LocalizationData>(currentLanguage.text);

        for (int i = 0; i < loadedData.items.Length; i++)
        {
            // Dictionary.Add throws on a repeated key, which stops the load before isReady is set.
            localizedText.Add(loadedData.items[i].key, loadedData.items[i].value);
        }

        Debug.Log("Data loaded, dictionary contains: " + localizedText.Count + " entries");
        isReady = true;
    }

    public string GetLocalizedValue(string key)
    {
        // Missing keys return the fixed placeholder instead of throwing; this must run after a
        // load, since the dictionary is created there.
        string result = missingTextString;
        if (localizedText.ContainsKey(key))
        {
            result = localizedText[key];
        }

        return result;
    }

    public bool GetIsReady()
    {
        return isReady;
    }
}
