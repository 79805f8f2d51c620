/*
 * Shows notification and centre preferences bound to one view model that reloads each time the
 * page appears. Notification combo boxes pass their new value to the view model under a setting
 * key. Changing centre sets the session instance, reloads the view model and messages the inbox
 * and outbox pages to refresh, then shows a toast.
 */
using BRINOREL.ViewModels;
using BRINOREL.Resources;
using Splat;
using Syncfusion.XForms.ComboBox;
using System;
using System.Drawing;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ValueChangedEventArgs = Syncfusion.XForms.ComboBox.ValueChangedEventArgs;

namespace BRINOREL.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PreferencesPage : ContentPage
    {
        internal PreferencesViewModel viewModel { get; set; } = Locator.Current.GetService<PreferencesViewModel>();

        public PreferencesPage()
        {
            InitializeComponent();
            // The constructor replaces the resolved instance, so bindings and handlers share this
            // new object.
            viewModel = new PreferencesViewModel();
            BindingContext = viewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so returning to the page reloads its data.
            viewModel.Initialize();
        }

        private void comboBoxEmailNotifications_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            // The second argument is the setting key the view model updates.
            viewModel.UpdateProperty(e.Value, "email_notification");
        }

        private void comboBoxAppNotifications_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            viewModel.UpdateProperty(e.Value, "firebase_notification");
        }

        private void comboBoxCenter_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                // The chosen centre becomes current; the view model is reloaded before the inbox
                // and outbox are told to refresh.
                Static.Session.Instance = viewModel.SelectedInstance;
                viewModel.Initialize();
               
                // Only subscribers to this sender type and message text receive these.
                MessagingCenter.Send<InboxPage>(App.Inbox, "Actualiza_Inbox");
                MessagingCenter.Send<OutboxPage>(App.Outbox, "Actualiza_OutBox");
                Acr.UserDialogs.UserDialogs.Instance.Toast(new Acr.UserDialogs.ToastConfig(BRINOREL.Resources.Resources.CambioCentroCorrecto) { BackgroundColor = System.Drawing.Color.FromArgb(160, 214, 126) });
                
            }
            catch (Exception)
            {

                // The session instance may already have changed when this runs.
                Acr.UserDialogs.UserDialogs.Instance.Toast(BRINOREL.Resources.Resources.Error_Generico);
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the hardware back press, so the page is not popped.
            return true;
        }



    }


}
