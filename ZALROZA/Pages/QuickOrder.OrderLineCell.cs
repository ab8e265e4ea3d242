/*
 * Builds one list-row template for the quick-order page: a ViewCell whose controls bind to an
 * order line's od_* properties and route taps and clicks to the page's handlers. The outer grid
 * has two rows. The top row shows description, on-hand and price. The bottom row holds a nested
 * grid with department text, quantity buttons, a quantity label, a history button and an amount.
 * Each call creates a fresh NameScope, and every named control is registered in it through
 * RegisterName, so handlers can find a row's controls by the same names in every row.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ZALROZA.Pages
{
    public partial class QuickOrder : ContentPage
    {
        /// <summary>
        /// Fonts, grids, labels and buttons are all created here. Nothing binds until the list
        /// assigns the cell's BindingContext, so every binding path resolves against that row's
        /// item.
        /// </summary>
        private ViewCell CreateOrderLineCell()
        {
            // Sizes are read once and reused by every control below. micro is measured for Button
            // because it only sizes the three buttons.
            double medium = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
            double small = Device.GetNamedSize(NamedSize.Small, typeof(Label));
            double micro = Device.GetNamedSize(NamedSize.Micro, typeof(Button));

            var cell = new ViewCell();
            // A new scope per cell is needed because the names below repeat in every row.
            // Registering a name twice in one scope would fail.
            var nameScope = new NameScope();
            NameScope.SetNameScope(cell, nameScope);

            // The cell's root grid. Its star columns total 10, so they get 15%, 50%, 15% and 20%
            // of the width.
            var grd1 = new Grid
            {
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                ColumnSpacing = 0,
                RowSpacing = 0
            };
            // The outer grid carries the line's od_id as ClassId, so code holding the grid can
            // tell which line it belongs to.
            grd1.SetBinding(Element.ClassIdProperty, "od_id");
            // The two star rows share the height that grd2's fixed 40-unit row and bottom padding
            // leave, because grd2 sits in row 1.
            grd1.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            grd1.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            grd1.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.5, GridUnitType.Star) });
            grd1.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
            grd1.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.5, GridUnitType.Star) });
            grd1.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            RegisterName(nameScope, "grd_1", grd1);

            // Hidden, yet still bound and registered, so its text stays available by name. It
            // shares cell 0,0 with the description and timestamp labels.
            var lblItem = new Label
            {
                FontSize = medium,
                IsVisible = false,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.Blue
            };
            Grid.SetRow(lblItem, 0);
            Grid.SetColumn(lblItem, 0);
            lblItem.SetBinding(Label.TextProperty, "od_id");
            var itemTap = new TapGestureRecognizer();
            itemTap.Tapped += lbl_item_Tapped;
            lblItem.GestureRecognizers.Add(itemTap);
            RegisterName(nameScope, "lbl_item", lblItem);
            grd1.Children.Add(lblItem);

            // Spans columns 0 and 1, 65% of the width, and wraps by character. It gets no name, so
            // it is reachable only through its tap.
            var lblDesc = new Label
            {
                FontSize = small,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                LineBreakMode = LineBreakMode.CharacterWrap,
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetRow(lblDesc, 0);
            Grid.SetColumn(lblDesc, 0);
            Grid.SetColumnSpan(lblDesc, 2);
            lblDesc.SetBinding(Label.TextProperty, "od_desc2");
            var descTap = new TapGestureRecognizer();
            descTap.Tapped += lbl_desc_Tapped;
            lblDesc.GestureRecognizers.Add(descTap);
            grd1.Children.Add(lblDesc);

            // Hidden and overlapping the description. It keeps od_timestamp readable by name
            // without taking layout space.
            var lblTimestamp = new Label
            {
                FontSize = medium,
                IsVisible = false,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.Blue
            };
            Grid.SetRow(lblTimestamp, 0);
            Grid.SetColumn(lblTimestamp, 0);
            Grid.SetColumnSpan(lblTimestamp, 2);
            lblTimestamp.SetBinding(Label.TextProperty, "od_timestamp");
            RegisterName(nameScope, "lbl_timestamp", lblTimestamp);
            grd1.Children.Add(lblTimestamp);

            // Not registered, so it is reachable only through its bindings. Its text colour comes
            // from the bound item.
            var lblOnHand = new Label
            {
                FontSize = medium,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetRow(lblOnHand, 0);
            Grid.SetColumn(lblOnHand, 2);
            // F0 rounds to a whole number, so an od_onhand of 12.6 shows "13".
            lblOnHand.SetBinding(Label.TextProperty, "od_onhand", stringFormat: "{0:F0}");
            // od_color must yield a Color, or the binding cannot apply it.
            lblOnHand.SetBinding(Label.TextColorProperty, "od_color");
            grd1.Children.Add(lblOnHand);

            // Hidden twin of txtPric in the same cell. It binds the same od_pri but with F2, so
            // 12.5 reads "12.50" with no currency symbol.
            var txtPri = new Label
            {
                FontSize = medium,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, 5, 0),
                IsVisible = false
            };
            Grid.SetRow(txtPri, 0);
            Grid.SetColumn(txtPri, 3);
            txtPri.SetBinding(Label.TextProperty, "od_pri", stringFormat: "{0:F2}");
            RegisterName(nameScope, "txt_pri", txtPri);
            grd1.Children.Add(txtPri);

            var txtPric = new Label
            {
                FontSize = medium,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, 5, 0)
            };
            Grid.SetRow(txtPric, 0);
            Grid.SetColumn(txtPric, 3);
            // C2 uses the current culture's currency format, so 12.5 shows as "$12.50" under
            // en-US.
            txtPric.SetBinding(Label.TextProperty, "od_pri", stringFormat: "{0:C2}");
            var priceTap = new TapGestureRecognizer();
            priceTap.Tapped += lbl_price_Tapped;
            // The tap's CommandParameter reaches lbl_price_Tapped as the TappedEventArgs
            // Parameter, here the line's od_damt rather than its price.
            priceTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "od_damt");
            txtPric.GestureRecognizers.Add(priceTap);
            RegisterName(nameScope, "txt_pric", txtPric);
            grd1.Children.Add(txtPric);

            // The bottom padding of 10 separates one row's controls from the next row.
            var grd2 = new Grid
            {
                Padding = new Thickness(0, 0, 0, 10),
                Margin = new Thickness(0),
                ColumnSpacing = 0,
                RowSpacing = 0
            };
            Grid.SetRow(grd2, 1);
            Grid.SetColumn(grd2, 0);
            // Spanning all four outer columns gives the inner grid the full row width for its own
            // columns.
            Grid.SetColumnSpan(grd2, 4);
            grd2.SetBinding(Element.ClassIdProperty, "od_id");
            // A fixed 40-unit row keeps the button strip the same height on every row, whatever
            // the font size.
            grd2.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            // These column stars total 3.8, so column 0 gets about 26%, column 2 about 8%, and
            // columns 1, 3 and 4 about 13% each.
            grd2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grd2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) });
            grd2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.3, GridUnitType.Star) });
            grd2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) });
            grd2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) });
            grd2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            RegisterName(nameScope, "grd_2", grd2);

            // Invisible carrier of od_id inside grd2, registered as txt_item.
            var txtItem = new Label { IsVisible = false };
            Grid.SetRow(txtItem, 0);
            Grid.SetColumn(txtItem, 0);
            txtItem.SetBinding(Label.TextProperty, "od_id");
            RegisterName(nameScope, "txt_item", txtItem);
            grd2.Children.Add(txtItem);

            // txt_dept, txt_deptdiscP and txt_dept_n all sit in column 0. The first two start
            // hidden, so only txt_dept_n shows until code changes IsVisible.
            var txtDept = new Label
            {
                FontSize = medium,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 0, 5, 0),
                TextColor = Color.Green,
                FontAttributes = FontAttributes.Bold,
                IsVisible = false
            };
            Grid.SetRow(txtDept, 0);
            Grid.SetColumn(txtDept, 0);
            txtDept.SetBinding(Label.TextProperty, "od_selectedDept");
            RegisterName(nameScope, "txt_dept", txtDept);
            grd2.Children.Add(txtDept);

            var txtDeptDiscP = new Label
            {
                FontSize = medium,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 0, 5, 0),
                TextColor = Color.Green,
                FontAttributes = FontAttributes.None,
                IsVisible = false
            };
            Grid.SetRow(txtDeptDiscP, 0);
            Grid.SetColumn(txtDeptDiscP, 0);
            // F2 gives two decimals, so 5 shows "5.00".
            txtDeptDiscP.SetBinding(Label.TextProperty, "od_deptdiscP", stringFormat: "{0:F2}");
            RegisterName(nameScope, "txt_deptdiscP", txtDeptDiscP);
            grd2.Children.Add(txtDeptDiscP);

            var txtDeptN = new Label
            {
                FontSize = medium,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 0, 5, 0),
                TextColor = Color.Green,
                FontAttributes = FontAttributes.None
            };
            Grid.SetRow(txtDeptN, 0);
            Grid.SetColumn(txtDeptN, 0);
            txtDeptN.SetBinding(Label.TextProperty, "od_selectedDept_n");
            RegisterName(nameScope, "txt_dept_n", txtDeptN);
            grd2.Children.Add(txtDeptN);

            // The icon comes from CreateIcon at a fixed size of 45, so the micro FontSize does not
            // set the icon's size.
            var btnPlus = new Button
            {
                BackgroundColor = Color.White,
                FontSize = micro,
                ImageSource = CreateIcon("\uDB82\uDDDC", Color.Blue),
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(btnPlus, 0);
            Grid.SetColumn(btnPlus, 1);
            // Plus, minus and history buttons all pass od_id as their parameter; plus and minus
            // change the button's binding context, the row's own line.
            btnPlus.SetBinding(Button.CommandParameterProperty, "od_id");
            btnPlus.Clicked += btn_Plus_Clicked;
            RegisterName(nameScope, "btn_Plus", btnPlus);
            grd2.Children.Add(btnPlus);

            var txtQty = new Label
            {
                FontSize = medium,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 0, 5, 0)
            };
            Grid.SetRow(txtQty, 0);
            Grid.SetColumn(txtQty, 2);
            // F0 shows a quantity of 3.0 as "3". The label also takes taps, so quantity can be
            // acted on besides the buttons.
            txtQty.SetBinding(Label.TextProperty, "od_qty", stringFormat: "{0:F0}");
            var qtyTap = new TapGestureRecognizer();
            qtyTap.Tapped += lbl_qty_Tapped;
            txtQty.GestureRecognizers.Add(qtyTap);
            RegisterName(nameScope, "txt_qty", txtQty);
            grd2.Children.Add(txtQty);

            var btnMinus = new Button
            {
                BackgroundColor = Color.White,
                FontSize = micro,
                ImageSource = CreateIcon("\uDB82\uDDD6", Color.Orange),
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(btnMinus, 0);
            Grid.SetColumn(btnMinus, 3);
            btnMinus.SetBinding(Button.CommandParameterProperty, "od_id");
            btnMinus.Clicked += btn_Minus_Clicked;
            RegisterName(nameScope, "btn_Minus", btnMinus);
            grd2.Children.Add(btnMinus);

            var btnHist = new Button
            {
                BackgroundColor = Color.White,
                FontSize = micro,
                ImageSource = CreateIcon("\uDB80\uDEDA", Color.HotPink),
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(btnHist, 0);
            Grid.SetColumn(btnHist, 4);
            btnHist.SetBinding(Button.CommandParameterProperty, "od_id");
            btnHist.Clicked += btn_Hist_Clicked;
            RegisterName(nameScope, "btn_Hist", btnHist);
            grd2.Children.Add(btnHist);

            // Bold green amount in the last inner column, 26% of the width, aligned to the end.
            var lblDamt = new Label
            {
                FontSize = medium,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 0, 5, 0),
                TextColor = Color.Green,
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetRow(lblDamt, 0);
            Grid.SetColumn(lblDamt, 5);
            // Binds the same od_damt that the price tap passes as its parameter, so the figure
            // shown and the value tapped come from one property.
            lblDamt.SetBinding(Label.TextProperty, "od_damt", stringFormat: "{0:C2}");
            RegisterName(nameScope, "lbl_damt", lblDamt);
            grd2.Children.Add(lblDamt);

            // grd2 is added last, after its row and column span are set, then the whole tree
            // becomes the cell's view.
            grd1.Children.Add(grd2);
            cell.View = grd1;
            return cell;
        }

        /// <summary>
        /// Builds a font-glyph image source in the "Material-Icon" family with a fixed size of 45,
        /// tinted with the given colour. Each call returns a new instance.
        /// </summary>
        private static FontImageSource CreateIcon(string glyph, Color color)
        {
            return new FontImageSource
            {
                FontFamily = "Material-Icon",
                Glyph = glyph,
                Size = 45,
                Color = color
            };
        }

        private static void RegisterName(INameScope scope, string name, Element element)
        {
            // The name goes into the row's scope first. If that throws on a duplicate, StyleId is
            // left untouched.
            scope.RegisterName(name, element);
            // An element that already has a StyleId keeps it. Only unset ones take the registered
            // name.
            if (element.StyleId == null)
            {
                element.StyleId = name;
            }
        }
    }
}
