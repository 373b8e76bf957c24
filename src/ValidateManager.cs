using System;
using UnityEngine;

/// <summary>
/// Checks that the app runs under its own bundle identifier. GameManager builds it in Start, quits
/// at once when the check fails, and runs UpdateValidate every frame.
/// </summary>
[Serializable]
public class ValidateManager
{
    private GameManager _gameMgr;

    public ValidateManager(GameManager gameMgr)
    {
        _gameMgr = gameMgr;
    }

    /// <summary>
    /// Only an exact, case-sensitive match with GameConfigs.DefaultPackageName passes; a missing
    /// identifier fails.
    /// </summary>
    public virtual bool isValidPackage()
    {
        return string.Equals(Application.bundleIdentifier, GameConfigs.DefaultPackageName, StringComparison.Ordinal);
    }

    /// <summary>
    /// Prints the identifier and its hash code, only when GameConfigs.PrintValidateHashCode is set.
    /// </summary>
    public virtual void CheckValidate()
    {
        if (GameConfigs.PrintValidateHashCode)
        {
            string id = Application.bundleIdentifier;
            Debug.Log(string.Format("Package: {0} hash code: {1}", id, (id == null) ? 0 : id.GetHashCode()));
        }
    }

    /// <summary>
    /// Run each frame; quits when the package check fails.
    /// </summary>
    public virtual void UpdateValidate()
    {
        if (!isValidPackage())
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// Whether the platform reported a country.
    /// </summary>
    public virtual bool isValidCountry()
    {
        return !string.IsNullOrEmpty(GameConfigs.TargetCountry);
    }
}
