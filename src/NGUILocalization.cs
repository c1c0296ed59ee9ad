using System.Collections.Generic;
using UnityEngine;
using Script.Data.Enum;

/// <summary>
/// This script is the foundation behind the entire localization process. Activating a language or loading a file will trigger the
/// OnLocalize notification, which in turn is sent with this class's Localize() function. Every UI component that displays text
/// must implement the OnLocalize() function. That function then triggers the lookup of the value. NGUI uses this approach in order
/// to allow text to be localized without requiring NGUILocalization to stay within the project at all times.
/// </summary>
[AddComponentMenu("NGUI/Internal/NGUILocalization")]
public class NGUILocalization : MonoBehaviour
{
    /// <summary>
    /// Only one instance lives; extra copies destroy themselves in Awake.
    /// </summary>
    static NGUILocalization mInstance;

    public bool TestMode = false;
    public string TestTxt = "T:";
    string mLanguage;

    Dictionary<E_LocalizeKey, string> mDictionary = new Dictionary<E_LocalizeKey, string>();

    /// <summary>
    /// Returns whether there is an active localization object.
    /// </summary>

    static public bool isActive { get { return instance != null; } }

    /// <summary>
    /// Access to the NGUI localization class.
    /// </summary>

    static public NGUILocalization instance
    {
        get
        {
            return mInstance;
        }
    }

    /// <summary>
    /// Language we will be using when looking up values from the localization dictionary.
    /// 언어 종류에 상관없이 텍스트가 로드되지 않는 경우에 로딩할 디폴트 폰트
    /// </summary>

    UIFont defaultFont;
    public string currentLanguage
    {
        get
        {
            return mLanguage;
        }
        set
        {
            // Setting an empty value, or a name with no matching file, keeps the old language and
            // texts.
            if (!string.IsNullOrEmpty(value))
            {
                TextAsset asset = Singleton<BundlePatchManager>.Instance.ResourcesLoad<TextAsset>("Data/Localize/" + value);
                if (asset != null)
                {
                    Load(asset);
                }
            }
        }
    }

    void Awake()
    {
        if (mInstance == null)
        {
            // The default font is loaded only by the first instance.
            defaultFont = Singleton<BundlePatchManager>.Instance.ResourcesLoad<GameObject>("Inside/Font/Font Default").GetComponent<UIFont>();
            mInstance = this;
            DontDestroyOnLoad(gameObject);
            if (string.IsNullOrEmpty(NonCreateSingleton<OptionManager>.Instance.Language))
            {
                // A language is chosen only on first run; later runs reuse the saved option.
                currentLanguage = Application.systemLanguage.ToString();
                if (string.IsNullOrEmpty(currentLanguage))
                {
                    currentLanguage = "English";
                }
                NonCreateSingleton<OptionManager>.Instance.Language = currentLanguage;
            }
            else
            {
                currentLanguage = NonCreateSingleton<OptionManager>.Instance.Language;
            }
            // Texts are reloaded after downloads finish so patched files are used.
            NetworkManager.Instance.onFinishedDownload += onReadAble;
        }
        else
        {
            Destroy(gameObject);
        }
    }


    void OnEnable()
    {
        // Takes over the static slot if the first instance was destroyed.
        if (mInstance == null)
            mInstance = this;
    }

    void onReadAble()
    {
        currentLanguage = NonCreateSingleton<OptionManager>.Instance.Language;
    }
    void OnDestroy()
    {
        if (mInstance == this)
        {
            mInstance = null;
        }
        if (NonCreateSingleton<NetworkManager>.Instance != null)
        {
            NetworkManager.Instance.onFinishedDownload -= onReadAble;
        }
    }

    /// <summary>
    /// Load the specified asset.
    /// </summary>

    void Load(TextAsset asset)
    {
        // The language name is taken from the asset name, so file names must be language names.
        mLanguage = asset.name;
        InitDictionary(mDictionary, asset);
        // Every UI label is told to refresh only after the dictionary is filled.
        UIRoot.Broadcast("OnLocalize");
        BaseLocalizeLabel.OnLocalize();
    }

    void InitDictionary(Dictionary<E_LocalizeKey, string> dic, TextAsset txt)
    {
        dic.Clear();

        ByteReader reader = new ByteReader(txt);

        while (reader.canRead)
        {
            string str = reader.ReadLine();
            if (str == null) continue;

            // Each line is "key<TAB>text"; splitting at most once keeps tabs inside the text.
            string[] strs = str.Split(new char[] { '\t' }, 2);

            // The key must be an integer; a line with no tab or a bad number throws and stops
            // loading.
            E_LocalizeKey key = (E_LocalizeKey)int.Parse(strs[0]);

            // For a duplicate key the last line wins after an error is logged.
            if (dic.ContainsKey(key))
            {
                Constants.LogError("중복된 키값: ", key, "\n", dic[key]);
                dic.Remove(key);
            }

            // A literal "\n" in the file becomes a real line break.
            dic.Add(key, strs[1].Replace("\\n", "\n"));
        }
    }

    /// <summary>
    /// 로드된 언어에서 키값에 해당되는 텍스트를 읽어온다
    /// </summary>
    /// <param name="key">검색할 키값</param>
    /// <returns></returns>
    public string Get(E_LocalizeKey key)
    {
        if (mDictionary.ContainsKey((E_LocalizeKey)key))
        {
            if (TestMode)
            {
                return TestTxt + mDictionary[key];
            }
            return mDictionary[key];
        }

        Constants.LogError("Find Not Key [Key : {0}]", key);

        // A missing key returns the key name so the UI still shows something.
        return key.ToString();
    }
}
