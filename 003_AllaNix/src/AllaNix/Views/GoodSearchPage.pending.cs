namespace AllaNix.Views;

// Until the grid builds (its own issue), GoodSearchPage.xaml stays out of the build and MainPage's
// handler opens this empty page under its name; the file goes when the page joins the build.
public partial class GoodSearchPage : ContentPage
{
}
