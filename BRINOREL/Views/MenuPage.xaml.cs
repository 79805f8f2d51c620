/*
 * Binds the page to a MenuViewModel, initializes it each time the page appears and swaps in a
 * fresh one when it disappears. A button opens the view model's MenuUrl in the browser.
 */
using BRINOREL.ViewModels;
using System;
using Xamarin.CommunityToolkit.Effects;
using Acr.UserDialogs;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BRINOREL.Resources;

namespace BRINOREL.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPage : ContentPage
    {
        MenuViewModel viewModel;
        public MenuPage()
        {
            InitializeComponent();
            viewModel = new MenuViewModel();
            BindingContext = viewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            viewModel.Initialize();
        }

        protected override void OnDisappearing()
        {
            // The replacement means the next appearance initializes a new instance rather than
            // reusing earlier state.
            viewModel = new MenuViewModel();
            BindingContext = viewModel;
        }


        private async void BotonAbrirNavegador_Clicked(object sender, EventArgs e)
        {
            try
            {
                await Browser.OpenAsync(viewModel.MenuUrl);
            }
            catch (Exception)
            {
                // Any failure to open the link becomes a localized toast. The handler is async
                // void, so nothing above it could catch the exception.
                UserDialogs.Instance.Toast(BRINOREL.Resources.Resources.Error_AbrirLinkMensaje);
            }
        }
    }
}
