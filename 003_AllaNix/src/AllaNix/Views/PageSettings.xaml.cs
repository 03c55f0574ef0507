/*
 * Settings page that stores the typed server address in the shared Settings class and then routes
 * the user on. Saving either opens the password page modally or replaces the app's main page,
 * depending on the current user's ID. CheckIP checks and normalizes the address text.
 */
using System.Text.Json;

namespace AllaNix.Views;

public partial class PageSettings : ContentPage
{
    public PageSettings()
	{
		InitializeComponent();
	}

    private async void ButtonSave_Clicked(object sender, EventArgs e)
    {
        Title = "Проверка связи...";

        //Назначение глобальных константы для Connect
        Settings.ipPort = tbIP.Text;

        //Аутентификация
        if(Settings.CurrentUser.ID == 0 ) await Navigation.PushModalAsync(new PagePassword());
        else
        {
            Application.Current.MainPage = new NavigationPage(new MainPage());
        }
    }

    private async void BtnTestConnect_Clicked(object sender, EventArgs e)
    {
       
    }

    /// <summary>
    /// Returns false on empty text or when the host is not four dot-separated numeric parts of at
    /// most three characters each.
    /// </summary>
    bool CheckIP()
    {
        string line = tbIP.Text; 

        if (string.IsNullOrEmpty(line)) return false;
        if (line.Split(':').Length == 1) line += ":5002";

        string[] mas = line.Split(':')[0].Split('.');

        if (mas.Length != 4)
        {
            DisplayAlert("Ой, ошибка!", "Введите реальный IP адрес!", "ОK");
            return false;
        }

        foreach(string s in mas)
        {
            if (s.Length > 3)
            {
                DisplayAlert("Ой, ошибка!", "Введите реальный IP адрес!", "ОK");
                return false;
            }
            int n;
            bool isNumeric = int.TryParse(s, out n);
            if (!isNumeric)
            {
                DisplayAlert("Ой, ошибка!", "Введите реальный IP адрес!", "ОK");
                return false;
            }
        }
        // Writes the normalized text back so the box shows the appended port.
        tbIP.Text = line;
        return true;
    }

    private void ContentPage_Loaded(object sender, EventArgs e)
    {
    }
}
