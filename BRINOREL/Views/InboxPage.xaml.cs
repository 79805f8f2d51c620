/*
 * Code-behind for the inbox screen, which creates its own view model, binds it and loads the list
 * at once, and reloads when an "Actualiza_Inbox" message arrives from an InboxPage sender. Tapping
 * a message stores it in Session and asks the view model to open its details. Swiping an item
 * deletes it after confirmation and reloads the list. The hardware back button is disabled.
 */
using BRINOREL.Behaviors;
using BRINOREL.Resources;
using BRINOREL.Static;
using BRINOREL.ViewModels;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using Syncfusion.XForms.ComboBox;
using Splat;

namespace BRINOREL.Views
{
    public partial class InboxPage : ContentPage
    {
        internal InboxViewModel viewModel { get; set; } = Locator.Current.GetService<InboxViewModel>();

        public InboxPage()
        {
            InitializeComponent();
            viewModel = new InboxViewModel();
            BindingContext = viewModel;

            viewModel.Initialize(true);

            // Only messages sent with an InboxPage as sender match this subscription; they reload
            // with false rather than true.
            MessagingCenter.Subscribe<InboxPage>(this, "Actualiza_Inbox", (sender) =>
            {
                viewModel.Initialize(false);
            });
        }

        async void CollectionView_SelectionChanged(System.Object sender, Xamarin.Forms.SelectionChangedEventArgs e)
        {
            // Clearing SelectedItem at the end fires this handler again with an empty selection;
            // this return stops details from opening twice.
            if (e.CurrentSelection.Count == 0) return;

            // The as cast leaves Session.InboxMessages null if the item is another type.
            Session.InboxMessages = e.CurrentSelection.FirstOrDefault() as RestService.Responses.InboxMessagesResponse;

            await viewModel.OnDetailsEmailExecute();

            ((CollectionView)sender).SelectedItem = null;
        }

        protected override void OnAppearing()
        {
            viewModel.EstaNavegando = false;
            base.OnAppearing();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the back press, so the page cannot be left this way.
            return true;
        }

        /// <summary>
        /// Se utiliza un swipe
        /// </summary>
        async private void SwipeDelete_Clicked(object sender, EventArgs e)
        {
            // The swipe item's BindingContext must be a boxed int, or this cast throws.
            var id = (int)((SwipeItem)sender).BindingContext;

            var result = await DisplayAlert(BRINOREL.Resources.Resources.EliminarCorreo, BRINOREL.Resources.Resources.EliminarCorreoMensaje, BRINOREL.Resources.Resources.Borrar, BRINOREL.Resources.Resources.Cancelar);

            if (result)
            {
                var response = await viewModel.DeleteMail(id);

                if (response)
                {
                    UserDialogs.Instance.Toast(new ToastConfig(BRINOREL.Resources.Resources.EliminarCorreoCorrecto)
                    {
                        BackgroundColor = System.Drawing.Color.FromArgb(160, 214, 126)
                    });

                    viewModel.Initialize(true);
                }
                else
                {
                    UserDialogs.Instance.Toast(BRINOREL.Resources.Resources.Error_Generico);
                }
            }
        }
    }
}
