/*
 * Backs the password-reset screen. The constructor lists region names from Session.Regions and
 * preselects the one stored under the region key, or else the first. ForgotCommand first checks
 * that both user and region are filled. It then points Session.Host at the chosen region's host,
 * asks the server to reset that user's password, and reports every outcome by toast.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acr.UserDialogs;
using BRINOREL.Models;
using BRINOREL.RestService;
using BRINOREL.Static;
using Xamarin.Essentials;
using Xamarin.Forms;
using Drawing = System.Drawing;

namespace BRINOREL.ViewModels
{
    public class PasswordPageViewModel : BaseViewModel
    {
        public Command ForgotCommand { get; }

        string user;
        public string User
        {
            get { return user; }
            set { SetProperty(ref user, value); }
        }

        IEnumerable<string> regions;

        string regionSelected;
        public string RegionSelected
        {
            get { return regionSelected; }
            set { SetProperty(ref regionSelected, value); }
        }

        public List<string> Regions
        {
            get
            {
                return regions.ToList();
            }
            set { SetProperty(ref regions, value); }
        }

        public PasswordPageViewModel()
        {
            ForgotCommand = new Command(OnForgotClicked);

            Regions = Session.Regions.Select(r => r.name).ToList();

            // Waits synchronously for the stored value. A null or blank value falls back to the
            // first region name, which is null when Session.Regions is empty.
            RegionSelected = SecureStorage.GetAsync("region").Result;
            if (string.IsNullOrWhiteSpace(RegionSelected))
            {
                RegionSelected = Session.Regions.Select(r => r.name).FirstOrDefault();
            }
        }

        public async void OnForgotClicked()
        {
            try
            {
                IsLoading(true, "cargando");
                if (!string.IsNullOrWhiteSpace(User) && !string.IsNullOrWhiteSpace(RegionSelected))
                {
                    // Host and RegionName change before the request and stay changed whether or
                    // not the reset succeeds.
                    Session.Host = Session.Regions.FirstOrDefault(r => r.name == RegionSelected).host;
                    Session.RegionName = RegionSelected;
                    // On Android, the registered MensaPrivoliaApi is used, and it reads the Host
                    // just set. On other platforms, a Refit client is built for that host
                    // directly, with no authorization header getter.
                    var api = Device.RuntimePlatform == Device.Android ? DependencyService.Get<IMensaPrivoliaApi>() : Refit.RestService.For<IMensaPrivoliaApi>(Session.Host ?? "");
                    var resetRequested = await api.ResetPasswordAsync(user);
                    
                    // A false reply from the server is reported with the region error rather than
                    // the generic one.
                    if (resetRequested)
                    {
                        UserDialogs.Instance.Toast(new ToastConfig(Resources.Resources.PeticionCambioContrasenaCorrecta) { BackgroundColor = Drawing.Color.FromArgb(160, 214, 126) });
                    }
                    else
                    {
                        UserDialogs.Instance.Toast(Resources.Resources.Error_Region);
                    }

                    IsLoading(false, "cargando");
                }
                else
                {
                     UserDialogs.Instance.Toast(Resources.Resources.Error_CamposVacios);
                    IsLoading(false, "cargando");

                }
            }
            catch (Exception)
            {
                UserDialogs.Instance.Toast(Resources.Resources.Error_Generico);
                IsLoading(false, "cargando");
            }

        }
    }
}
