/*
 * Localizes UI text. A Local component takes its Text's starting content as an entry name, shows
 * the translation, and applies it again whenever the language changes. Localizer reads
 * Resources/Localization.xml on the first lookup, and each LocalText holds one entry's strings
 * keyed by language element name.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using System.Xml.Linq;
using Alchemy;

public class Local : MonoBehaviour
{
    private string textName;
    private Text txt;
    private Localizer localizer;

    void Start()
    {
        localizer = Localizer.Instance;

        Utils.SetComponent(out txt, transform);

        // The name is captured before the first replacement, so later language changes look up the
        // entry name and not already translated text.
        textName = txt.text;

        OnLanguageChange();

        // Subscribing after the first update means ChangeLanguage refreshes this text from then
        // on.
        localizer.languageChangedAction += OnLanguageChange;
    }

    public void OnLanguageChange()
    {
        txt.text = localizer.Get(textName, localizer.currentLanguage);
    }
}

/// <summary>
/// Holds the entries of Resources/Localization.xml, read on the first lookup, and the language they
/// are shown in. A name with no entry is logged and comes back as it is.
/// </summary>
public class Localizer : Singleton<Localizer>
{
    public string currentLanguage = "En";
    public UnityEngine.Events.UnityAction languageChangedAction;

    /// <summary>
    /// Keyed by each entry's name attribute; a repeated name makes Dictionary.Add throw during the
    /// first load.
    /// </summary>
    private Dictionary<string, LocalText> texts;

    /// <summary>
    /// The language "-" stands for currentLanguage.
    /// </summary>
    public string Get(string name, string language = "-")
    {
        if (texts == null)
        {
            texts = new Dictionary<string, LocalText>();
            foreach (XElement node in XDocument.Parse(Resources.Load<TextAsset>("Localization").text).Root.Elements())
            {
                LocalText entry = new LocalText(node);
                texts.Add(entry.Name, entry);
            }
        }

        LocalText text;
        if (!texts.TryGetValue(name, out text))
        {
            Debug.LogError("No localization entry named " + name);
            return name;
        }

        return text.Get(language == "-" ? currentLanguage : language);
    }

    /// <summary>
    /// Same result as Get(name), since "-" also means currentLanguage.
    /// </summary>
    public string GetCurrent(string name)
    {
        return Get(name, currentLanguage);
    }

    /// <summary>
    /// Listeners such as every Local run after the new language is set, so their lookups already
    /// use it.
    /// </summary>
    public void ChangeLanguage(string lang)
    {
        currentLanguage = lang;

        if (languageChangedAction != null)
            languageChangedAction();
    }
}

public class LocalText
{
    public string Name;
    private string originalText;

    private Dictionary<string, string> text;

    /// <summary>
    /// Each child element is one translation, keyed by its local element name, for example En.
    /// </summary>
    public LocalText(XElement node)
    {
        Name = node.Attribute("name").Value;

        text = new Dictionary<string, string>();

        foreach (XElement child in node.Elements())
        {
            text.Add(child.Name.LocalName, child.Value);

            // XName compares equal to the string "En" only when the element has no namespace.
            if(child.Name == "En")
            {
                originalText = child.Value;
            }
        }
    }

    /// <summary>
    /// Starts with the English text and uses the requested language only when it exists. A missing
    /// translation is logged and English is returned, and an entry with no En element throws
    /// KeyNotFoundException here.
    /// </summary>
    public string Get(string language = "En")
    {
        string str = text["En"];
        string translated;

        if(!text.TryGetValue(language, out translated) || translated == null)
        {
            Debug.LogError("No " + language + " translation of " + originalText);
        }
        else
        {
            str = translated;
        }

        return str;
    }
}
