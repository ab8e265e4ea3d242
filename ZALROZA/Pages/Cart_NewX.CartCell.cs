/*
 * Builds, in code, the row templates for three list views on the cart page. The constructor sets
 * each list's ItemTemplate: order lines come from an OrderLineCell that holds this page as root,
 * cart items from CreateCartItemCell, history rows from CreateHistoryCell. A cart row is a swipe
 * view with Edit and Delete actions around a seven-column grid. The grid holds labels bound to
 * fields of the row's item and a hidden remove button that carries the item's i_num.
 */
using Xamarin.CommunityToolkit.UI.Views;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ZALROZA.Models;

namespace ZALROZA.Pages
{
    public partial class Cart_NewX : ContentPage
    {
        public Cart_NewX()
        {
            InitializeComponent();
            // The template calls LoadDataTemplate on this one OrderLineCell instance for every
            // row, so all order line rows share the same root, which the initializer sets before
            // any row is built.
            ItemListView.ItemTemplate = new DataTemplate(new OrderLineCell { root = this }.LoadDataTemplate);
            CartListView.ItemTemplate = new DataTemplate(CreateCartItemCell);
            detHistoryView.ItemTemplate = new DataTemplate(CreateHistoryCell);
        }

        /// <summary>The page whose handlers each order line row that OrderLineCell builds is wired to.</summary>
        private sealed partial class OrderLineCell
        {
            /// <summary>
            /// Internal so the page's constructor can set it in the object initializer.
            /// </summary>
            internal Cart_NewX root;
        }

        /// <summary>
        /// The template calls this once per row, so each row gets its own swipe items, grid and
        /// handler subscriptions.
        /// </summary>
        private ViewCell CreateCartItemCell()
        {
            var editSwipeItem = new SwipeItem
            {
                StyleId = "EditSwipeItem",
                BackgroundColor = Color.Red,
                Text = "Edit"
            };
            editSwipeItem.Invoked += EditSwipeItem_Invoked;

            // Both items go into LeftItems, so they are revealed from the left edge of the row.
            var deleteSwipeItem = new SwipeItem
            {
                StyleId = "DeleteSwipeItem",
                BackgroundColor = Color.Red,
                Text = "Delete"
            };
            deleteSwipeItem.Invoked += DeleteSwipeItem_Invoked;

            var swipeItems = new SwipeItems();
            swipeItems.Add(editSwipeItem);
            swipeItems.Add(deleteSwipeItem);

            var grid = new Grid
            {
                Margin = new Thickness(0, 0, 0, 0),
                Padding = new Thickness(0)
            };
            // One star row fills the cell height, so every child placed in row 0 is centred
            // vertically in the full row.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            // The star weights 1, 2.5, 0.7, 0.8, 1.2 and 1.5 add up to 7.7, so this description
            // column gets 2.5/7.7, about 32% of the row width.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2.5, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.7, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.8, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.2, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.5, GridUnitType.Star) });
            // Column 6 has a fixed width of 0, so the remove button placed there takes no space
            // even if IsVisible is turned on.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0) });

            grid.Children.Add(CreateCartLabel(0, NamedSize.Small, TextAlignment.Start, "i_item", null, new Thickness(0, 0, 0, 0)));
            grid.Children.Add(CreateCartLabel(1, NamedSize.Micro, TextAlignment.Start, "i_desc1", null, new Thickness(0, 0, 0, 0)));
            grid.Children.Add(CreateCartLabel(2, NamedSize.Small, TextAlignment.Start, "i_dept", null, new Thickness(0, 0, 0, 0)));
            grid.Children.Add(CreateCartLabel(3, NamedSize.Small, TextAlignment.End, "i_qty", null, new Thickness(0, 0, 0, 0)));
            // "{0:C2}" formats the value as currency with two decimals in the current culture,
            // e.g. 12.5 as 12.50 with the culture's symbol.
            grid.Children.Add(CreateCartLabel(4, NamedSize.Small, TextAlignment.End, "i_pri", "{0:C2}", new Thickness(0, 0, 0, 0)));
            // The 5-unit right margin keeps the amount off the removeButton column and the row's
            // edge.
            grid.Children.Add(CreateCartLabel(5, NamedSize.Small, TextAlignment.End, "i_damt", "{0:C2}", new Thickness(0, 0, 5, 0)));

            var removeButton = new Button
            {
                StyleId = "btn_remove_item",
                BackgroundColor = Color.Transparent,
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Button)),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                ImageSource = new FontImageSource
                {
                    FontFamily = "Material-Icon",
                    Glyph = "\uDB82\uDE7A",
                    Size = 30,
                    Color = Color.Red
                },
                IsVisible = false
            };
            Grid.SetRow(removeButton, 0);
            Grid.SetColumn(removeButton, 6);
            removeButton.Clicked += btn_remove_item_Clicked;
            // The button's CommandParameter follows the row item's i_num, so
            // btn_remove_item_Clicked can read which item the clicked button belongs to.
            removeButton.SetBinding(Button.CommandParameterProperty, new Binding("i_num"));
            grid.Children.Add(removeButton);

            var stack = new StackLayout
            {
                Padding = new Thickness(3)
            };
            stack.Children.Add(grid);

            var swipeView = new SwipeView
            {
                LeftItems = swipeItems,
                Content = stack
            };

            return new ViewCell
            {
                View = swipeView
            };
        }

        /// <summary>
        /// A null stringFormat shows the bound value unformatted.
        /// </summary>
        private static Label CreateCartLabel(int column, NamedSize fontSize, TextAlignment horizontalAlignment, string path, string stringFormat, Thickness margin)
        {
            var label = new Label
            {
                Margin = margin,
                Padding = new Thickness(0),
                FontSize = Device.GetNamedSize(fontSize, typeof(Label)),
                HorizontalTextAlignment = horizontalAlignment,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(label, 0);
            Grid.SetColumn(label, column);
            // The binding has no explicit source, so it resolves path against the cell's
            // BindingContext, the row's item.
            label.SetBinding(Label.TextProperty, new Binding(path, stringFormat: stringFormat));
            return label;
        }
    }
}
