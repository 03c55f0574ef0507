/*
 * Holds app-wide static state: the signed-in user, chosen object, object list, server address and
 * theme. Helper methods fill it from MethodExecute calls, App.Database or the allInfo snapshot.
 * ipPort gates IsSettings and feeds apiUrl, and GetObject needs allInfo assigned first.
 */
using AllaNix.ItemsData;
using AllaNix.Methods;

namespace AllaNix;

public static class Settings
{
    /// <summary>
    /// Проверка настроек
    /// </summary>
    public static bool IsSettings
    {
        // A blank or whitespace address returns false without a network call; otherwise each read
        // runs the connection check on the calling thread.
        get
        {
            if (string.IsNullOrWhiteSpace(ipPort))
            {
                return false;
            }
            return MethodExecute.CheckConnection();
        }
        set
        {

        }
    }

    /// <summary>
    /// Значение у текущего пользователя
    /// </summary>
    public static UsersItems CurrentUser { get; set; } = new UsersItems();

    /// <summary>
    /// Значение у текущего объекта
    /// </summary>
    public static ObjectItems CurrentObject { get; set; } = new();

    /// <summary>
    /// Список объектов
    /// </summary>
    public static List<ObjectItems> listObject { get; set; }

    /// <summary>
    /// IP Выбранного объекта
    /// </summary>
    public static string ipPort { get; set; } = string.Empty;

    /// <summary>
    /// Локация
    /// </summary>
    public static string Location { get; set; } = "Все";

    /// <summary>
    /// Получение ссылки
    /// </summary>
    public static string apiUrl
    {
        get
        {
            if (!ipPort.StartsWith("http://"))
            {
                return $"http://{ipPort}";
            }
            else
            {
                return ipPort;
            }
        }
    }

    /// <summary>
    /// Запрос проверки настроек
    /// </summary>
    public static async Task<bool> CheckSettings()
    {
        // Runs the same connection check as IsSettings, but on a thread-pool thread so the caller
        // can await it.
        return await Task.Run(() =>
        {
            return MethodExecute.CheckConnection();
        });
    }

    /// <summary>
    /// Получение списка объектов
    /// </summary>
    public static async Task GetListObjects()
    {
        // listObject is an empty list while the request is pending, then replaced by whatever the
        // call returns.
        listObject = new List<ObjectItems>();
        listObject = await MethodExecute.GetListObjects();
    }

    /// <summary>
    /// Получения пользователей
    /// </summary>
    public static async Task GetUserAsync(string password)
    {
        UsersItems curUser = await MethodExecute.GetUsers(password);
        // A null result resets CurrentUser to an empty UsersItems, so it is not left null here.
        if (curUser != null)
        {
            CurrentUser = curUser;
        }
        else
        {
            CurrentUser = new();
        }
    }

    /// <summary>
    /// Получение пользователя
    /// </summary>
    public static void GetUser(int id)
    {
        // Reset first so an id of 0 or a missing database record leaves an empty user, not the
        // previous one.
        CurrentUser = new();
        if (id == 0)
        {
            return;
        }
        var list = App.Database.GetUser(id);
        if (list == null)
        {
            return;
        }
        CurrentUser = list;
    }

    /// <summary>
    /// Получение объекта
    /// </summary>
    public static void GetObject(int id)
    {
        // Id 0 keeps the current object; an unmatched id sets CurrentObject to null.
        if (id == 0)
        {
            return;
        }
        CurrentObject = allInfo.ObjectDict.FirstOrDefault(x => x.ID == id);
    }

    /// <summary>
    /// Получение данных
    /// </summary>
    public static async Task GetUser(string password)
    {
        await GetUserAsync(password);
    }

    /// <summary>
    /// Выбранная тема
    /// </summary>
    public static int Theme { get; set; } = (int)AppTheme.Dark;

    /// <summary>
    /// Изменение темы
    /// </summary>
    public static string ChangeTheme(bool isStart = false)
    {
        // With isStart the stored Theme is applied unchanged and its label returned; otherwise it
        // toggles, saves to the "Theme" preference and returns the new label, e.g. Light becomes
        // Dark with "Тема: Тёмная".
        switch (Theme)
        {
            case (int)AppTheme.Light:
                if (!isStart)
                {
                    Theme = (int)AppTheme.Dark;
                    Preferences.Set("Theme", Theme);
                }
                Application.Current.UserAppTheme = (AppTheme)Theme;
                return !isStart ? "Тема: Тёмная" : "Тема: Светлая";
            case (int)AppTheme.Dark:
                if (!isStart)
                {
                    Theme = (int)AppTheme.Light;
                    Preferences.Set("Theme", Theme);
                }
                Application.Current.UserAppTheme = (AppTheme)Theme;
                return !isStart ? "Тема: Светлая" : "Тема: Тёмная";
            // Any other value switches to Dark when toggling; at start it is applied as stored yet
            // the dark label is returned.
            default:
                if (!isStart)
                {
                    Theme = (int)AppTheme.Dark;
                    Preferences.Set("Theme", Theme);
                }
                Application.Current.UserAppTheme = (AppTheme)Theme;
                return "Тема: Тёмная";
        }
    }

    /// <summary>
    /// Все полученное
    /// </summary>
    public static AllInfo allInfo { get; set; }
}
