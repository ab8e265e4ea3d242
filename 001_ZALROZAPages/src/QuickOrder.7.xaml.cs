using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZALROZA.Helpers;
using ZALROZA.CoreDBhandler;
using ZALROZA.Models;
using Plugin.Messaging;
using System.Threading.Tasks;

namespace ZALROZA.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuickOrder : ContentPage
    {
		public QuickOrder()
        {
            InitializeComponent();
            lst_quickorder.ItemTemplate = new DataTemplate(CreateInventoryCell);
            // The server sync is tried only on the first creation of this page in a session, and
            // only when CheckNetwork reports something other than "none".
            if (App.firstentry == true)
            {
                if (ConnectToInternet.CheckNetwork() != "none")
                {
                    // The sync is started on a thread-pool task and not awaited, so the
                    // constructor goes on and loadData below reads the local database before the
                    // sync has finished.
                    Task.Run(async () => await App.syncData.FullSynchronizeTables());
                }
                // Cleared even when offline, so a page opened later skips the sync for the rest of
                // this app session.
                App.firstentry = false;
            }
            DB_Method.UpdateInventoryImage();
            loadData();
        }
        /// <summary>
        /// Builds one row: four equal-width text columns plus a fixed 30-unit column for the
        /// details button, in a 30-unit-high grid.
        /// </summary>
        ViewCell CreateInventoryCell()
        {
            var lbl_item = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            lbl_item.SetBinding(Label.TextProperty, "i_item");

            var lbl_id = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            lbl_id.SetBinding(Label.TextProperty, "i_id");

            var lbl_invdate = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            // Dates show as month/day/year; the price column uses the current culture's currency
            // with two decimals.
            lbl_invdate.SetBinding(Label.TextProperty, "i_invdate", stringFormat: "{0:MM/dd/yyyy}");

            var lbl_pri = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            lbl_pri.SetBinding(Label.TextProperty, "i_pri", stringFormat: "{0:C2}");

            var btn_Invdet = new Button
            {
                StyleId = "btn_Invdet",
                BackgroundColor = Color.White,
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Button)),
                ImageSource = new FontImageSource
                {
                    FontFamily = "Material-Icon",
                    Glyph = "\uDB82\uDF2D",
                    Size = 30,
                    Color = Color.HotPink
                },
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            // Binding the button to the whole row lets the click handler read the Inventory back
            // from CommandParameter.
            btn_Invdet.SetBinding(Button.CommandParameterProperty, ".");
            btn_Invdet.Clicked += btn_Invdet_Clicked;

            var grd_3 = new Grid
            {
                StyleId = "grd_3",
                Padding = new Thickness(5, 0, 5, 0),
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(30) }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(30) }
                }
            };
            grd_3.Children.Add(lbl_item, 0, 0);
            grd_3.Children.Add(lbl_id, 1, 0);
            grd_3.Children.Add(lbl_invdate, 2, 0);
            grd_3.Children.Add(lbl_pri, 3, 0);
            grd_3.Children.Add(btn_Invdet, 4, 0);

            var slo_3_1 = new StackLayout
            {
                StyleId = "slo_3_1",
                Padding = new Thickness(0)
            };
            slo_3_1.Children.Add(grd_3);

            return new ViewCell { View = slo_3_1 };
        }
        /// <summary>
        /// async void so the constructor can start loading without awaiting; errors surface through
        /// the alert in LoadInventoriesAsync.
        /// </summary>
        async void loadData()
        {
            await LoadInventoriesAsync();
        }
        public async Task LoadInventoriesAsync()
        {
            try
            {
                var list = App.CoreDb.list_inventory();
                // The picker entries and the list are built from the same inventory query, so both
                // reflect the same snapshot.
                var data = DB_Method.GetDataForCombo(list, DataType.Item);
                featchItems.ItemsSource = data;
                lst_quickorder.ItemsSource = list;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, ConstantData.CancelMessage);
            }
        }
        async void btn_Invdet_Clicked(object sender, EventArgs e)
        {
            try
            {
                var btn = (Button)sender;
                // Throws if a row's binding context is not an Inventory; the catch below shows the
                // message instead of crashing.
                var item = (Inventory)btn.CommandParameter;
                await Navigation.PushAsync(new QuickOrderDetails(item), true);
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, ConstantData.OKMessage);
            }
        }

        async void btn_ApplyFilters_Clicked(object sender, EventArgs e)
        {
            try
            {
                var ses_item = featchItems.SelectedIndex;
                var selecteditem = DB_Method.GetSelectedDataForCombo(featchItems.SelectedIndex, DataType.Item);
                // The first query always runs the after-sale filter regardless of the switch; the
                // switch is applied only by the block at 166, which overwrites this result.
                lst_quickorder.ItemsSource = await App.database.GetInventoryFilterAfterSale(selecteditem);
                // A null result restores the picker to the index read at 153 and repeats the query
                // with the switch honoured.
                if (lst_quickorder.ItemsSource == null)
                {
                    featchItems.SelectedIndex = ses_item;
                    selecteditem = DB_Method.GetSelectedDataForCombo(featchItems.SelectedIndex, DataType.Item);
                    if (sw_featchAfterSale.IsToggled)
                        lst_quickorder.ItemsSource = await App.database.GetInventoryFilterAfterSale(selecteditem);
                    else
                        lst_quickorder.ItemsSource = await App.database.GetInventoryFilter(selecteditem);
                }

                // Runs on every apply, so the list finally shown always follows the switch state,
                // whether or not the null branch above ran.
                if (sw_featchAfterSale.IsToggled)
                    lst_quickorder.ItemsSource = await App.database.GetInventoryFilterAfterSale(selecteditem);
                else
                    lst_quickorder.ItemsSource = await App.database.GetInventoryFilter(selecteditem);
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, ConstantData.OKMessage);
            }
        }
    }
}
