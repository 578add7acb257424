using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using System.Xml.Linq;
using Alchemy;

/// <summary>
/// The Text component's starting content is the lookup name; it is replaced with the translation
/// and updated again on every language change.
/// </summary>
public class Local : MonoBehaviour
{
    private string textName;
    private Text txt;
    private Localizer localizer;

    void Start()
    {
        localizer = Localizer.Instance;

        Utils.SetComponent(out txt, transform);

        // Read once, so later language switches still look up by the original name and not by the
        // translated text.
        textName = txt.text;

        OnLaguageChange();

        localizer.langaugeChangedAction += OnLaguageChange;
    }

    public void OnLaguageChange()
    {
        txt.text = localizer.Get(textName, localizer.currentLanguage);
    }
}

public class LocalText
{
    public string Name;
    private string originalText;

    private Dictionary<string, string> text;

    public LocalText(XElement node)
    {
        Name = node.Attribute("name").Value;

        text = new Dictionary<string, string>();

        foreach (XElement child in node.Elements())
        {
            // Dictionary.Add throws if the node has two children with the same element name.
            text.Add(child.Name.LocalName, child.Value);

            if(child.Name == "En")
            {
                originalText = child.Value;
            }
        }
    }

    /// <summary>
    /// Falls back to English and logs when a translation is missing. The node must have an "En"
    /// child or the indexer throws KeyNotFoundException.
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
