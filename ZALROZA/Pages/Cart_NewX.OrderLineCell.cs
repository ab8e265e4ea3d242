/*
 * Builds the visual row for one order line of the cart list as a ViewCell, with a two-row grid and
 * every value bound to od_ properties of the cell's BindingContext, so the same template serves
 * any line. The top row shows the description, on-hand count and unit price. The bottom row, a
 * nested grid, holds plus and minus buttons around the quantity, a history button, a department
 * picker and the line amount. Taps, clicks and picker changes are sent to handler methods on root,
 * and several controls carry od_id or od_damt so those handlers can tell which line raised the
 * event. Elements are created first, then registered in a name scope owned by the cell, then
 * configured and added to their grids, and finally the outer grid becomes the cell's View.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ZALROZA.Pages {
    public partial class Cart_NewX : ContentPage {
        private sealed partial class OrderLineCell
        {
            /// <summary>
            /// Creates a new, independent set of elements on each call, so every list row gets its
            /// own controls and its own name scope.
            /// </summary>
            internal object LoadDataTemplate()
            {
                ViewCell cell = new ViewCell();
                Grid grd_1 = new Grid();
                Label lbl_seq = new Label();
                Label lbl_item = new Label();
                Label lbl_desc = new Label();
                Label lbl_timestamp = new Label();
                Label lbl_onhand = new Label();
                Label txt_pri = new Label();
                Label txt_pric = new Label();
                Grid grd_2 = new Grid();
                Label txt_item = new Label();
                Button btn_Plus = new Button();
                Label txt_qty = new Label();
                Button btn_Minus = new Button();
                Button btn_Hist = new Button();
                Picker txt_dept = new Picker();
                Label lbl_damt = new Label();

                // The scope is attached to the cell rather than the page, so each row can reuse
                // the same element names without clashing with other rows.
                NameScope nameScope = new NameScope();
                NameScope.SetNameScope(cell, nameScope);

                // Adds the element to the cell's scope under the given name and, only when no
                // StyleId is already set, copies the name into StyleId. A StyleId that is already
                // present is left unchanged.
                void Register(string name, Element element)
                {
                    ((INameScope)nameScope).RegisterName(name, element);
                    if (element.StyleId == null)
                        element.StyleId = name;
                }

                // Each call needs a distinct name within this cell's scope. Elements not passed to
                // Register cannot be found through the scope by name.
                Register("grd_1", grd_1);
                Register("lbl_seq", lbl_seq);
                Register("lbl_item", lbl_item);
                Register("lbl_timestamp", lbl_timestamp);
                Register("txt_pri", txt_pri);
                Register("txt_pric", txt_pric);
                Register("grd_2", grd_2);
                Register("txt_item", txt_item);
                Register("btn_Plus", btn_Plus);
                Register("txt_qty", txt_qty);
                Register("btn_Minus", btn_Minus);
                Register("btn_Hist", btn_Hist);
                Register("txt_dept", txt_dept);
                Register("lbl_damt", lbl_damt);

                grd_1.Margin = new Thickness(0.0);
                grd_1.Padding = new Thickness(0.0);
                // ClassId carries the line's od_id, so code that reaches this grid from a child
                // control can read which order line it belongs to.
                grd_1.SetBinding(Element.ClassIdProperty, new Binding("od_id"));
                grd_1.ColumnSpacing = 0.0;
                grd_1.RowSpacing = 0.0;
                // Two equal star rows split the height the outer grid gets. The second row holds
                // grd_2, whose 40-unit row and 10-unit bottom padding shape that half.
                grd_1.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                grd_1.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                // Star widths 1.5 : 6 : 1 : 2 sum to 10.5. At a width of 630, one star is 60, so
                // the columns are 90, 360, 60 and 120 wide.
                grd_1.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.5, GridUnitType.Star) });
                grd_1.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(6, GridUnitType.Star) });
                grd_1.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grd_1.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });

                // lbl_seq, lbl_item and lbl_timestamp all sit hidden in column 0. They keep
                // od_seq, od_id and od_timestamp on the row without taking visible space.
                Grid.SetRow(lbl_seq, 0);
                Grid.SetColumn(lbl_seq, 0);
                lbl_seq.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                lbl_seq.HorizontalTextAlignment = TextAlignment.Start;
                lbl_seq.IsVisible = false;
                lbl_seq.SetBinding(Label.TextProperty, new Binding("od_seq"));
                lbl_seq.TextColor = Color.Blue;
                lbl_seq.VerticalTextAlignment = TextAlignment.Center;
                grd_1.Children.Add(lbl_seq);

                Grid.SetRow(lbl_item, 0);
                Grid.SetColumn(lbl_item, 0);
                lbl_item.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                lbl_item.HorizontalTextAlignment = TextAlignment.Start;
                lbl_item.IsVisible = false;
                lbl_item.SetBinding(Label.TextProperty, new Binding("od_id"));
                lbl_item.TextColor = Color.Blue;
                lbl_item.VerticalTextAlignment = TextAlignment.Center;
                // The recognizer is attached to a hidden label, so it only receives taps if
                // IsVisible is later set to true.
                TapGestureRecognizer itemTap = new TapGestureRecognizer();
                itemTap.Tapped += new EventHandler(root.lbl_item_Tapped);
                lbl_item.GestureRecognizers.Add(itemTap);
                grd_1.Children.Add(lbl_item);

                Grid.SetRow(lbl_desc, 0);
                Grid.SetColumn(lbl_desc, 0);
                // Spanning columns 0 and 1 gives the description 7.5 of the 10.5 stars.
                // CharacterWrap breaks long text at any character instead of truncating it.
                Grid.SetColumnSpan(lbl_desc, 2);
                lbl_desc.FontAttributes = FontAttributes.Bold;
                lbl_desc.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
                lbl_desc.HorizontalOptions = LayoutOptions.FillAndExpand;
                lbl_desc.HorizontalTextAlignment = TextAlignment.Start;
                lbl_desc.IsVisible = true;
                lbl_desc.LineBreakMode = LineBreakMode.CharacterWrap;
                lbl_desc.SetBinding(Label.TextProperty, new Binding("od_desc2"));
                lbl_desc.VerticalTextAlignment = TextAlignment.Center;
                TapGestureRecognizer descTap = new TapGestureRecognizer();
                descTap.Tapped += new EventHandler(root.lbl_desc_Tapped);
                lbl_desc.GestureRecognizers.Add(descTap);
                grd_1.Children.Add(lbl_desc);

                Grid.SetRow(lbl_timestamp, 0);
                Grid.SetColumn(lbl_timestamp, 0);
                Grid.SetColumnSpan(lbl_timestamp, 2);
                lbl_timestamp.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                lbl_timestamp.HorizontalTextAlignment = TextAlignment.Start;
                lbl_timestamp.IsVisible = false;
                lbl_timestamp.SetBinding(Label.TextProperty, new Binding("od_timestamp"));
                lbl_timestamp.TextColor = Color.Blue;
                lbl_timestamp.VerticalTextAlignment = TextAlignment.Center;
                grd_1.Children.Add(lbl_timestamp);

                Grid.SetRow(lbl_onhand, 0);
                Grid.SetColumn(lbl_onhand, 2);
                lbl_onhand.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                lbl_onhand.HorizontalOptions = LayoutOptions.End;
                lbl_onhand.HorizontalTextAlignment = TextAlignment.End;
                // F0 rounds to a whole number, for example 12.6 shows as "13". The text colour
                // also comes from the bound line through od_color.
                lbl_onhand.SetBinding(Label.TextProperty, new Binding("od_onhand", stringFormat: "{0:F0}"));
                lbl_onhand.SetBinding(Label.TextColorProperty, new Binding("od_color"));
                lbl_onhand.VerticalTextAlignment = TextAlignment.Center;
                grd_1.Children.Add(lbl_onhand);

                Grid.SetRow(txt_pri, 0);
                Grid.SetColumn(txt_pri, 3);
                txt_pri.Margin = new Thickness(0.0, 0.0, 5.0, 0.0);
                txt_pri.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                txt_pri.HorizontalOptions = LayoutOptions.End;
                txt_pri.HorizontalTextAlignment = TextAlignment.End;
                txt_pri.IsVisible = false;
                // txt_pri shares column 3 with txt_pric and stays hidden. It keeps the same od_pri
                // value in fixed two-decimal form, for example 12.5 as "12.50".
                txt_pri.SetBinding(Label.TextProperty, new Binding("od_pri", stringFormat: "{0:F2}"));
                txt_pri.VerticalTextAlignment = TextAlignment.Center;
                grd_1.Children.Add(txt_pri);

                Grid.SetRow(txt_pric, 0);
                Grid.SetColumn(txt_pric, 3);
                txt_pric.Margin = new Thickness(0.0, 0.0, 5.0, 0.0);
                txt_pric.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                txt_pric.HorizontalOptions = LayoutOptions.End;
                txt_pric.HorizontalTextAlignment = TextAlignment.End;
                // C2 formats od_pri as currency in the current culture, for example 12.5 becomes
                // "$12.50" under en-US.
                txt_pric.SetBinding(Label.TextProperty, new Binding("od_pri", stringFormat: "{0:C2}"));
                txt_pric.VerticalTextAlignment = TextAlignment.Center;
                TapGestureRecognizer priceTap = new TapGestureRecognizer();
                // The tap's CommandParameter is the line amount od_damt, not the id, so
                // lbl_price_Tapped can read the amount from the recognizer that raised the event.
                priceTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("od_damt"));
                priceTap.Tapped += new EventHandler(root.lbl_price_Tapped);
                txt_pric.GestureRecognizers.Add(priceTap);
                grd_1.Children.Add(txt_pric);

                // The nested grid fills the whole second row by spanning all four outer columns.
                Grid.SetRow(grd_2, 1);
                Grid.SetColumn(grd_2, 0);
                Grid.SetColumnSpan(grd_2, 4);
                grd_2.Margin = new Thickness(0.0);
                grd_2.Padding = new Thickness(0.0, 0.0, 0.0, 10.0);
                // Carries the same od_id as grd_1, so a handler whose sender's parent is grd_2 can
                // also identify the line.
                grd_2.SetBinding(Element.ClassIdProperty, new Binding("od_id"));
                grd_2.ColumnSpacing = 0.0;
                grd_2.RowSpacing = 0.0;
                grd_2.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
                // Six star columns summing to 4.6. At a width of 460, one star is 100, giving 70,
                // 50, 70, 70, 100 and 100.
                grd_2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.7, GridUnitType.Star) });
                grd_2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) });
                grd_2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.7, GridUnitType.Star) });
                grd_2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.7, GridUnitType.Star) });
                grd_2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grd_2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                // Hidden copy of od_id inside the inner grid. It shares column 0 with btn_Plus and
                // takes no visible space.
                Grid.SetRow(txt_item, 0);
                Grid.SetColumn(txt_item, 0);
                txt_item.IsVisible = false;
                txt_item.SetBinding(Label.TextProperty, new Binding("od_id"));
                grd_2.Children.Add(txt_item);

                Grid.SetRow(btn_Plus, 0);
                Grid.SetColumn(btn_Plus, 0);
                btn_Plus.BackgroundColor = Color.White;
                // The handler is wired through Clicked, not a Command. The bound CommandParameter
                // is still set, so btn_Plus_Clicked can read the line id from the sending button.
                btn_Plus.Clicked += new EventHandler(root.btn_Plus_Clicked);
                btn_Plus.SetBinding(Button.CommandParameterProperty, new Binding("od_id"));
                btn_Plus.FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Button));
                btn_Plus.HorizontalOptions = LayoutOptions.CenterAndExpand;
                // The icon is drawn from a glyph in the font family named "Material-Icon". That
                // font must be available to the app for the glyph to render.
                btn_Plus.ImageSource = new FontImageSource
                {
                    FontFamily = "Material-Icon",
                    Glyph = "\uDB82\uDDDC",
                    Size = 45.0,
                    Color = Color.Blue
                };
                grd_2.Children.Add(btn_Plus);

                Grid.SetRow(txt_qty, 0);
                Grid.SetColumn(txt_qty, 1);
                txt_qty.Margin = new Thickness(0.0, 0.0, 5.0, 0.0);
                txt_qty.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                txt_qty.HorizontalTextAlignment = TextAlignment.Center;
                // Quantity is shown as a whole number with F0, so a fractional od_qty is rounded
                // for display only.
                txt_qty.SetBinding(Label.TextProperty, new Binding("od_qty", stringFormat: "{0:F0}"));
                txt_qty.VerticalTextAlignment = TextAlignment.Center;
                TapGestureRecognizer qtyTap = new TapGestureRecognizer();
                // Tapping the quantity raises lbl_qty_Tapped. This recognizer has no
                // CommandParameter, so the handler has no bound value on the recognizer itself.
                qtyTap.Tapped += new EventHandler(root.lbl_qty_Tapped);
                txt_qty.GestureRecognizers.Add(qtyTap);
                grd_2.Children.Add(txt_qty);

                Grid.SetRow(btn_Minus, 0);
                Grid.SetColumn(btn_Minus, 2);
                btn_Minus.BackgroundColor = Color.White;
                // Wired the same way as btn_Plus, with od_id as the parameter, so both buttons
                // give their handlers the same line key.
                btn_Minus.Clicked += new EventHandler(root.btn_Minus_Clicked);
                btn_Minus.SetBinding(Button.CommandParameterProperty, new Binding("od_id"));
                btn_Minus.FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Button));
                btn_Minus.HorizontalOptions = LayoutOptions.CenterAndExpand;
                btn_Minus.ImageSource = new FontImageSource
                {
                    FontFamily = "Material-Icon",
                    Glyph = "\uDB82\uDDD6",
                    Size = 45.0,
                    Color = Color.Orange
                };
                grd_2.Children.Add(btn_Minus);

                Grid.SetRow(btn_Hist, 0);
                Grid.SetColumn(btn_Hist, 3);
                btn_Hist.BackgroundColor = Color.White;
                // Same wiring as the plus and minus buttons, with od_id as CommandParameter,
                // routed to btn_Hist_Clicked.
                btn_Hist.Clicked += new EventHandler(root.btn_Hist_Clicked);
                btn_Hist.SetBinding(Button.CommandParameterProperty, new Binding("od_id"));
                btn_Hist.FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Button));
                btn_Hist.HorizontalOptions = LayoutOptions.CenterAndExpand;
                btn_Hist.ImageSource = new FontImageSource
                {
                    FontFamily = "Material-Icon",
                    Glyph = "\uDB80\uDEDA",
                    Size = 45.0,
                    Color = Color.HotPink
                };
                grd_2.Children.Add(btn_Hist);

                txt_dept.Title = "Dept.";
                Grid.SetRow(txt_dept, 0);
                Grid.SetColumn(txt_dept, 4);
                txt_dept.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Picker));
                // Each item in the picker's source is shown by its D_FULLDESC property, so the
                // items in od_dept must expose it.
                txt_dept.ItemDisplayBinding = new Binding("D_FULLDESC");
                // The choices come from the line's own od_dept collection, so different lines can
                // offer different departments.
                txt_dept.SetBinding(Picker.ItemsSourceProperty, new Binding("od_dept"));
                // The handler runs whenever the selected index changes, and the sender is this
                // row's picker.
                txt_dept.SelectedIndexChanged += new EventHandler(root.txt_dept_SelectedIndexChanged);
                txt_dept.TitleColor = Color.Red;
                grd_2.Children.Add(txt_dept);

                Grid.SetRow(lbl_damt, 0);
                Grid.SetColumn(lbl_damt, 5);
                lbl_damt.Margin = new Thickness(0.0, 0.0, 5.0, 0.0);
                lbl_damt.FontAttributes = FontAttributes.Bold;
                lbl_damt.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                lbl_damt.HorizontalTextAlignment = TextAlignment.End;
                // The line amount uses currency format like txt_pric and is also the value that
                // priceTap passes as its parameter.
                lbl_damt.SetBinding(Label.TextProperty, new Binding("od_damt", stringFormat: "{0:C2}"));
                lbl_damt.TextColor = Color.Green;
                lbl_damt.VerticalTextAlignment = TextAlignment.Center;
                grd_2.Children.Add(lbl_damt);

                // grd_2 is added to grd_1 after all its children, and its row was already set to 1
                // by Grid.SetRow.
                grd_1.Children.Add(grd_2);
                // The outer grid becomes the cell's content. The cell goes back to the caller
                // without a BindingContext, which the list sets for each row.
                cell.View = grd_1;
                return cell;
            }
        }
    }
}
