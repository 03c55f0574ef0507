using AllaNix.DataBase;

namespace AllaNix;

public partial class App : Application
{
    static Database database;

    /// <summary>
    /// The local store, opened on first use in the app's data folder.
    /// </summary>
    public static Database Database => database ??= new Database(Path.Combine(FileSystem.AppDataDirectory, "AllaNix.db3"));

    public App()
    {
        InitializeComponent();
        Settings.Theme = Preferences.Get("Theme", Settings.Theme);
        Settings.ChangeTheme(true);
        MainPage = new NavigationPage(new MainPage());
    }
}
