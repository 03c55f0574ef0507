/*
 * Looks up a good by the barcode entered in tbBarcode, binds the result to the page, and opens or
 * closes a quantities popup on a button click.
 */
using DevExpress.Maui.Controls;
using AllaNix.ItemsData;
using AllaNix.Methods;

namespace AllaNix.Views;

public partial class GoodSearchPage : ContentPage
{
    public GoodSearchPage()
    {
        InitializeComponent();
        BindingContext = new GoodsItems();
    }

    private async void tbBarcode_Completed(object sender, EventArgs e)
    {
        var barcode = tbBarcode.Text;
        // Clearing before the await readies the field for the next scan while the lookup runs.
        tbBarcode.Text = string.Empty;
        var good = await MethodExecute.GetGood(barcode);
        // When nothing is found, the good shown before stays bound.
        if (good == null)
            await DisplayAlert("Ой", $"Товар со штрихкодом {barcode} не найден", "OK");
        else
            BindingContext = good;
    }

    private void Button_Clicked(object sender, EventArgs e)
    {
        PopupQuantities.IsOpen = !PopupQuantities.IsOpen;
    }
}
