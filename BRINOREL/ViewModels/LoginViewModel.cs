/*
 * Signs a user in against the host of the chosen region and prepares the shared Session for the
 * inbox. The constructor fills the region names from Session.Regions and restores the saved user
 * and region from SecureStorage. It also decides whether to offer biometrics. OnLoginClicked
 * checks the fields and logs in through a Refit client. It then stores credentials and the push
 * token and loads the user's centre instances. Finally it picks the current instance and navigates
 * to the inbox. LoginAutomatic repeats that path with the credentials already stored.
 */
using System;
using System.Threading.Tasks;

using BRINOREL.RestService.Responses;
using BRINOREL.RestService;
using BRINOREL.Static;

using Xamarin.Forms;
using Xamarin.Essentials;
using Plugin.Fingerprint.Abstractions;
using Plugin.Fingerprint;
using System.Collections.Generic;
using System.Linq;
using BRINOREL.Models;
using BRINOREL.Interfaces;
using Acr.UserDialogs;

namespace BRINOREL.ViewModels
{
    /// <summary>
    /// Shell navigation can set PuedePasar from a query parameter of the same name; this class
    /// never reads it.
    /// </summary>
    [QueryProperty(nameof(PuedePasar), nameof(PuedePasar))]
    public class LoginViewModel : BaseViewModel
    {
        private string user;
        private string pass;
        private bool showBiometrics;
        private string notificationToken = string.Empty;

        /// <summary>
        /// Stays null until the constructor assigns Regions. The Regions getter returns a fresh
        /// list copy on every read.
        /// </summary>
        private IEnumerable<string> regions;
        private string regionSelected;
        private string version;

        private int puedePasar;

        public int PuedePasar
        {
            get { return puedePasar; }
            set { puedePasar = value; }
        }

        public string RegionSelected
        {
            get => regionSelected;
            set => SetProperty(ref regionSelected, value);
        }

        public List<string> Regions
        {
            get => regions.ToList();
            set => SetProperty(ref regions, value);
        }

        public string User
        {
            get => user;
            set => SetProperty(ref user, value);
        }

        public string Pass
        {
            get => pass;
            set => SetProperty(ref pass, value);
        }
        public bool ShowBiometrics
        {
            get => showBiometrics;
            set => SetProperty(ref showBiometrics, value);
        }

        public string Version
        {
            get => version;
            set => SetProperty(ref version, value);
        }


        public Command LoginCommand { get; }

        /// <summary>
        /// When isLoged is true, the stored region is not restored and biometrics stay hidden; only
        /// the user name is reloaded.
        /// </summary>
        public LoginViewModel(bool isLoged = false)
        {
            LoginCommand = new Command(OnLoginClicked);
            // Requires Session.Regions to be filled before this view model is built.
            Regions = Session.Regions.Select(r => r.name).ToList();

            Version = VersionTracking.CurrentVersion;

            if (!isLoged)
            {
                Pass = string.Empty;

                // .Result waits for the read to finish. If nothing is stored, User becomes null.
                User = SecureStorage.GetAsync("user").Result;
                RegionSelected = SecureStorage.GetAsync("region").Result;

                // Falls back to the first region name, or to null when there are no regions.
                if (string.IsNullOrWhiteSpace(RegionSelected))
                    RegionSelected = Regions.FirstOrDefault();

                var biometricCheck = CheckDeviceBiometric();
                // Biometrics are offered only when a user name is remembered and the device check
                // reports true.
                ShowBiometrics = !string.IsNullOrWhiteSpace(User) && biometricCheck.Result;
            }
            else
            {
                ShowBiometrics = false;
                User = SecureStorage.GetAsync("user").Result;
            }
        }

        public async void OnLoginClicked()
        {
            try
            {
                IsLoading(true, "cargando");

                if (!string.IsNullOrWhiteSpace(User) && !string.IsNullOrWhiteSpace(Pass))//Comprobamos que se introducen los campos
                {
                    // Takes the host of the first region whose name equals the selection. With no
                    // match, FirstOrDefault gives null and .host throws into the catch, which
                    // shows the generic toast.
                    Session.Host = Session.Regions.Where(r => r.name == RegionSelected).FirstOrDefault().host;
                    Session.RegionName = RegionSelected;
                    var loginRes = await Refit.RestService.For<IMensaPrivoliaApi>(Session.Host ?? "").DoLoginAsync(User, Pass);

                    if (loginRes != null && !String.IsNullOrWhiteSpace(loginRes.jwtToken))
                    {
                        // Read before it is overwritten below, so the code can tell whether a
                        // different user has just signed in.
                        var storedUser = await SecureStorage.GetAsync("user");

                        await SecureStorage.SetAsync("user", User);
                        await SecureStorage.SetAsync("pass", Pass);
                        await SecureStorage.SetAsync("region", RegionSelected);

                        Session.Username = User;
                        Session.JWT = loginRes.jwtToken;

                        // Session.StoredNotificationToken always takes the stored value, while
                        // Session.NotificationToken is set only when the token has changed.
                        // InboxViewModel.Initialize uses this pair to decide whether to send the
                        // token.
                        var storedNotificationToken = await SecureStorage.GetAsync("notificationToken");

                        Session.StoredNotificationToken = storedNotificationToken;

                        notificationToken = DependencyService.Get<INotificationToken>().GetNotificationToken();

                        if (storedNotificationToken != notificationToken)
                        {
                            await SecureStorage.SetAsync("notificationToken", notificationToken);
                            Session.NotificationToken = notificationToken;
                        }

                        // Runs only when the user differs from the stored one. With biometrics
                        // available, SaveParametersLogin runs only after a successful fingerprint
                        // check; otherwise it runs straight away. Pass and region are already
                        // saved above, so this step adds the host.
                        if (storedUser != User)
                        {
                            if (CheckDeviceBiometric().Result)
                            {
                                var authConfig = new AuthenticationRequestConfiguration(Resources.Resources.Autenticación, Resources.Resources.MensajeGuardarBiometria);
                                var authResult = await CrossFingerprint.Current.AuthenticateAsync(authConfig);

                                if (authResult.Authenticated)
                                {
                                    await SaveParametersLogin();
                                }
                            }
                            else
                            {
                                await SaveParametersLogin();
                            }
                        }

                        // The instance list must be loaded before choosing Session.Instance below,
                        // because the inbox reads Session.Instance.instance.
                        Session.Instances = await DependencyService.Get<IMensaPrivoliaApi>().CenterInstancesAsync();

                        // The centre last chosen on this phone is current again when it is one of
                        // the user's, else the last instance; an empty list leaves Session.Instance null.
                        var storedInstance = await SecureStorage.GetAsync("instance");
                        if (String.IsNullOrWhiteSpace(storedInstance))
                        {
                            Session.Instance = Session.Instances.LastOrDefault();
                        }
                        else
                        {
                            // Instance ids are compared as strings, since SecureStorage holds
                            // text.
                            Session.Instance = Session.Instances.FirstOrDefault(i => i.instance.ToString() == storedInstance) ?? Session.Instances.LastOrDefault();
                        }

                        // Lets the shell header update its display of the user.
                        MessagingCenter.Send(App.HeaderTemplate, "NombreUsuarioShell");

                        Session.IsLoged = true;

                        // The "//" route replaces the navigation stack with the inbox page, so the
                        // user cannot go back to the sign-in page.
                        await Shell.Current.GoToAsync("//InboxPage");
                    }
                    else
                    {
                        // A null response or an empty token counts as wrong credentials.
                        Acr.UserDialogs.UserDialogs.Instance.Toast(Resources.Resources.Error_LoginIncorrecto, null);
                        IsLoading(false, "cargando");
                    }
                }
                else
                {
                    Acr.UserDialogs.UserDialogs.Instance.Toast(Resources.Resources.Error_CamposVacios, null);
                    IsLoading(false, "cargando");
                }
            }
            catch (Exception e)
            {
                Acr.UserDialogs.UserDialogs.Instance.Toast(Resources.Resources.Error_Generico, null);
                IsLoading(false, "cargando");
            }
        }

        /// <summary>
        /// Writes the password, host and region name under fixed SecureStorage keys.
        /// </summary>
        private async Task SaveParametersLogin()
        {
            await SecureStorage.SetAsync("pass", Pass);
            await SecureStorage.SetAsync("host", Session.Host);
            await SecureStorage.SetAsync("region", Session.RegionName);
        }

        /// <summary>
        /// Unlike OnLoginClicked, this path does not set Session.RegionName, save the password or
        /// region, or ask for a fingerprint. When the login response has no token, it does nothing:
        /// no toast and no change to the loading state.
        /// </summary>
        public async void LoginAutomatic()
        {
            try
            {
                Pass = await SecureStorage.GetAsync("pass");
                User = await SecureStorage.GetAsync("user");
                RegionSelected = await SecureStorage.GetAsync("region");

                Session.Host = Session.Regions.Where(r => r.name == RegionSelected).FirstOrDefault().host;
                // A region name that matches no entry throws here, and the catch shows the generic
                // toast.
                var loginRes = await Refit.RestService.For<IMensaPrivoliaApi>(Session.Host ?? "").DoLoginAsync(User, Pass);

                if (loginRes != null && !string.IsNullOrWhiteSpace(loginRes.jwtToken))
                {
                    var storedUser = await SecureStorage.GetAsync("user");

                    await SecureStorage.SetAsync("user", User);

                    Session.Username = User;
                    Session.JWT = loginRes.jwtToken;

                    var storedNotificationToken = await SecureStorage.GetAsync("notificationToken");

                    Session.StoredNotificationToken = storedNotificationToken;

                    notificationToken = DependencyService.Get<INotificationToken>().GetNotificationToken();

                    // Same token bookkeeping as OnLoginClicked, so the inbox sends the token again
                    // only when it changed.
                    if (storedNotificationToken != notificationToken)
                    {
                        await SecureStorage.SetAsync("notificationToken", notificationToken);
                        Session.NotificationToken = notificationToken;
                    }

                    Session.Instances = await DependencyService.Get<IMensaPrivoliaApi>().CenterInstancesAsync();

                    var storedInstance = await SecureStorage.GetAsync("instance");
                    if (String.IsNullOrWhiteSpace(storedInstance))
                    {
                        Session.Instance = Session.Instances.LastOrDefault();
                    }
                    else
                    {
                        // The stored centre is reused when it belongs to this user; otherwise the
                        // last instance is chosen, or null when the list is empty.
                        Session.Instance = Session.Instances.FirstOrDefault(i => i.instance.ToString() == storedInstance) ?? Session.Instances.LastOrDefault();
                    }

                    MessagingCenter.Send(App.HeaderTemplate, "NombreUsuarioShell");

                    Session.IsLoged = true;

                    // On success, the sign-in page is replaced by the inbox, just as after a
                    // manual sign-in.
                    await Shell.Current.GoToAsync("//InboxPage");
                }
            }
            catch (Exception e)
            {
                Acr.UserDialogs.UserDialogs.Instance.Toast(Resources.Resources.Error_Generico, null);
                IsLoading(false, "cargando");
            }
        }
    }
}
