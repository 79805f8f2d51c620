/*
 * Shows the inbox as a paged list that grows as the user scrolls. Initialize resets paging and
 * loads the first batch. Before that, it sends the push token again when the device id or the
 * token has changed. LoadMessagesAsync appends the next batch at currentMessageIndex for the
 * current searchText, and IsBusy keeps it from overlapping itself. PerformSearch and
 * RefreshCommand restart paging, so searchText, currentMessageIndex and batchSize form the shared
 * paging state.
 */
using System;
using System.Windows.Input;
using System.Threading.Tasks;
using BRINOREL.RestService;
using BRINOREL.Static;
using BRINOREL.RestService.Responses;

using Xamarin.Forms;
using Xamarin.Essentials;
using System.ComponentModel.Design;
using Xamarin.CommunityToolkit.ObjectModel;
using Plugin.DeviceInfo;

namespace BRINOREL.ViewModels
{
    public class InboxViewModel : BaseViewModel
    {
        IMensaPrivoliaApi dataService = DependencyService.Get<IMensaPrivoliaApi>();

        private ObservableRangeCollection<InboxMessagesResponse> messages = new ObservableRangeCollection<InboxMessagesResponse>();
        private bool _isRefreshing;
        /// <summary>
        /// Page size. Initialize sets it back to 15 on each reload.
        /// </summary>
        private int batchSize = 15;
        /// <summary>
        /// Offset of the next page to request. It moves forward by batchSize after each page is
        /// added: 0, then 15, then 30.
        /// </summary>
        private int currentMessageIndex;
        /// <summary>
        /// An empty string means no filter; Initialize always clears it.
        /// </summary>
        private string searchText = "";
        private string uniqueIdentifier = string.Empty;

        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set
            {
                // This setter raises the change notification itself, even when the value does not
                // change.
                _isRefreshing = value;
                OnPropertyChanged(nameof(IsRefreshing));
            }
        }

        public ObservableRangeCollection<InboxMessagesResponse> Messages { get => messages; set => SetPropertyValue(ref messages, value); }

        public ICommand RefreshCommand { get; private set; }
        public ICommand LoadMessagesCommand { get; private set; }

        /// <summary>
        /// A new Command is built on every read. A non-empty query clears the list and loads the
        /// first filtered page. An empty query goes back to the unfiltered first page through
        /// LoadPublications, which is not awaited.
        /// </summary>
        public ICommand PerformSearch => new Command<string>((string query) =>
        {
            if (!string.IsNullOrEmpty(query))
            {
                Messages.Clear();
                searchText = query;
                currentMessageIndex = 0;
                LoadMessagesAsync();
            }
            else
            {
                searchText = String.Empty;
                currentMessageIndex = 0;
                LoadPublications();
            }
        });

        public InboxViewModel()
        {
            // Pull-to-refresh reloads the whole list from the first page.
            RefreshCommand = new Command(async () =>
            {
                await LoadPublications();
            });

            // Bound to loading more items; each call appends one page.
            LoadMessagesCommand = new Command(LoadMessagesAsync);

            Title = Resources.Resources.BandejaEntrada;
        }

        /// <summary>
        /// When loading is false, the spinner is skipped, although the catch still hides it.
        /// </summary>
        public async void Initialize(bool loading = true)
        {
            try
            {
                if (loading)
                {
                    IsLoading(true, "cargando");
                }
                // A missing stored id reads as null and so differs from the current device id,
                // which forces the token to be sent.
                var storedDeviceId = await SecureStorage.GetAsync("uniqueIdentifier");
                uniqueIdentifier = CrossDeviceInfo.Current.Id;

                // Sends the push token again when the device id differs from the stored one or the
                // sign-in found a new token (it sets Session.NotificationToken only then); once sent,
                // that token counts as stored.
                if (storedDeviceId != uniqueIdentifier || (Session.NotificationToken != null && Session.NotificationToken != Session.StoredNotificationToken))
                {
                    await SecureStorage.SetAsync("uniqueIdentifier", uniqueIdentifier);
                    Session.UniqueId = uniqueIdentifier;

                    await dataService.SendNotificationToken(Session.UniqueId, Session.NotificationToken);
                    Session.StoredNotificationToken = Session.NotificationToken;
                }
                // Clearing and resetting before the request means a reload always starts again
                // from offset 0 without a filter.
                Messages.Clear();
                batchSize = 15;
                currentMessageIndex = 0;
                searchText = String.Empty;

                Messages.AddRange(await dataService.GetInboxMessagesAsync(Session.Instance.instance, searchText: searchText, 1000, currentMessageIndex, batchSize));
                // After the first page, the next LoadMessagesAsync call asks from offset 15.
                currentMessageIndex += batchSize;

                if (loading)
                {
                    IsLoading(false, "cargando");
                }


            }
            catch (Exception)
            {
                Acr.UserDialogs.UserDialogs.Instance.Toast(Resources.Resources.Error_Generico, null);
                IsLoading(false, "cargando");
            }
        }


        /// <summary>
        /// Returns the delete call's result. An exception shows the generic toast and returns
        /// false.
        /// </summary>
        public async Task<bool> DeleteMail(int idMessage)
        {
            bool resultBool = false;

            try
            {
                if (await dataService.DeleteReceivedMessage(idMessage, Session.Instance.instance))
                {
                    resultBool = true;
                }
                else
                {
                    resultBool = false;
                }
                return resultBool;

            }
            catch (Exception)
            {
                Acr.UserDialogs.UserDialogs.Instance.Toast(Resources.Resources.Error_Generico, null);

                return resultBool;
            }
        }

        /// <summary>
        /// Initialize is async void, so it cannot be awaited. IsRefreshing goes false at once,
        /// while the reload is still running.
        /// </summary>
        private async Task LoadPublications()
        {
            Initialize(true);
            IsRefreshing = false;
        }

        async void LoadMessagesAsync()
        {
            // A call that arrives while a page is loading is dropped rather than queued.
            if (IsBusy)
                return;

            IsBusy = true;
            // Remembers the filter this request used, so it can be compared with searchText after
            // the await.
            var query = searchText;

            try
            {
                var page = await dataService.GetInboxMessagesAsync(Session.Instance.instance, searchText: searchText, 1000, currentMessageIndex, batchSize);
                // A search made while this page was on its way has cleared the list, so the page
                // is dropped.
                if (query == searchText)
                {
                    Messages.AddRange(page);
                    currentMessageIndex += batchSize;
                }
            }
            catch (Exception)
            {
                Acr.UserDialogs.UserDialogs.Instance.Toast(Resources.Resources.Error_Generico, null);
            }

            // IsBusy is cleared even after a failed request, so scrolling can try again.
            IsBusy = false;

            // That search's own load was turned away by IsBusy, so it runs now.
            if (query != searchText && !string.IsNullOrEmpty(searchText))
                LoadMessagesAsync();
        }
    }
}
