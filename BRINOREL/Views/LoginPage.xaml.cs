/*
 * Login screen code-behind that binds a LoginViewModel, routes the forgotten-password button to
 * PasswordPage, and offers a biometric login. After a successful fingerprint check, the stored
 * password and region are joined with the typed user name, and the view model's login runs.
 */
using Newtonsoft.Json;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Plugin.FirebasePushNotification;
using BRINOREL.Models;
using BRINOREL.Resources;
using BRINOREL.Services;
using BRINOREL.ViewModels;
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace BRINOREL.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LoginPage : ContentPage
    {
        LoginViewModel viewModel;
        bool cerrarSesion = true;
        public LoginPage()
        {
            cerrarSesion = false;
            InitializeComponent();
            viewModel = new LoginViewModel(false);
            BindingContext = viewModel;
        }

        private void BotonOlvidePassword_Clicked(object sender, EventArgs e)
        {
            Shell.Current.GoToAsync(nameof(PasswordPage));
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

        }

        private async void BotonBiometria_Clicked(object sender, EventArgs e)
        {
            await ReadBiomethrics();

        }

        /// <summary>
        /// Any failed or cancelled authentication leaves the view model unchanged, because only an
        /// Authenticated result continues.
        /// </summary>
        private async Task ReadBiomethrics()
        {
            AuthenticationRequestConfiguration conf = new AuthenticationRequestConfiguration(BRINOREL.Resources.Resources.Autenticación, BRINOREL.Resources.Resources.MensajeBiometria);

            var result = await CrossFingerprint.Current.AuthenticateAsync(conf);

            if (result.Authenticated)
            {
                // Both secure storage reads are awaited before OnLoginClicked, so Pass and
                // RegionSelected are set when it runs.
                viewModel.Pass = await Xamarin.Essentials.SecureStorage.GetAsync("pass");
                // The user name comes from the entry field, not secure storage.
                viewModel.User = InputUserName.Text;
                viewModel.RegionSelected = await Xamarin.Essentials.SecureStorage.GetAsync("region");
                viewModel.OnLoginClicked();
            }
        }
        /// <summary>
        /// Returning true marks the back press as handled, so the back button cannot leave this
        /// page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
    }
}
