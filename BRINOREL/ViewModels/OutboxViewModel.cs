/*
 * Keeps the sent-messages list for Session.Instance and pages through it in steps of batchSize.
 * Initialize and LoadPublications reload from offset 0, LoadMessagesCommand appends the next page,
 * and PerformSearch restarts with a new filter. All of them share currentMessageIndex as the
 * offset and searchText as the filter. Only LoadMessagesAsync checks IsBusy, and it drops any page
 * whose filter changed while the page was in flight.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using System;
using System.Collections.Generic;
using Xamarin.CommunityToolkit.ObjectModel;
using BRINOREL.RestService;
using System.Collections.Specialized;
using Xamarin.Forms;
using BRINOREL.Static;
using BRINOREL.RestService.Responses;

namespace BRINOREL.ViewModels
{
    public class OutboxViewModel : BaseViewModel
    {
        /// <summary>
        /// Resolved once per view model. Because MensaPrivoliaApi rebuilds its client per call, a
        /// Host or JWT set later still applies.
        /// </summary>
        private IMensaPrivoliaApi dataService = DependencyService.Get<IMensaPrivoliaApi>();

        ObservableRangeCollection<SentMessagesReponse> messages = new ObservableRangeCollection<SentMessagesReponse>();

        bool _isRefreshing;

        int batchSize = 15;

        /// <summary>
        /// The offset of the next page. It advances by batchSize after each page is added, even
        /// when fewer messages came back: the first request uses 0, then 15, then 30.
        /// </summary>
        int currentMessageIndex = 0;

        string searchText = "";

        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set { _isRefreshing = value; OnPropertyChanged(nameof(IsRefreshing)); }
        }

        public ObservableRangeCollection<SentMessagesReponse> Messages
        {
            get => messages;
            set { SetPropertyValue(ref messages, value); }
        }

        public ICommand RefreshCommand
        {
            get;
            private set;
        }

        public ICommand LoadMessagesCommand
        {
            get;
            private set;
        }

        public ICommand PerformSearch
        {
            get
            {
                return new Command<string>((query) => {
                    if (!string.IsNullOrEmpty(query))
                    {
                        // Clearing the list and changing searchText before loading makes any older
                        // page still in flight see a new filter and drop itself.
                        Messages.Clear();
                        searchText = query;
                        currentMessageIndex = 0;
                        LoadMessagesAsync();
                    }
                    else
                    {
                        // An empty query returns to the unfiltered list through Initialize, which
                        // clears the list itself and ignores IsBusy.
                        searchText = string.Empty;
                        currentMessageIndex = 0;
                        LoadPublications();
                    }
                });
            }
        }

        public OutboxViewModel()
        {

            RefreshCommand = new Command(async () =>
            {
                await LoadPublications();
            });

            // Command takes the async void method as a plain action, so callers cannot tell when
            // the page arrives or whether it failed.
            LoadMessagesCommand = new Command(LoadMessagesAsync);

            Title = Resources.Resources.BandejaSalida;

        }

        /// <summary>
        /// Reloads from scratch: clears the list and requests the first page with the current
        /// searchText. Being async void, callers cannot await it; an exception reaches the console
        /// and the user gets a generic toast.
        /// </summary>
        public async void Initialize()
        {
            try
            {
                IsLoading(true, "cargando");
                Messages.Clear();
                batchSize = 15;
                currentMessageIndex = 0;
                // Session.Instance must be set. If it is null, this access throws and the catch
                // shows the generic toast.
                var InitialMessages = await dataService.GetOutboxMessagesAsync(Session.Instance.instance, searchText, 1000, currentMessageIndex, batchSize);
                Messages.AddRange(InitialMessages, NotifyCollectionChangedAction.Add);
                currentMessageIndex += batchSize;
                // Only reached on success; if the request throws, the catch turns IsLoading off.
                IsLoading(false, "cargando");
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                Acr.UserDialogs.UserDialogs.Instance.Toast(Resources.Resources.Error_Generico, null);
                IsLoading(false, "cargando");
            }
        }

        async Task LoadPublications()
        {
            // Initialize is async void, so this call returns at its first await. IsRefreshing is
            // therefore cleared while the request may still be running.
            Initialize();
            IsRefreshing = false;
        }

        async void LoadMessagesAsync()
        {
            // A scroll request that arrives while a page is loading is ignored rather than queued.
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;
            var query = searchText;

            try
            {
                var page = await dataService.GetOutboxMessagesAsync(Session.Instance.instance, searchText, 1000, currentMessageIndex, batchSize);
                // A search made while this page was on its way has cleared the list, so the page
                // is dropped.
                if (query == searchText)
                {
                    Messages.AddRange(page, NotifyCollectionChangedAction.Add);
                    currentMessageIndex += batchSize;
                }
            }
            catch (Exception)
            {
                Acr.UserDialogs.UserDialogs.Instance.Toast(Resources.Resources.Error_Generico, null);
            }

            IsBusy = false;

            // That search's own load was turned away by IsBusy, so it runs now.
            if (query != searchText && !string.IsNullOrEmpty(searchText))
                LoadMessagesAsync();
        }
    }
}
