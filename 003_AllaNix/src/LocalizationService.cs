/*
 * Looks up localized strings from compiled resources for the current culture, through a shared
 * static instance that Initialize must create before Current is read.
 */
using System.Resources;
using System.Reflection;
using System.Globalization;

public class LocalizationService
{
    private readonly ResourceManager _resourceManager;

    public LocalizationService(string baseName, Assembly assembly)
    {
        _resourceManager = new ResourceManager(baseName, assembly);
    }

    /// <summary>
    /// Stays null until Initialize runs, and each later call replaces it.
    /// </summary>
    public static LocalizationService Current { get; private set; }

    public static void Initialize(string baseName, Assembly assembly)
    {
        Current = new LocalizationService(baseName, assembly);
    }

    public string GetString(string key)
    {
        // Culture is read on every call, so a changed CurrentCulture takes effect at once.
        return _resourceManager.GetString(key, CultureInfo.CurrentCulture);
    }
}
