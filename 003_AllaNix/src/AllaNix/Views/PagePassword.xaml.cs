/*
 * Signs a user in from a modal page: after awaiting Settings.GetUser with the typed password, a
 * nonzero Settings.CurrentUser.ID closes the page, and otherwise an alert warns that the password
 * may be wrong.
 */
namespace AllaNix.Views;

public partial class PagePassword : ContentPage
{
    public PagePassword()
    {
        InitializeComponent();
    }

    private async void btnApplyPassword_Clicked(object sender, EventArgs e)
    {
        await Settings.GetUser(tbPassword.Text);
        if (Settings.CurrentUser.ID != 0)
        {
            await Navigation.PopModalAsync();
        }
        else
        {
            await DisplayAlert("Внимание", "Возможно, пароль введен неверно", "ОK");
        }
    }
}
