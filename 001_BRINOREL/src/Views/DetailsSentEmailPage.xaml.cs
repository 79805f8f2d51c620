using Acr.UserDialogs;
using BRINOREL.Helpers;
using BRINOREL.Resources;
using BRINOREL.Static;
using BRINOREL.ViewModels;
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BRINOREL.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailsSentEmailPage : ContentPage
    {
        DetailsSentEmailViewModel viewModel;
        private string urlBrowser = string.Empty;
        public DetailsSentEmailPage()
        {
            InitializeComponent();

            viewModel = new DetailsSentEmailViewModel();
            BindingContext = viewModel;
        }

        private async void BotonAtras_Clicked(System.Object sender, System.EventArgs e)
        {
            // The outbox in Session is cleared before the page navigates back.
            Session.OutboxMessages = null;

            await Shell.Current.GoToAsync("..");
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the hardware back press, so only BotonAtras leaves this
            // page.
            return true;
        }

        private void BotonOpenLink_Clicked(object sender, EventArgs e)
        {
            object commandParameter = ((Button)sender).CommandParameter;
            // Kept so the browser button opens the same link that the pop-up is showing.
            this.urlBrowser = (string)commandParameter;
            viewModel.SetWebView((string)commandParameter);
            Modal_WebView.IsOpen = true;
        }
        private async void BotonOpenImage_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The storage key is the last path segment with the query removed, so
                // "…/docs/photo.jpg?X-Amz-Expires=60" gives "photo.jpg". Any exception here,
                // including a null CommandParameter, ends in the toast below.
                await Xamarin.Essentials.Browser.OpenAsync(AWS3Service.GeneratePreSignedURL(((string)((Button)sender).CommandParameter).Split('?').ToList().FirstOrDefault().Split('/').LastOrDefault()), BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception)
            {
                UserDialogs.Instance.Toast($"No se puede abrir la imagen, inténtelo de nuevo más tarde");
            }
        }
        
        private void BotonCerrarLink_Clicked(object sender, EventArgs e)
        {
            // Once this is cleared, the browser button opens an empty string, and a failure there
            // shows the error toast.
            this.urlBrowser = String.Empty;
            Modal_WebView.IsOpen = false;
        }

        private async void BotonAbrirNavegador_Clicked(object sender, EventArgs e)
        {
            try
            {
                await Browser.OpenAsync(urlBrowser, BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception)
            {
                UserDialogs.Instance.Toast(BRINOREL.Resources.Resources.Error_AbrirLinkMensaje);
            }

        }
    }
}
