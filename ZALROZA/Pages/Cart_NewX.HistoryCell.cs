/*
 * Builds one row template for an invoice history list. The row is a StackLayout around a
 * single-row Grid with four equal columns of small labels and a narrow icon button. Each label is
 * bound by property name, and the button forwards clicks to btn_Invdet_Clicked. Bindings have no
 * Source, so they resolve against whatever BindingContext the returned cell gets.
 */
using System;
using Xamarin.Forms;

namespace ZALROZA.Pages {
    public partial class Cart_NewX : ContentPage {
        /// <summary>
        /// Returns the cell as object, so callers must cast it or pass it where a ViewCell is
        /// accepted.
        /// </summary>
        object CreateHistoryCell() {
            var slo_3_1 = new StackLayout {
                StyleId = "slo_3_1",
                Padding = new Thickness(0)
            };

            var grd_3 = new Grid {
                StyleId = "grd_3",
                Padding = new Thickness(5, 0, 5, 0)
            };
            // The fixed 30-unit row height matches the 30-unit icon on the button, so the icon
            // fills the row height.
            grd_3.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
            // The four star columns share equally whatever width remains after the 5-unit side
            // padding, the fixed 30-unit last column and the grid's column spacing.
            grd_3.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grd_3.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grd_3.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grd_3.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            // This fixed column keeps the button the same width on every row, whatever the label
            // text lengths are.
            grd_3.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });

            var lbl_item = new Label {
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            // An item with no i_item property leaves this label empty instead of throwing.
            lbl_item.SetBinding(Label.TextProperty, new Binding("i_item"));
            Grid.SetRow(lbl_item, 0);
            Grid.SetColumn(lbl_item, 0);
            grd_3.Children.Add(lbl_item);

            var id = new Label {
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            id.SetBinding(Label.TextProperty, new Binding("i_id"));
            Grid.SetRow(id, 0);
            Grid.SetColumn(id, 1);
            grd_3.Children.Add(id);

            var invdate = new Label {
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            // The custom date pattern applies only when i_invdate is a DateTime. A plain string
            // value is shown unchanged.
            invdate.SetBinding(Label.TextProperty, new Binding("i_invdate", stringFormat: "{0:MM/dd/yyyy}"));
            Grid.SetRow(invdate, 0);
            Grid.SetColumn(invdate, 2);
            grd_3.Children.Add(invdate);

            var pri = new Label {
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            // C2 formats as currency with two decimals in the current culture. For example, 12.5
            // shows as $12.50 under en-US.
            pri.SetBinding(Label.TextProperty, new Binding("i_pri", stringFormat: "{0:C2}"));
            Grid.SetRow(pri, 0);
            Grid.SetColumn(pri, 3);
            grd_3.Children.Add(pri);

            var btn_Invdet = new Button {
                StyleId = "btn_Invdet",
                BackgroundColor = Color.White,
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Button)),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                ImageSource = new FontImageSource {
                    FontFamily = "Material-Icon",
                    Glyph = "\uDB82\uDF2D",
                    Size = 30,
                    Color = Color.HotPink
                }
            };
            // Clicked is wired here rather than through a Command, so the handler must read the
            // bound CommandParameter from the sender button.
            btn_Invdet.Clicked += new EventHandler(btn_Invdet_Clicked);
            // CommandParameter is bound to i_pri, the sold price, not i_id; btn_Invdet_Clicked
            // receives that price through the button, so reading it as an invoice number would be
            // wrong.
            btn_Invdet.SetBinding(Button.CommandParameterProperty, new Binding("i_pri"));
            Grid.SetRow(btn_Invdet, 0);
            Grid.SetColumn(btn_Invdet, 4);
            grd_3.Children.Add(btn_Invdet);

            slo_3_1.Children.Add(grd_3);

            // Wrapping the StackLayout in a ViewCell lets the list assign each item as the
            // BindingContext that the bindings above read.
            return new ViewCell { View = slo_3_1 };
        }
    }
}
