/*
 * Backs the preferences screen. The constructor fills the pickers with Session.Instances and with
 * localized language and notification choices. Initialize picks values from a JSON cache in
 * SecureStorage, keyed by user and instance, or failing that from the server. UpdateProperty sends
 * one changed preference, then rewrites the cache. Notification values are resource keys on the
 * server and localized texts in the pickers, and the two resource lookups convert between them.
 */
using System;
using Xamarin.CommunityToolkit.ObjectModel;
using System.Collections.Generic;
using BRINOREL.RestService;
using System.Collections.Specialized;
using Xamarin.Forms;
using BRINOREL.RestService.Responses;
using BRINOREL.RestService.Requests;
using Xamarin.Essentials;
using BRINOREL.Static;
using System.Linq;
using Acr.UserDialogs;
using Newtonsoft.Json;
using BRINOREL.Models;
using System.Collections;
using System.Resources;
using System.Reflection;
using System.Threading;
using Drawing = System.Drawing;

namespace BRINOREL.ViewModels
{
    public class PreferencesViewModel : BaseViewModel
    {
        private IMensaPrivoliaApi dataService = DependencyService.Get<IMensaPrivoliaApi>();

        ObservableRangeCollection<Instance> instances = new ObservableRangeCollection<Instance>();

        ObservableRangeCollection<string> languages = new ObservableRangeCollection<string>();

        ObservableRangeCollection<string> appNotis = new ObservableRangeCollection<string>();

        ObservableRangeCollection<string> emailNotis = new ObservableRangeCollection<string>();

        string selectedLanguage;

        Instance selectedInstance;

        string selectedAppNoti;

        string selectedEmailNoti;

        public string SelectedLanguage
        {
            get { return selectedLanguage; }
            set { SetProperty(ref selectedLanguage, value); }
        }

        public Instance SelectedInstance
        {
            get { return selectedInstance; }
            set
            {
                SetProperty(ref selectedInstance, value);
            }
        }

        public string SelectedAppNoti
        {
            get { return selectedAppNoti; }
            set { SetProperty(ref selectedAppNoti, value); }
        }

        public string SelectedEmailNoti
        {
            get { return selectedEmailNoti; }
            set { SetProperty(ref selectedEmailNoti, value); }
        }

        public ObservableRangeCollection<Instance> Instances
        {
            get => instances;
            set { SetPropertyValue(ref instances, value); }
        }

        public ObservableRangeCollection<string> Languages
        {
            get => languages;
            set { SetPropertyValue(ref languages, value); }
        }

        public ObservableRangeCollection<string> AppNotis
        {
            get => appNotis;
            set { SetPropertyValue(ref appNotis, value); }
        }

        public ObservableRangeCollection<string> EmailNotis
        {
            get => emailNotis;
            set { SetPropertyValue(ref emailNotis, value); }
        }

        /// <summary>
        /// The in-memory copy of the four selections that gets serialized to the cache. Initialize
        /// replaces it, and SetConfigurationSelected overwrites it field by field.
        /// </summary>
        UserConfiguration configuration = new UserConfiguration();

        public PreferencesViewModel()
        {

            // Copies Session.Instances as it stands at construction; later changes to that list do
            // not appear here.
            Instances.AddRange(Session.Instances, NotifyCollectionChangedAction.Add);

            // The options are localized display texts, so configuration.Language stores the text
            // of the culture in use when it was chosen, not a culture code.
            Languages.AddRange(new List<string> { Resources.Resources.IdiomaEspanol, Resources.Resources.IdiomaEspanolCostaRica, Resources.Resources.IdiomaIngles }, NotifyCollectionChangedAction.Add);

            AppNotis.AddRange(new List<string> { Resources.Resources.always, Resources.Resources.never }, NotifyCollectionChangedAction.Add);
            // Email has a third choice that app notifications lack.
            EmailNotis.AddRange(new List<string> { Resources.Resources.always, Resources.Resources.never, Resources.Resources.onlyIfUnique }, NotifyCollectionChangedAction.Add);

        }

        public async void Initialize()
        {
            try
            {
                // The cache key combines user and instance name: user u1 on instance A reads
                // userPreferences_u1_A. Session.Instance must be set, or the catch shows the
                // generic toast.
                var configurationJson = await SecureStorage.GetAsync("userPreferences_" + Session.Username + "_" + Session.Instance.name);
                await SecureStorage.SetAsync("instance", Session.Instance.instance.ToString());
                if (!string.IsNullOrWhiteSpace(configurationJson))
                {
                    configuration = JsonConvert.DeserializeObject<UserConfiguration>(configurationJson);
                }

                // The cache is used only when all three values are present and it was written for
                // the current instance name; otherwise values come from the server.
                if (configuration == null
                    || configuration.Language == null
                    || configuration.AppNotifications == null
                    || configuration.EmailNotifications == null
                    || configuration.InstanceName != Session.Instance.name)
                {
                    // Language is not read from the server here. The current selection is kept, or
                    // the first option is taken.
                    if (string.IsNullOrWhiteSpace(SelectedLanguage))
                    {
                        SelectedLanguage = Languages.FirstOrDefault();
                    }

                    // Two server reads follow. Each returned value is treated as a resource key
                    // and turned into the localized text that the pickers hold. A null property
                    // ends in the catch.
                    var emailProperty = await dataService.GetUserPreference(Session.Instance.instance, "email_notification");
                    SelectedEmailNoti = GetResxValueBykey(emailProperty.value);

                    var appNotiProperty = await dataService.GetUserPreference(Session.Instance.instance, "firebase_notification");
                    SelectedAppNoti = GetResxValueBykey(appNotiProperty.value);

                    configuration = new UserConfiguration();
                    configuration.AppNotifications = SelectedAppNoti;
                    configuration.EmailNotifications = selectedEmailNoti;
                    configuration.Language = selectedLanguage;
                    configuration.InstanceName = Session.Instance.name;

                    SelectedInstance = Session.Instance;

                    await SecureStorage.SetAsync("userPreferences_" + Session.Username + "_" + Session.Instance.name, JsonConvert.SerializeObject(configuration));
                }
                else
                {
                    SelectedAppNoti = configuration.AppNotifications;
                    SelectedEmailNoti = configuration.EmailNotifications;
                    SelectedLanguage = configuration.Language;

                    SelectedInstance = Session.Instance;
                }

            }
            catch (Exception)
            {
                UserDialogs.Instance.Toast(Resources.Resources.Error_Generico);
            }
        }

        /// <summary>
        /// value is the localized text that was picked, and key is the server preference name, such
        /// as email_notification in Initialize. The server is updated first; only if that succeeds
        /// are the selections copied and cached. IsLoading is turned off after the catch, so both
        /// paths clear it.
        /// </summary>
        public async void UpdateProperty(string value, string key)
        {
            try
            {
                IsLoading(true, "cargando");

                Property property = new Property { key = key, value = GetResxNameByValue(value) };
                await dataService.PutUserPreference(new List<Property> { property }, Session.Instance.instance);
                SetConfigurationSelected();

                await SecureStorage.SetAsync("userPreferences_" + Session.Username + "_" + Session.Instance.name, JsonConvert.SerializeObject(configuration));
                
                if (Device.RuntimePlatform == Device.iOS)
                {
                    UserDialogs.Instance.Toast(new ToastConfig(Resources.Resources.CambioCorrecto) { BackgroundColor = Drawing.Color.FromArgb(160, 214, 126) });
                }

            }
            catch (Exception)
            {
                UserDialogs.Instance.Toast(Resources.Resources.Error_Generico);

            }
            IsLoading(false, "cargando");
        }

        /// <summary>
        /// Copies every selection, not just the changed one, so the cache matches the whole screen
        /// after any update.
        /// </summary>
        private void SetConfigurationSelected()
        {
            configuration.AppNotifications = SelectedAppNoti;
            configuration.EmailNotifications = selectedEmailNoti;
            configuration.Language = selectedLanguage;
            configuration.InstanceName = Session.Instance.name;
        }

        /// <summary>
        /// A reverse lookup that scans the current culture's resource set and returns the key of
        /// the first entry whose text equals value. For example, the text shown by Resources.never
        /// gives never. With no match, the default entry has a null key, so the call throws and the
        /// caller's catch shows the generic toast.
        /// </summary>
        private string GetResxNameByValue(string value)
        {

            ResourceManager manager = new ResourceManager("BRINOREL.Resources.Resources", this.GetType().Assembly);
            ResourceSet resourceSet = manager.GetResourceSet(Thread.CurrentThread.CurrentCulture, true, true);

            return resourceSet.OfType<DictionaryEntry>().FirstOrDefault(e => e.Value.ToString() == value).Key.ToString();
        }
        /// <summary>
        /// A forward lookup from a server value to the text the pickers list. An unknown key throws
        /// the same way and ends in Initialize's catch.
        /// </summary>
        private string GetResxValueBykey(string key)
        {

            ResourceManager manager = new ResourceManager("BRINOREL.Resources.Resources", this.GetType().Assembly);
            ResourceSet resourceSet = manager.GetResourceSet(Thread.CurrentThread.CurrentCulture, true, true);

            return resourceSet.OfType<DictionaryEntry>().FirstOrDefault(e => e.Key.ToString() == key).Value.ToString();
        }

    }
}
