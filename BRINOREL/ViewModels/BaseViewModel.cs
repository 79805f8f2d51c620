/*
 * A base view model for bindable pages. It raises property-change notifications, exposes commands
 * that open the mail pages, checks whether fingerprint authentication is available, and shows or
 * hides a loading dialog. Property setters go through SetProperty, which compares the new value,
 * stores it and then notifies. PropertyChanged starts with an empty handler, so raising it works
 * even when no view has subscribed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using BRINOREL.RestService;
using BRINOREL.Static;
using BRINOREL.Views;
using Xamarin.Forms;
using System.Runtime.CompilerServices;
using Plugin.Fingerprint;
using Acr.UserDialogs;
using BRINOREL.Resources;

namespace BRINOREL.ViewModels
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        string title = string.Empty;

        bool estaNavegando = false;

        private bool isBusy = false;

        private bool isNewMailPending = false;

        /// <summary>
        /// Localized loading text. IsLoading shows it when the caller leaves the default "cargando"
        /// argument.
        /// </summary>
        string cargando = Resources.Resources.Cargando;        
        public bool IsBusy
        {
            get => isBusy;
            set
            {
                SetProperty(ref isBusy, value);                
            }
        }

        public bool EstaNavegando
        {
            get => estaNavegando;
            set
            {
                SetProperty(ref estaNavegando, value);
            }
        }        

        public string Title
        {
            get => title;
            set
            {
                SetProperty(ref title, value);
            }
        }

        private Command newEmailCommand;
        public Command NewEmailCommand { get { return newEmailCommand; } }

        private Command detailsEmailCommand;
        public Command DetailsEmailCommand { get { return detailsEmailCommand;  } }

        /// <summary>
        /// The empty delegate lets RaisePropertyChanged invoke the event without a null check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (d, e) => { };

        public BaseViewModel()
        {            
            // The async lambdas run the tasks without blocking, so Execute returns before the
            // navigation finishes.
            newEmailCommand = new Command(async () => await OnNewEmailExecute());
            detailsEmailCommand = new Command(async (object d) => await OnDetailsEmailExecute());
        }

        async Task OnNewEmailExecute()
        {
            // EstaNavegando is set to true before any await, so a second tap during loading or
            // navigation does nothing. This method only ever sets it to true.
            if (!EstaNavegando)
            {
                EstaNavegando = true;
                // The recipients are stored in the shared Session before NewEmailPage is pushed
                // modally on top of the main page.
                Session.Recipients = await DependencyService.Get<IMensaPrivoliaApi>().AvailableRecipientsAsync(Session.Instance.instance);
                await Application.Current.MainPage.Navigation.PushModalAsync(new NewEmailPage());
            }
        }

        public async Task OnDetailsEmailExecute()
        {            
            await Shell.Current.GoToAsync(nameof(DetailsEmailPage));
        }

        public async Task OnSentDetailsEmailExecute()
        {
            await Shell.Current.GoToAsync(nameof(DetailsSentEmailPage));
        }

        protected bool SetProperty<T>(ref T backingStore, T value,
           [CallerMemberName] string propertyName = "",
           Action onChanged = null)
        {
            // Equal values are skipped with no notification. For example, setting IsBusy to true
            // when it is already true returns false and raises nothing.
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            // The optional callback runs after the field is stored and before PropertyChanged
            // fires.
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        protected bool SetPropertyValue<T>(ref T storageField, T newValue, [CallerMemberName] string propertyName = "")
        {
            // Uses object.Equals rather than EqualityComparer, and notifies through
            // RaisePropertyChanged instead of OnPropertyChanged.
            if (object.Equals(storageField, newValue)) return false;
            storageField = newValue;
            RaisePropertyChanged(propertyName);
            return true;
        }


        protected void RaisePropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raises the PropertyChanged event if needed.
        /// </summary>
        /// <param name="propertyName">(optional) The name of the property that changed.</param>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // Copying the event to a local keeps the handler from changing between the null check
            // and the invoke.
            var changed = PropertyChanged;
            if (changed == null)
                return;

            changed.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public async Task<bool> CheckDeviceBiometric()
        {
            // Returns the plugin's availability answer unchanged: true when biometrics are
            // available, false otherwise.
            var bio = await CrossFingerprint.Current.IsAvailableAsync(false);
            if (!bio)
            {
                return false;
            }
            else
            {
                return true;
            }

        }

        /// <summary>
        ///    Mensaje de IsLoading mientra se cargan los datos.
        /// </summary>
        public void IsLoading(bool estaCargando, string texto = "cargando")
        {
            if (estaCargando)
            {
                // The literal "cargando" is treated as a marker for the localized text. Any other
                // string is shown as given.
                if (texto == "cargando") texto = cargando;
                UserDialogs.Instance.ShowLoading(texto);
            }
            else
            {
                // Hiding ignores the text argument.
                UserDialogs.Instance.HideLoading();
            }

        }
    }
}
