using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using ZALROZA.Model;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace ZALROZA.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuickOrder : ContentPage
    {
        /// <summary>
        /// Partial class: the controls and layout come from the paired XAML file, compiled at build
        /// time.
        /// </summary>
        public QuickOrder()
        {
            // Builds the XAML layout; named elements stay null until this call returns.
            InitializeComponent();
        }
    }
}
