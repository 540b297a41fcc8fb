using System;
using System.Collections.Generic;

/// <summary>
/// One store plug-in: its name, the class names of its menu and quick shop wrappers (created by
/// name) and its extra settings as key/value pairs.
/// </summary>
[Serializable]
public class MicropaymentPluginInfo
{
    [Serializable]
    public class AdditionalDataPair
    {
        public string Key;
        public string Value;
    }

    public string Name;
    public string MenuShopWrapperName;
    public string QuickShopWrapperName;
    public AdditionalDataPair[] AdditionalData;

    /// <summary>
    /// The pairs as a dictionary; a repeated key keeps its last value.
    /// </summary>
    public Dictionary<string, string> GetAdditionalData()
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        foreach (AdditionalDataPair pair in AdditionalData)
        {
            data[pair.Key] = pair.Value;
        }
        return data;
    }
}
