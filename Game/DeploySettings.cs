using System;

/// <summary>
/// The deploy setups that the build knows, each a name with its tags, and which one is current.
/// A chosen setup is kept in the preferences and wins over the Inspector's default.
/// </summary>
[Serializable]
public class DeploySettings
{
    [Serializable]
    public class DeploySetup
    {
        public string Name;
        public string[] Tags;
    }

    public DeploySetup[] Setups;

    public int DefaultDeployIndex;

    public int CurrentDeployIndex
    {
        get { return PreferencesWrapper.loadIntPropery("CurrentDeployIndex", DefaultDeployIndex); }
        set { PreferencesWrapper.savePropery("CurrentDeployIndex", value); }
    }

    public string GetCurrentDeployName()
    {
        return Setups[CurrentDeployIndex].Name;
    }

    /// <summary>
    /// The index of the setup of that name, -1 when there is none. The callers make it current
    /// through CurrentDeployIndex (a language button only when it is clicked).
    /// </summary>
    public int SetCurrentDeployName(string deployName)
    {
        return Array.FindIndex(Setups, s => s.Name == deployName);
    }
}
