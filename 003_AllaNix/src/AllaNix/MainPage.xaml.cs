/*
 * Drives the app's start screen: on load it opens either a settings popup or a password popup, and
 * only after a user logs in and the shared Settings.allInfo is loaded does it show the table list,
 * filtered by the chosen location. The connection address, chosen object and location live in
 * static Settings and are saved through Preferences, so they survive restarts. The isClosed flag
 * works with Popup_Closing: handlers set it true just before closing a popup on purpose and false
 * when opening one, so other close attempts are cancelled. Table buttons open CameraPage modally,
 * and the last table opened is kept on btnLastDevice.
 */
using System;
using AllaNix.ItemsData;
using AllaNix.Methods;
using AllaNix.Views;
using Microsoft.Maui.Controls;
using System.Linq;
using Microsoft.Maui.Dispatching;
using System.ComponentModel;
using Microsoft.Maui.Storage;

namespace AllaNix
{
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// Closing guard read by Popup_Closing; while it is false any popup closing is cancelled,
        /// so it must be set true right before a popup is closed by code.
        /// </summary>
        bool isClosed;
        public MainPage()
        {
            InitializeComponent();
            // Saved values are read back, or their defaults: an empty address and "Все", which is
            // the location value meaning the table list is not filtered.
            Settings.ipPort = Preferences.Get("ipPort", "");
            // An empty AllInfo is made here so handlers that read Settings.allInfo before any load
            // have an object to work on.
            Settings.allInfo = new ItemsData.AllInfo();
            Settings.Location = Preferences.Get("Location", "Все");
        }

        private async void CountGood_Clicked(object sender, EventArgs e)
        {
            // A fresh AllInfo replaces the loaded one and its three lists are fetched in turn. The
            // local database is cleared before writing so it holds only this snapshot when
            // RevisionPage opens.
            Settings.allInfo = new ItemsData.AllInfo();
            Settings.allInfo.UserDict = await MethodExecute.GetUsersItems();
            Settings.allInfo.TableDict = await MethodExecute.GetTablesItems();
            Settings.allInfo.ObjectDict = await MethodExecute.GetListObjects();
            App.Database.ClearDataBase();
            App.Database.WriteAll(Settings.allInfo);
            await Navigation.PushAsync(new RevisionPage());
        }

        private async void ContentPage_Loaded(object sender, EventArgs e)
        {
            btnDetectedPartner.IsVisible = false;
            btnLastDevice.IsVisible = false;
            listTables.IsVisible = false;
            // With usable connection settings the user is asked for a password; otherwise the
            // settings popup comes first. Table controls stay hidden until a login succeeds.
            if (Settings.IsSettings)
            {
                PopupPassword.IsOpen = true;
            }
            else
            { 
                PopupSettings.IsOpen = true; 
            }
        }
  
        private async void btnApplyPassword_Clicked(object sender, EventArgs e)
        {
            await Settings.GetUser(tbPassword.Text);
            // ID 0 is what a failed lookup leaves, so any nonzero ID counts as a logged-in user.
            if (Settings.CurrentUser.ID != 0)
            {
                isClosed = true;
                PopupPassword.IsOpen = false; // закрываем PopUp
                tbPassword.Text = string.Empty; // Очищаем строку
                await Settings.allInfo.GetAll();
                // A failed load leaves the lists null: the failure is told and the password asked again.
                if (Settings.allInfo.ObjectDict == null || Settings.allInfo.ListLocation == null)
                {
                    btnChangeUser_Clicked(sender, e);
                    await DisplayAlert("Внимание", "Возможно, нет связи с сервером", "ОK");
                    return;
                }
                // Restores the object saved by the settings popup; 0 is passed when none has been
                // saved yet.
                Settings.GetObject(Preferences.Get("objectID", 0));
                this.Title = Settings.CurrentUser.DisplayName;
                btnChangeObject.Text = Settings.Location + " \n(сменить)";
                btnDetectedPartner.IsVisible = true;
                btnLastDevice.IsVisible = true;
                listTables.IsVisible = true;                
                // Location "Все" shows every table; any other value keeps only tables whose
                // Location string is exactly equal to it, so "Склад" does not match a table with
                // Location "Склад 2".
                if (Settings.Location != "Все")
                {
                    listTables.ItemsSource = Settings.allInfo.TableDict.Where(x => x.Location == Settings.Location);
                }
                else
                {
                    listTables.ItemsSource = Settings.allInfo.TableDict;
                }
            }
            else
            {
                await DisplayAlert("Внимание", "Возможно, пароль введен неверно", "ОK");
            }
        }

        private async void ButtonTable_Clicked(object sender, EventArgs e)
        {
            Button btn = (Button)sender;
            // Each table button's BindingContext is its TablesItems row; it is stored on
            // btnLastDevice so btnLastDevice_Clicked can reopen the same table later.
            TablesItems table = (TablesItems)btn.BindingContext;
            if (table == null) return;
            btnLastDevice.Text = table.DisplayName;
            btnLastDevice.BindingContext = table;
            // The modal push is run through the page's Dispatcher, which runs it on the UI thread.
            await Dispatcher.DispatchAsync(async () =>
            {
                await Navigation.PushModalAsync(new CameraPage(table));
            });
        }

        private async void ButtonSaveSettings_Clicked(object sender, EventArgs e)
        {
            Settings.ipPort = tbIP.Text;
            // If IsSettings is still false after the new address is assigned, nothing else is
            // saved and the popup stays open.
            if (!Settings.IsSettings)
            {
                await DisplayAlert("Внимание", "Возможно, нет связи с сервером", "ОK");
                return;
            }
            // Current picker choices are copied into Settings before the reload, because the
            // pickers are refilled below and their selections are then rebuilt from Settings.
            if ((pickerObjectSettings.ItemsSource != null) && (pickerObjectSettings.SelectedItem != null))
            {
                Settings.CurrentObject = (ObjectItems)pickerObjectSettings.SelectedItem;
            }
            if (pickerLocationSettings.SelectedItem != null)
            {
                Settings.Location = (string)pickerLocationSettings.SelectedItem;
            }
            await Settings.allInfo.GetAll();
            pickerObjectSettings.ItemsSource = Settings.allInfo.ObjectDict;
            pickerObjectSettings.ItemDisplayBinding = new Binding("DisplayName");
            // The object is found again by ID in the reloaded list; if no ID matches, the
            // selection stays empty and the save stops with the "choose an object" alert below.
            if (Settings.allInfo.ObjectDict != null) pickerObjectSettings.SelectedItem = Settings.allInfo.ObjectDict.FirstOrDefault(x => x.ID == Settings.CurrentObject.ID);
            
            pickerLocationSettings.ItemsSource = Settings.allInfo.ListLocation;
            pickerLocationSettings.ItemDisplayBinding = new Binding(".");
            pickerLocationSettings.SelectedItem = Settings.Location;

            if ((pickerObjectSettings.ItemsSource != null) && (pickerObjectSettings.SelectedItem != null))
            {
                Settings.CurrentObject = (ObjectItems)pickerObjectSettings.SelectedItem;
                // Only the object's ID is saved; btnApplyPassword_Clicked passes it to
                // Settings.GetObject at the next login.
                Preferences.Set("objectID", Settings.CurrentObject.ID);
            }
            else
            {
                await DisplayAlert("Внимание", "Выберите объект", "ОK");
                return;
            }
            if (pickerLocationSettings.SelectedItem == null)
            {
                await DisplayAlert("Внимание", "Выберите расположение", "ОK");
                return;
            }
            // The address is saved only after the object and location checks have passed.
            Preferences.Set("ipPort", Settings.ipPort);
            if (Settings.allInfo.ListLocation != null)
            {
                Settings.Location = (string)pickerLocationSettings.SelectedItem;
                Preferences.Set("Location", Settings.Location);
            }
            btnChangeObject.Text = Settings.Location + " \n(сменить)";
            // With no user logged in yet, the settings popup gives way to the password popup;
            // isClosed is set back to false so that popup cannot be dismissed without a login.
            if (Settings.CurrentUser.ID == 0)
            {
                isClosed = true;
                PopupSettings.IsOpen = false; // закрываем PopUp
                isClosed = false;                
                PopupPassword.IsOpen = true;
            }
            else
            {
                isClosed = true;
                PopupSettings.IsOpen = false; // закрываем PopUp
                btnDetectedPartner.IsVisible = true;
                btnLastDevice.IsVisible = true;
                listTables.IsVisible = true;
                if (Settings.Location != "Все")
                {
                    listTables.ItemsSource = Settings.allInfo.TableDict.Where(x => x.Location == Settings.Location);
                }
                else
                {
                    listTables.ItemsSource = Settings.allInfo.TableDict;
                }
            }
        }

        private async void BtnTestConnect_Clicked(object sender, EventArgs e)
        {
            // IsSettings is cleared first, so only the ipPort assignment in between can make it
            // true again; a true value is taken as a working connection and the pickers are filled
            // from a fresh load.
            Settings.IsSettings = false;
            Settings.ipPort = tbIP.Text;
            if (Settings.IsSettings)
            {
                await DisplayAlert("Внимание", "Всё прошло успешно", "ОK");
                await Settings.allInfo.GetAll();
                pickerObjectSettings.ItemsSource = Settings.allInfo.ObjectDict;
                pickerObjectSettings.ItemDisplayBinding = new Binding("DisplayName");
                if (Settings.allInfo.ObjectDict != null)
                    pickerObjectSettings.SelectedItem = Settings.allInfo.ObjectDict.FirstOrDefault(x => x.ID == Settings.CurrentObject.ID);
                if (Settings.allInfo.ListLocation != null)
                {
                    pickerLocationSettings.ItemsSource = Settings.allInfo.ListLocation;
                    pickerLocationSettings.ItemDisplayBinding = new Binding(".");
                    pickerLocationSettings.SelectedItem = Settings.Location;
                }
            }
            else
            {
                await DisplayAlert("Внимание", "Возможно, нет связи с сервером", "ОK");
            }
        }

        private async void btnSearchGood_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new GoodSearchPage());
        }

        private async void btnSettings_Clicked(object sender, EventArgs e)
        {
            // Roles above 2 are refused, e.g. RoleID 3; roles 1 and 2 may open settings.
            if (Settings.CurrentUser.RoleID > 2)
            {
                await DisplayAlert("Внимание", "У вас нет прав для доступа к настройкам.", "ОK");
                return;
            }
            tbIP.Text = Settings.ipPort;
            // The table controls are hidden while the settings popup covers the page and shown
            // again only when a logged-in user saves settings.
            btnDetectedPartner.IsVisible = false;
            btnLastDevice.IsVisible = false;
            listTables.IsVisible = false;
            pickerObjectSettings.ItemsSource = Settings.allInfo.ObjectDict;
            pickerObjectSettings.ItemDisplayBinding = new Binding("DisplayName");
            if (Settings.allInfo.ObjectDict != null)
                pickerObjectSettings.SelectedItem = Settings.allInfo.ObjectDict.FirstOrDefault(x => x.ID == Settings.CurrentObject.ID);
            if (Settings.allInfo.ListLocation != null)
            {
                pickerLocationSettings.ItemsSource = Settings.allInfo.ListLocation;
                pickerLocationSettings.ItemDisplayBinding = new Binding(".");
                pickerLocationSettings.SelectedItem = Settings.Location;
            }
            PopupSettings.IsOpen = true;
            // With isClosed false the settings popup stays open until ButtonSaveSettings_Clicked
            // closes it.
            isClosed = false;
        }

        private void btnChangeUser_Clicked(object sender, EventArgs e)
        {
            btnDetectedPartner.IsVisible = false;
            btnLastDevice.IsVisible = false;
            listTables.IsVisible = false;
            // Switching user hides the tables and reopens the password popup; the current user and
            // loaded data stay until the next password is applied.
            PopupPassword.IsOpen = true;
            isClosed = false;
        }

        private void ButtonSaveObject_Clicked(object sender, EventArgs e)
        {
            // isClosed is set before SaveLocation closes PopupObjects, or Popup_Closing would
            // cancel the close.
            isClosed = true;
            SaveLocation();
        }

        private void SaveLocation()
        {
            // The picked string becomes the location filter only when a location list was loaded;
            // either way the popup closes and the table list is filtered again with the current
            // Location.
            if (Settings.allInfo.ListLocation != null)
            {
                Settings.Location = (string)pickerObject.SelectedItem;
                Preferences.Set("Location", Settings.Location);
            }
            PopupObjects.IsOpen = false;
            btnChangeObject.Text = Settings.Location + " \n(сменить)";
            if (Settings.Location != "Все")
            {
                listTables.ItemsSource = Settings.allInfo.TableDict.Where(x => x.Location == Settings.Location);
            }
            else
            {
                listTables.ItemsSource = Settings.allInfo.TableDict;
            }
        }

        private void btnChangeObject_Clicked(object sender, EventArgs e)
        {
            // The location picker is preset to the current location, and PopupObjects stays open
            // until ButtonSaveObject_Clicked.
            isClosed = false;
            if (Settings.allInfo.ListLocation != null)
            {
                pickerObject.ItemsSource = Settings.allInfo.ListLocation;
                pickerObject.ItemDisplayBinding = new Binding(".");
                pickerObject.SelectedItem = Settings.Location;
            }
            PopupObjects.IsOpen = true;
        }

        private async void btnLastDevice_Clicked(object sender, EventArgs e)
        {
            Button btn = (Button)sender;
            TablesItems table = (TablesItems)btn.BindingContext;
            // The context is null until a table has been opened through a table button, so nothing
            // happens before that.
            if (table == null) return;
            await Dispatcher.DispatchAsync(async () =>
            {
                await Navigation.PushModalAsync(new CameraPage(table));
            });
        }

        private async void btnDetectedPartner_Clicked(object sender, EventArgs e)
        {
            await Dispatcher.DispatchAsync(async () =>
            {
                // CameraPage is opened with no table here, unlike the table buttons.
                await Navigation.PushModalAsync(new CameraPage(null));
            });
        }

        private void Popup_Closing(object sender, CancelEventArgs e)
        {
            // Cancels every closing while isClosed is false.
            e.Cancel = !isClosed;
        }
    }
}
