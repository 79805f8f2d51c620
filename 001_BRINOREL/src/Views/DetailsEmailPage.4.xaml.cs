using BRINOREL.RestService.Responses;
using BRINOREL.ViewModels;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BRINOREL.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailsEmailPage : ContentPage
    {
        public DetailsEmailPage()
        {
            // Loads the XAML, including both link templates; nothing on the page exists before
            // this runs.
            InitializeComponent();
        }
    }
}
