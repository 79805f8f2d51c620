/*
 * Lists sent messages through an OutboxViewModel and reloads them whenever an "Actualiza_OutBox"
 * message is sent with an OutboxPage as sender. Tapping an item stores it in
 * Session.OutboxMessages and then asks the view model to show its details.
 */
using System;
using System.Linq;
using BRINOREL.Static;
using BRINOREL.ViewModels;
using Splat;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BRINOREL.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OutboxPage : ContentPage
    {
        internal OutboxViewModel ViewModel { get; set; } = Locator.Current.GetService<OutboxViewModel>();
        public OutboxPage()
        {
            InitializeComponent();
            // Replaces the instance from the property initializer, so the bindings and the reload
            // callback use this new view model.
            ViewModel = new OutboxViewModel();
            BindingContext = ViewModel;
            ViewModel.Initialize();

            MessagingCenter.Subscribe<OutboxPage>(this, "Actualiza_OutBox", (sender) =>
            {
                ViewModel.Initialize();
            });

        }

        protected override void OnAppearing()
        {
            ViewModel.EstaNavegando = false;
            base.OnAppearing();
        }

        async void CollectionView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing SelectedItem after a tap raises this handler again with an empty selection,
            // and returning here ends that second call.
            if (e.CurrentSelection.Count == 0)
            {
                return;
            }
            Session.OutboxMessages = e.CurrentSelection.FirstOrDefault() as RestService.Responses.SentMessagesReponse;
            await ViewModel.OnSentDetailsEmailExecute();
            ((CollectionView)sender).SelectedItem = null;
        }
        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the hardware back button does not
            // leave this page.
            return true;
        }

    }
}
