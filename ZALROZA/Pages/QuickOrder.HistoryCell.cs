/*
 * Builds the row template for an order-history list. Each row has four small labels for item, id,
 * invoice date and price, and an icon button, all in one grid row 30 units high that sits inside a
 * stack layout. The bindings use property names and resolve against the cell's BindingContext, so
 * those names must match the properties of the item type. Every row wires the same click handler,
 * and the handler tells rows apart only by the bound CommandParameter.
 */
using Xamarin.Forms;

namespace ZALROZA.Pages
{
    public partial class QuickOrder : ContentPage
    {
        /// <summary>
        /// Each call makes a new set of controls, so it can serve as a DataTemplate factory without
        /// rows sharing any views.
        /// </summary>
        ViewCell CreateHistoryCell()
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
            // The format takes effect only when i_invdate holds a DateTime; such a value shows as
            // two-digit month, two-digit day and four-digit year.
            lbl_invdate.SetBinding(Label.TextProperty, "i_invdate", stringFormat: "{0:MM/dd/yyyy}");

            var lbl_pri = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            // C2 formats the value as currency in the current culture with two decimals, so 12.5
            // shows as $12.50 under en-US.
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
            // The button carries the sold price, which btn_Invdet_Clicked reads from
            // CommandParameter.
            btn_Invdet.SetBinding(Button.CommandParameterProperty, "i_pri");
            btn_Invdet.Clicked += btn_Invdet_Clicked;

            // The four star columns split equally whatever width is left after the fixed 30-unit
            // button column, the spacing and the 5-unit side padding.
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

            // The stack layout has zero padding and holds only the grid, which becomes the cell's
            // View.
            return new ViewCell { View = slo_3_1 };
        }
    }
}
