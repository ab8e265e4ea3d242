// Stand-in for Xamarin.CommunityToolkit's popups: a Popup<T> that XAML can declare, and
// INavigation.ShowPopupAsync, which hands the popup to the host (the phone stand-in listens on
// MessagingCenter, as a renderer would) and waits for its result.
using System;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.UI.Views")]

namespace Xamarin.CommunityToolkit.UI.Views
{
    [ContentProperty(nameof(Content))]
    public abstract class BasePopup : VisualElement
    {
        public const string ShowSignalName = "Xamarin.CommunityToolkit.ShowPopup";

        View content;

        public View Content
        {
            get => content;
            set
            {
                content = value;
                content.Parent = this;
            }
        }

        public Size Size { get; set; }

        public event EventHandler Dismissed;

        protected void OnDismissed() => Dismissed?.Invoke(this, EventArgs.Empty);

        /// <summary>What the host calls on a tap outside the popup.</summary>
        public abstract void LightDismiss();

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (content != null)
                SetInheritedBindingContext(content, BindingContext);
        }
    }

    public class Popup<T> : BasePopup
    {
        readonly TaskCompletionSource<T> result = new TaskCompletionSource<T>();

        public Task<T> Result => result.Task;

        public void Dismiss(T value)
        {
            if (result.TrySetResult(value))
                OnDismissed();
        }

        protected virtual T GetLightDismissResult() => default;

        public override void LightDismiss() => Dismiss(GetLightDismissResult());
    }
}

namespace Xamarin.CommunityToolkit.Extensions
{
    public static class NavigationExtensions
    {
        public static Task<T> ShowPopupAsync<T>(this INavigation navigation, Popup<T> popup)
        {
            MessagingCenter.Send<BasePopup>(popup, BasePopup.ShowSignalName);
            return popup.Result;
        }
    }
}
