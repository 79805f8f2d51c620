using Acr.UserDialogs;
using BRINOREL.Helpers;
using BRINOREL.Resources;
using BRINOREL.RestService;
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
    public partial class DetailsEmailPage : ContentPage
    {
        private DetailsEmailViewModel viewModel;
        private string urlBrowser = string.Empty;
        public DetailsEmailPage()
        {
            InitializeComponent();
            viewModel = new DetailsEmailViewModel();
            BindingContext = viewModel;
        }

        private async void BotonAtras_Clicked(object sender, EventArgs e)
        {
            // Cleared before navigating back, so the inbox has no stale messages to show when it
            // appears again.
            Session.InboxMessages = null;
            await Shell.Current.GoToAsync("..");
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true swallows the hardware back button, so the page can only be left
            // through the on-screen back button, which also clears the inbox session data.
            return true;
        }

        protected override void OnAppearing()
        {
            viewModel.EstaNavegando = false;
            base.OnAppearing();
        }

        private async void BotonResponder_Clicked(object sender, EventArgs e)
        {
            // EstaNavegando blocks a second tap from pushing a second reply page; it is reset in
            // OnAppearing. On iOS the check is bypassed, so repeated taps there can push more than
            // one page.
            if (!viewModel.EstaNavegando || Device.RuntimePlatform == "iOS")
            {
                viewModel.EstaNavegando = true;
                Session.Recipients = await DependencyService.Get<IMensaPrivoliaApi>().AvailableRecipientsAsync(Session.Instance.instance);
                await Application.Current.MainPage.Navigation.PushModalAsync(new NewEmailPage());
            }
        }

        private void BotonOpenLink_Clicked(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == "Android")
            {
                var button = (Button)sender;
                var itemUrl = button.CommandParameter;
                // Kept so BotonAbrirNavegador can open the same link from the popup;
                // BotonCerrarLink empties it again.
                urlBrowser = (string)itemUrl;

                viewModel.SetWebView((string)itemUrl);
                // On Android the link opens in the browser directly instead of the popup.
                Browser.OpenAsync(viewModel.WebView, BrowserLaunchMode.SystemPreferred);
            }
            else
            {
                var button = (Button)sender;
                var itemUrl = button.CommandParameter;
                urlBrowser = (string)itemUrl;

                viewModel.SetWebView((string)itemUrl);
                Modal_WebView.IsOpen = true;
            }
        }

        private async void BotonOpenImage_Clicked(object sender, EventArgs e)
        {
            try
            {
                var button = (Button)sender;
                var itemUrl = button.CommandParameter;
                // Only the path part before any '?' is kept, and its last '/' segment is taken as
                // the object key. A URL like ".../folder/photo.jpg?X=1" yields "photo.jpg"; a URL
                // ending in '/' yields an empty key.
                string[] LinkSplited = ((string)itemUrl).Split('?').ToList().FirstOrDefault().Split('/');
                string FileName = LinkSplited.LastOrDefault();
                var url60s = AWS3Service.GeneratePreSignedURL(FileName);

                await Browser.OpenAsync(url60s, BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception)
            {
                UserDialogs.Instance.Toast(Resources.Resources.Error_AbrirImagenMensaje);
            }
        }

        private async void BotonDeleteMail_Clicked(object sender, EventArgs e)
        {
            var Respuesta = await Application.Current.MainPage.DisplayAlert("¿Proceder con la acción?", "Esto eliminará el mensaje de tu buzón de entrada.", "Aceptar", "Cancelar");
            if(Respuesta)
            {
                // Disposing the loading dialog hides it once the delete finishes. The page only
                // navigates back if the delete returned true; otherwise the user stays here.
                using (UserDialogs.Instance.Loading(Resources.Resources.Cargando, null, null, true, MaskType.Black))
                {
                    if (await viewModel.DeleteMail())
                        await Shell.Current.GoToAsync("..");
                }
            }
        }

        private void BotonCerrarLink_Clicked(object sender, EventArgs e)
        {
            urlBrowser = string.Empty;
            Modal_WebView.IsOpen = false;
        }

        private async void BotonAbrirNavegador_Clicked(object sender, EventArgs e)
        {
            try
            {
                await Browser.OpenAsync(urlBrowser);
            }
            catch (Exception)
            {
                UserDialogs.Instance.Toast(Resources.Resources.Error_AbrirLinkMensaje);
            }
        }
    }
}
