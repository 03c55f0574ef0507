using DevExpress.Maui.Controls;
using AllaNix.ItemsData;

namespace AllaNix.Views;

public partial class GoodSearchPage : ContentPage
{
    public GoodSearchPage()
    {
        InitializeComponent();
        BindingContext = new GoodsItems();
    }

    private void tbBarcode_Completed(object sender, EventArgs e)
    {
        // Clearing on Completed leaves the entry empty for the next scan or typed barcode.
        tbBarcode.Text = string.Empty;
    }

    private void Button_Clicked(object sender, EventArgs e)
    {
        // The same handler serves the page button and the popup's own button, so each press flips
        // the popup between open and closed.
        PopupQuantities.IsOpen = !PopupQuantities.IsOpen;
    }
}
