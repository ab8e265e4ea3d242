/*
 * Builds the visual template for one cart row on the quick-order page. Each row is a ViewCell
 * holding a SwipeView: swiping reveals Edit and Delete actions, and the content is a one-row grid
 * of labels plus a hidden remove button. CreateItemLabel makes each label and binds its text to a
 * property path. All bindings resolve against the cell's BindingContext, so the row shows
 * whichever item object that context is set to.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZALROZA.Pages
{
    public partial class QuickOrder : ContentPage
    {
        private ViewCell CreateCartItemCell()
        {
            var editSwipeItem = new SwipeItem
            {
                Text = "Edit",
                BackgroundColor = Color.Red,
                StyleId = "EditSwipeItem"
            };
            // Both swipe items share the red background and differ only in text, StyleId and
            // handler.
            editSwipeItem.Invoked += EditSwipeItem_Invoked;

            var deleteSwipeItem = new SwipeItem
            {
                Text = "Delete",
                BackgroundColor = Color.Red,
                StyleId = "DeleteSwipeItem"
            };
            deleteSwipeItem.Invoked += DeleteSwipeItem_Invoked;

            // Order of Add sets on-screen order, so Edit appears before Delete.
            var swipeItems = new SwipeItems();
            swipeItems.Add(editSwipeItem);
            swipeItems.Add(deleteSwipeItem);

            var grid = new Grid
            {
                Padding = new Thickness(0),
                Margin = new Thickness(0, 0, 0, 0)
            };
            // Column widths are star weights summing to 7.7, so each column takes weight/7.7 of
            // the width. For example, i_desc1 gets 2.5/7.7, about 32%, and i_item gets 1/7.7,
            // about 13%.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2.5, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.7, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.8, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.2, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.5, GridUnitType.Star) });
            // This last column has a fixed width of zero, so anything placed in it would not be
            // visible.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0) });

            grid.Children.Add(CreateItemLabel("i_item", null, 0, NamedSize.Small, TextAlignment.Start, new Thickness(0, 0, 0, 0)));
            grid.Children.Add(CreateItemLabel("i_desc1", null, 1, NamedSize.Micro, TextAlignment.Start, new Thickness(0, 0, 0, 0)));
            grid.Children.Add(CreateItemLabel("i_dept", null, 2, NamedSize.Small, TextAlignment.Start, new Thickness(0, 0, 0, 0)));
            grid.Children.Add(CreateItemLabel("i_qty", null, 3, NamedSize.Small, TextAlignment.End, new Thickness(0, 0, 0, 0)));
            // The C2 format renders the bound number as currency with two decimals in the current
            // culture, such as 3.5 becoming $3.50 under en-US.
            grid.Children.Add(CreateItemLabel("i_pri", "{0:C2}", 4, NamedSize.Small, TextAlignment.End, new Thickness(0, 0, 0, 0)));
            // Only this last label has a right margin of 5, which keeps the amount off the remove
            // button's column.
            grid.Children.Add(CreateItemLabel("i_damt", "{0:C2}", 5, NamedSize.Small, TextAlignment.End, new Thickness(0, 0, 5, 0)));

            var btn_remove_item = new Button
            {
                BackgroundColor = Color.Transparent,
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Button)),
                IsVisible = false,
                ImageSource = new FontImageSource
                {
                    FontFamily = "Material-Icon",
                    Glyph = "\uDB82\uDE7A",
                    Size = 30,
                    Color = Color.Red
                },
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                StyleId = "btn_remove_item"
            };
            // The button carries the row's i_num as its CommandParameter, so that value travels
            // with the button that raised Clicked.
            btn_remove_item.SetBinding(Button.CommandParameterProperty, new Binding("i_num"));
            Grid.SetRow(btn_remove_item, 0);
            Grid.SetColumn(btn_remove_item, 6);
            btn_remove_item.Clicked += btn_remove_item_Clicked;
            grid.Children.Add(btn_remove_item);

            var stack = new StackLayout
            {
                Padding = new Thickness(3)
            };
            stack.Children.Add(grid);

            // LeftItems are revealed by swiping from the left edge toward the right.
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

        private static Label CreateItemLabel(string path, string stringFormat, int column, NamedSize fontSize, TextAlignment horizontalAlignment, Thickness margin)
        {
            var label = new Label
            {
                FontSize = Device.GetNamedSize(fontSize, typeof(Label)),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = horizontalAlignment,
                Padding = new Thickness(0),
                Margin = margin
            };
            // With a null stringFormat the bound value is shown as plain text. The path is
            // relative to the label's inherited BindingContext.
            label.SetBinding(Label.TextProperty, new Binding(path, stringFormat: stringFormat));
            Grid.SetRow(label, 0);
            Grid.SetColumn(label, column);
            return label;
        }
    }
}
