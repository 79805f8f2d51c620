/*
 * Builds the app shell, registers navigation routes, loads the selectable regions over HTTP into
 * the shared session, and decides whether to log in automatically. OnSleep writes a timestamp to
 * secure storage and the constructor reads it at the next launch. Both sides must use the same
 * "dd/MM/yyyy HH:mm:ss" invariant format, or ParseExact throws. The inbox, outbox and header views
 * are static instances created on first use, so every caller shares one page object.
 * Push-notification handling is attached in OnStart.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.CommunityToolkit;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Plugin.FirebasePushNotification;
using BRINOREL.Models;
using Region = BRINOREL.Models.Region;
namespace BRINOREL
{
    public partial class App : Application
    {
        public bool LoginAutomatico = false;
        private static Views.HeaderContentView headerTemplate;
        private static Views.InboxPage inbox;
        private static Views.OutboxPage outbox;
        /// <summary>
        /// Created on first read and reused for the life of the process, so header state persists
        /// across the pages that show it.
        /// </summary>
        public static Views.HeaderContentView HeaderTemplate
        {
            get
            {
                if (headerTemplate == null)
                    headerTemplate = new Views.HeaderContentView();
                return headerTemplate;
            }
        }

        public static Views.InboxPage Inbox
        {
            get
            {
                if (inbox == null)
                    inbox = new Views.InboxPage();
                return inbox;
            }
        }

        public static Views.OutboxPage Outbox
        {
            get
            {
                if (outbox == null)
                    outbox = new Views.OutboxPage();
                return outbox;
            }
        }

        /// <summary>
        /// Address of the registry of regions that InitializeRegions reads.
        /// </summary>
        public static string RegionsUrl { get; set; } = "https://registry.school.example/regions.json";

        /// <summary>
        /// A session that went to sleep less than this many hours ago is resumed by auto-login at
        /// launch.
        /// </summary>
        private const int TIEMPOGRACIA = 24; //las horas...

        /// <summary>
        /// Maps route names to page types; each entry is also registered with Shell routing at the
        /// end of RegisterRoutes.
        /// </summary>
        public Dictionary<string, System.Type> Routes { get; private set; } = new Dictionary<string, Type>();
        public App()
        {
            InitializeComponent();
            RegisterRoutes();
            MainPage = new AppShell();
            InitializeRegions();
            // Reads the value synchronously through Result, so the constructor waits for secure
            // storage before it decides on auto-login.
            var date = SecureStorage.GetAsync("FechaOnSleep");

            if (!string.IsNullOrWhiteSpace(date.Result))
            {
                DateTime fechaonsleep = DateTime.ParseExact(date.Result, "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                DateTime now = DateTime.Now;

                // Example: the app slept at 22:00 and is launched 20 hours later, at 18:00 the
                // next day. 22:00 plus 24 hours is 22:00 the next day, which is still after 18:00,
                // so auto-login runs. At 23:00 the next day it would not.
                if(fechaonsleep.AddHours(TIEMPOGRACIA) > now)
                {
                    var vm = new ViewModels.LoginViewModel(false);
                    vm.LoginAutomatic();
                }
            }
        }



        private void RegisterRoutes()
        {

            Routing.RegisterRoute(nameof(Views.PasswordPage), typeof(Views.PasswordPage));
            Routing.RegisterRoute(nameof(Views.NewEmailPage), typeof(Views.NewEmailPage));
            Routing.RegisterRoute(nameof(Views.DetailsEmailPage), typeof(Views.DetailsEmailPage));
            Routing.RegisterRoute(nameof(Views.DetailsSentEmailPage), typeof(Views.DetailsSentEmailPage));


            //Tab NAvigation se debe registrar aqui.
            Routes.Add("LoginPage", typeof(Views.LoginPage));
            Routes.Add("InboxPage", typeof(Views.InboxPage));
            Routes.Add("OutboxPage", typeof(Views.OutboxPage));
            Routes.Add("PreferencesPage", typeof(Views.PreferencesPage));
            Routes.Add("MenuPage", typeof(Views.MenuPage));
            Routes.Add("NewEmailPage", typeof(Views.NewEmailPage));
            Routes.Add("DetailsEmailPage", typeof(Views.DetailsEmailPage));

            // Only NewEmailPage and DetailsEmailPage among the pages registered directly above
            // also appear in Routes, so they are registered twice.
            foreach (var item in Routes)
            {
                Routing.RegisterRoute(item.Key, item.Value);
            }
        }

        /// <summary>
        /// Inicializa listado de Regiones (y paises) soportados
        /// </summary>
        private void InitializeRegions()
        {
            try
            {
                var language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
                
                var placeholder = "Select a region";
                // Only a Spanish UI culture gets the Spanish placeholder; every other language
                // falls back to English.
                if (language == "es")
                {
                    placeholder = "Selecciona una región";
                }

                HttpClient client = new HttpClient();
                var response = client.GetAsync(new Uri(RegionsUrl));

                // Blocks on the request. On a non-success status nothing is added and no message
                // is shown. Exceptions such as a network failure reach the catch and show a toast
                // instead.
                if (response.Result.IsSuccessStatusCode)
                {
                    var content = response.Result.Content.ReadAsStringAsync();
                    // The placeholder is added before the downloaded regions, so it is the first
                    // entry; it carries an empty host.
                    Static.Session.Regions.Add(new Region { host = "", name = placeholder });
                    Static.Session.Regions.AddRange(JsonConvert.DeserializeObject<List<Region>>(content.Result));
                }
            }
            catch (Exception e)
            {
                UserDialogs.Instance.Toast("Ha ocurrido un problema, asegurate de tener cobertura de datos, si los problemas persiste, pongase en contacto con nosotros");
            }
        }

        protected override void OnStart()
        {
            try
            {
                // Subscribes to notifications that the user opens, once for each time OnStart
                // runs.
                CrossFirebasePushNotification.Current.OnNotificationOpened += (s, p) =>
                {
                    foreach (var data in p.Data)
                    {
                    }
                };
            }
            catch (Exception e)
            {
                // If subscribing fails, the main page is replaced with a new shell.
                MainPage = new AppShell();
            }
        }

        protected override void OnSleep()
        {
            // Only a logged-in session records a sleep time. Otherwise the stored value is cleared
            // to an empty string, which the constructor's IsNullOrWhiteSpace check treats as no
            // session to resume.
            if (Static.Session.IsLoged)
            {
                Static.Session.FechaOnSleep = DateTime.Now;
                // The write is not awaited, so it runs in the background while the app goes to
                // sleep.
                SecureStorage.SetAsync("FechaOnSleep", Static.Session.FechaOnSleep.ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture));
            }
            else
                SecureStorage.SetAsync("FechaOnSleep", "");
        }

        protected override void OnResume()
        {
        }
    }
}
