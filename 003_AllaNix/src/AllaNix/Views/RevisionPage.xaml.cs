/*
 * Builds a document of type 4 for the current venue from scanned or typed barcodes and sends it to
 * the server. Each barcode is looked up with MethodExecute.GetGood; a new good adds a row, a
 * repeat adds to that row's quantity, and every change is written to the local database at once.
 * Saving turns the rows into OperationsMobile payloads, posts them, then deletes or keeps the
 * local copy.
 */
using System.Collections.ObjectModel;
using AllaNix.ItemsData;
using AllaNix.Methods;

namespace AllaNix.Views
{
    public partial class RevisionPage : ContentPage
    {
        private ObservableCollection<Operations> Operations { get; set; }
        /// <summary>
        /// Fixed document type for this page; it picks the next number, the rows to delete and the
        /// type sent to the server.
        /// </summary>
        private int OperType = 4; 
        private int DocNumber;

        public RevisionPage(ObservableCollection<Operations> Operations = null)
        {
            InitializeComponent();
            NavigationPage.SetHasBackButton(this, false);
            this.Operations = Operations;

            // A new document takes the next number for this type and venue: with a stored maximum
            // of 7 it becomes 8.
            if (this.Operations == null)
            {
                this.Operations = new ObservableCollection<Operations>();
                DocNumber = App.Database.GetMaxDocNumber(OperType, Settings.CurrentObject.ID) + 1;
            }
            else
            {
                // An existing document reuses the number of its first row; an empty collection
                // gives 0.
                DocNumber = this.Operations.Select(x => x.DocNumber).FirstOrDefault();
            }

            BindingContext = this.Operations;

        }

        

        protected override void OnAppearing()
        {
            
        }


        private void tbBarcode_Completed(object sender, EventArgs e)
        {
            // AddGood returns at its first await, so the box is cleared while the lookup is still
            // running.
            AddGood(new Items { item = tbBarcode.Text });
            tbBarcode.Text = string.Empty;
        }
        async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            DataBase.Friend selectedUser = (DataBase.Friend)e.SelectedItem;
            var thisCustomerPage = new DataBase.FriendPage();
            thisCustomerPage.BindingContext = selectedUser;
            await Navigation.PushAsync(thisCustomerPage);
        }


        async void CreateFriend(object sender, EventArgs e)
        {
            var newuser = new DataBase.Friend();
            var thisCustomerPage = new DataBase.FriendPage();
            thisCustomerPage.BindingContext = newuser;

            await Navigation.PushAsync(thisCustomerPage);
        }

        async void AddGood_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new CameraPage(null));
        }
        protected internal async void AddGood(Items items)
        {
            var good = await MethodExecute.GetGood(items.item);
            // GetGood returns null both for an unknown barcode and for any failed request, so both
            // show this alert.
            if (good == null)
            {
                await DisplayAlert("Ой", $"Товар со штрихкодом {items.item} не найден", "OK");
                return;
            }

            // Rows are matched by good ID, so two barcodes of the same good add to one row.
            var operation = Operations.FirstOrDefault(x => x.GoodID == good.ID);
            if (operation == null)
            {
                operation = new Operations
                {
                    DocNumber = DocNumber, OperType = OperType, ObjectID = Settings.CurrentObject.ID, GoodID = good.ID, Code = good.Code,
                    DisplayName = good.DisplayName, RealQuantity = good.RealQuantity, CurrentQuantity = good.CurrentQuantity,
                    PriceIn = good.PriceIn, PriceOut = good.PriceOut
                };
                Operations.Add(operation);
            }
            else
            {
                // With 2 already counted and a fetched quantity of 1, the row becomes 3.
                operation.CurrentQuantity += good.CurrentQuantity;
                // Rows raise no change of their own, so the grid reads the new figure and total again.
                dgvOperations.RefreshData();
            }

            // Every scan writes the row, new or updated, to the local database, so the local copy
            // matches the page after each scan.
            App.Database.SaveOperation(operation);
        }

        private async void btnSaveOperation_Clicked(object sender, EventArgs e)
        {
            var action = await DisplayActionSheet($"Завершить создание документа и отправить его в TeltaRex UNO?", "Отмена", null,
                "Отправить и удалить с устройства",
                "Отправить и оставить на устройстве",
                "Не отправлять, просто закрыть документ");

            // The option that closes without sending matches no case and falls through to closing
            // the page, leaving the rows on the device.
            switch (action)
            {
                case "Отправить и удалить с устройства":
                case "Отправить и оставить на устройстве":
                    List<OperationsMobile> listopm = new List<OperationsMobile>();

                    foreach (var operation in Operations)
                    {
                        OperationsMobile opm = new OperationsMobile(operation);
                        opm.UserID = Settings.CurrentUser.ID;
                        listopm.Add(opm);

                    }

                    // The call blocks the UI thread until the server answers; a failed send keeps
                    // the document on the device and the page open.
                    if (!MethodExecute.SaveOperations(listopm, OperType))
                    {
                        await DisplayAlert("Внимание", "Возможно, нет связи с сервером", "ОK");
                        return;
                    }
                    if (action == "Отправить и удалить с устройства")
                        App.Database.DeleteItemOperations(DocNumber, Settings.CurrentObject.ID, OperType);
                    break;
                case "Отмена":
                    return;
            }

            await Navigation.PopAsync();
        }



    } //End Class


} //End NameSpace
