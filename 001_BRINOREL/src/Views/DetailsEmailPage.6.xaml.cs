using BRINOREL.Helpers;
using BRINOREL.Models;
using BRINOREL.ViewModels;
using Syncfusion.XForms.ComboBox;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BRINOREL.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailsEmailPage : ContentPage
    {
        /// <summary>
        /// Markup-defined elements and bindings exist only after InitializeComponent runs, so any
        /// later setup must follow it.
        /// </summary>
        public DetailsEmailPage()
        {
            InitializeComponent();
        }
    }
}
