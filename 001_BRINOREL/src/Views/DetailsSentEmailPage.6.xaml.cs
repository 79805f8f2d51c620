using BRINOREL.ViewModels;


using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BRINOREL.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailsSentEmailPage : ContentPage
    {
        public DetailsSentEmailPage()
        {
            InitializeComponent();
            // The view model is set on every Appearing, not once in the constructor, so returning
            // to the page reloads the current result's HTML.
            this.Appearing += (sender, args) => ((DetailsSentEmailViewModel)this.BindingContext).WebView = DetailsSentEmail.Result.Html;
        }
    }
}
