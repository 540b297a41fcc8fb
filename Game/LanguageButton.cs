/*
 * Each button maps its GameObject name to a language index and, on click, writes that index into
 * the ChooseLanguageMenu and sets the deploy index. The menu and the localized-text list are
 * static, found or filled once by whichever button starts first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LanguageButton : MonoBehaviour
{
	static string[] langs = new string[] { "eng", "ch", "sp", "fr", "ger", "it", "pl", "pt", "jp", "rus", "kor", string.Empty };
    static List<ReadLocalizedText> localizedTexts = new List<ReadLocalizedText>();
    static ChooseLanguageMenu parent = null;
			
	private int languageIndex = -1;
	private string deployName = string.Empty;
	private int deployIndex = -1;
	private int deployIndexNew = -1;
	
	private void Start()
	{
        deployIndex = DeployManager.Settings.CurrentDeployIndex;

        if (null == parent)
        {
            parent = FindObjectOfType<ChooseLanguageMenu>();
        }
        
		// The first entry contained in the name wins, so list order decides when a name holds more
		// than one code.
		for (int i = 0; i < langs.Length; i++)
		{
			if (name.Contains(langs[i]))
			{
                languageIndex = i;
                break;
			}
		}
		
		// For "jp" and "rus", a suffixed deploy name is registered and its returned index is
		// applied on click; other languages apply the index read at start.
		if(langs[languageIndex] == "jp" || langs[languageIndex] == "rus")
		{
			deployName = DeployManager.Settings.GetCurrentDeployName();
			deployName += "_Japan&Russia";
            deployIndexNew = DeployManager.Settings.SetCurrentDeployName(deployName);
		}
		
        if (localizedTexts.Count < 1)
    	    localizedTexts.AddRange(parent.gameObject.GetComponentsInChildren<ReadLocalizedText>());
        
	}
	
	private void OnClick()
	{
        if (!enabled)
            return;

	    parent.chosenLanguage = languageIndex;
        if(deployIndexNew >=0)
        {
            DeployManager.Settings.CurrentDeployIndex = deployIndexNew;
        }
        else
        {
            DeployManager.Settings.CurrentDeployIndex = deployIndex;
        }
    }
}
