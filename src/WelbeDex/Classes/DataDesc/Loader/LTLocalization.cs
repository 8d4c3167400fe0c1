using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using ElvaZoEngine.Base;

/// <summary>
/// The localization table: text ids to texts of one language, read from
/// Data/Localization/Localization.json ({"Language": "EN", "Texts": {"id": "text", ...}}).
/// Texts carry string.Format places ({0}, {1}, ...) that Get fills from its arguments.
/// </summary>
public class LTLocalization : ILoader
{
    private static LTLocalization mInstance;

    public static LTLocalization Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new LTLocalization();
            }
            return mInstance;
        }
    }

    private readonly Dictionary<int, string> mTexts = new Dictionary<int, string>();

    /// <summary>True once the table has been read.</summary>
    public bool InitLocal { get; private set; }

    /// <summary>Code of the loaded language ("EN", "JP", "CN", "KR", ...).</summary>
    public string Language { get; private set; }

    public static string FilePath
    {
        get { return Path.Combine(AppContext.BaseDirectory, "Data", "Localization", "Localization.json"); }
    }

    public bool Init()
    {
        mTexts.Clear();
        Language = "EN";
        if (!File.Exists(FilePath))
        {
            LogListener.LogError("LTLocalization: no table at " + FilePath);
            InitLocal = false;
            return false;
        }
        JsonData root = JsonMapper.ToObject(File.ReadAllText(FilePath));
        if (root.ContainsKey("Language"))
        {
            Language = (string)root["Language"];
        }
        JsonData texts = root["Texts"];
        foreach (string key in texts.Keys)
        {
            int id;
            if (int.TryParse(key, out id))
            {
                mTexts[id] = (string)texts[key];
            }
        }
        InitLocal = true;
        return true;
    }

    /// <summary>
    /// The text of id with args formatted into it. An id the table lacks gives the id itself, so
    /// the screen shows which text is missing.
    /// </summary>
    public static string Get(int id, params object[] args)
    {
        string text;
        if (!Instance.mTexts.TryGetValue(id, out text))
        {
            return id.ToString();
        }
        if (args == null || args.Length == 0)
        {
            return text;
        }
        try
        {
            return string.Format(text, args);
        }
        catch (FormatException)
        {
            return text;
        }
    }
}
