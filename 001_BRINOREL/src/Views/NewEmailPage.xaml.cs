using System;
using System.Linq;
using BRINOREL.Models;
using BRINOREL.Resources;
using BRINOREL.Static;
using BRINOREL.ViewModels;
using Splat;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BRINOREL.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewEmailPage : ContentPage
    {
        internal NewEmailViewModel viewModel { get; set; } = Locator.Current.GetService<NewEmailViewModel>();

        private bool isReponseEmail;

        private System.Collections.Generic.List<object> selected = new System.Collections.Generic.List<object>();

        /// <summary>
        /// Whether this is a reply depends only on Session.InboxMessages being non-null at
        /// construction, so it must be set before the page is created; the Locator-provided view
        /// model is always replaced here.
        /// </summary>
        public NewEmailPage()
        {
            InitializeComponent();

            if (Session.InboxMessages != null)
            {
                isReponseEmail = true;

                viewModel = new NewEmailViewModel(isReponseEmail);
            }
            else
            {
                isReponseEmail = false;

                viewModel = new NewEmailViewModel(isReponseEmail);
            }

            BindingContext = viewModel;
        }

        private async void BotonCancelarNuevoEmail_Clicked(System.Object sender, EventArgs e)
        {
            await Shell.Current.GoToAsync("..");
        }

        /// <summary>
        /// Returning true consumes the hardware back press, so only the cancel button leaves the
        /// page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        private void BotonEnviarNuevoEmail_Clicked(System.Object sender, EventArgs e)
        {
            viewModel.SendMessage();
        }

        private void BotonEnlace_Clicked(System.Object sender, EventArgs e)
        {
            Modal_Enlaces.IsOpen = true;
        }

        private async void BotonAdjuntar_Clicked(System.Object sender, EventArgs e)
        {
            // IndexImage is passed so the picked image is stored at the view model's current slot.
            await viewModel.DoPickImage(viewModel.IndexImage);
        }

        private void BotonAgregarEnlace_Clicked(System.Object sender, EventArgs e)
        {
            // The link fields are cleared and the popup closed only when AddLink accepts the link;
            // on rejection the user's input stays for correction.
            if (viewModel.AddLink())
            {
                viewModel.Link = "";
                viewModel.NameLink = "";
                Modal_Enlaces.IsOpen = false;
            }
        }

        private void BotonCancelarEnlace_Clicked(System.Object sender, EventArgs e)
        {
            Modal_Enlaces.IsOpen = false;
        }

        private async void BotonBorrarImagen_Clicked(System.Object sender, EventArgs e)
        {
            var answer = await DisplayAlert(Resources.Resources.QuitarImagen, Resources.Resources.QuitarImagenMensaje, Resources.Resources.Borrar, Resources.Resources.Cancelar);

            if (answer)
            {
                viewModel.IsLoading(true, Resources.Resources.Borrando);

                // The delete buttons live inside item templates, so the tapped ImageButton's
                // BindingContext is the row's model to remove.
                var imagen = ((BindableObject)((ImageButton)sender)).BindingContext;

                viewModel.DeleteImage((ImageModel) imagen);

                viewModel.IsLoading(false, "cargando");
            }
        }

        private async void BotonBorrarEnlace_Clicked(System.Object sender, EventArgs e)
        {
            var answer = await DisplayAlert(Resources.Resources.QuitarEnlace, Resources.Resources.QuitarEnlaceMensaje, Resources.Resources.Borrar, Resources.Resources.Cancelar);

            if (answer)
            {
                viewModel.IsLoading(true, Resources.Resources.Borrando);

                var enlace = ((BindableObject)((ImageButton)sender)).BindingContext;

                viewModel.DeleteLink((LinkModel) enlace);

                viewModel.IsLoading(false, "cargando");
            }
        }

        private async void BotonBorrarDestinatario_Clicked(System.Object sender, EventArgs e)
        {
            var answer = await DisplayAlert(Resources.Resources.QuitarDestinatario, Resources.Resources.QuitarDestinatarioMensaje, Resources.Resources.Borrar, Resources.Resources.Cancelar);

            if (answer)
            {
                viewModel.IsLoading(true, Resources.Resources.Borrando);

                var destinatario = ((BindableObject)((ImageButton)sender)).BindingContext;

                viewModel.DeleteRecipient((RecipientsModel)destinatario);

                viewModel.IsLoading(false, "cargando");
            }
        }

        private void BotonOpenModalDestinatarios_Clicked(System.Object sender, EventArgs e)
        {
            Modal_Destinatarios.IsOpen = true;
        }

        private void Boton_AgregarDestinatarios_Clicked(System.Object sender, EventArgs e)
        {
            Modal_Destinatarios.IsOpen = false;
        }

        /// <summary>
        /// Rebuilds the chosen recipients from the full current selection on every change, so
        /// deselected items drop out. In reply mode the selection is ignored entirely.
        /// </summary>
        private void CollectionView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!viewModel.IsResponseEmail)
            {
                // Both lists are cleared first because CurrentSelection holds every selected item,
                // not just the newly added one.
                selected.Clear();
                viewModel.RecipientsSelected.Clear();
                foreach (var item in e.CurrentSelection.ToList())
                {
                    // A non-RecipientsModel item makes aux null and the next line throws.
                    var aux = item as RecipientsModel;

                    if (aux.Nombre == Resources.Resources.Todos)
                    {
                        viewModel.RecipientsSelected.Add(new RecipientsModel { Nombre = aux.Nombre + " " + aux.Grupo, Grupo = aux.Grupo ?? "" });

                    }
                    else
                    {
                        // Individual recipients are deduplicated by email, so two entries sharing
                        // an address yield only one recipient.
                        if (!selected.Any(i => ((RecipientsModel)i).Email == aux.Email))
                        {
                            selected.Add(item);
                        }

                        if (!viewModel.RecipientsSelected.Any(i => i.Email == aux.Email))
                        {
                            viewModel.RecipientsSelected.Add(new RecipientsModel { Nombre = aux.Nombre, Email = aux.Email, Grupo = aux.Grupo });
                        }
                    }
                }
            }
        }
    }
}
