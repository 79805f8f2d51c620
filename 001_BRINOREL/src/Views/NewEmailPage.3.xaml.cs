using System;
using System.Collections.Generic;
using System.IO;

using BRINOREL.ViewModels;
using BRINOREL.Models;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.XForms.PopupLayout;

namespace BRINOREL.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NewEmailPage : ContentPage
	{

		#region Constructor
		/// <summary>
		/// Constructor de clase
		/// </summary>
		public NewEmailPage()
		{
			InitializeComponent();

            this.BindingContext = new NewEmailViewModel(this);
		}

		#endregion

		#region Eventos

		/// <summary>
		/// Boton para cancelar la creacion de un email
		/// </summary>
		void BotonCancelarNuevoEmail_Clicked(System.Object sender, System.EventArgs e)
		{
			// The title is reset too, since it is not restored by the new view model.
			this.SetValue(NewEmailPage.TitleProperty, "Nuevo Email");
			// Replacing the whole view model discards every recipient, topic, text, image and link
			// at once, because the bindings now point to a fresh, empty draft.
			BindingContext = new NewEmailViewModel(this);
		}

		/// <summary>
		/// Boton que lanza la ventada modal de destinatarios
		/// </summary>
		void BotonOpenModalDestinatarios_Clicked(System.Object sender, System.EventArgs e)
		{
            (Modal_Destinatarios as SfPopupLayout).Show(true);
        }

        /// <summary>
        /// Método que elimina un destinatario
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void BotonBorrarDestinatario_Clicked(System.Object sender, System.EventArgs e)
		{
			var button = sender as ImageButton;

			// The button's binding context is the recipient row it was built for in the recipient
			// template, so it names the item to remove.
			var itemsource = button.BindingContext as RecipientsModel;

			self.RecipientsSelected.Remove(itemsource);
		}

        /// <summary>
        /// Método que lanza el modal para pegar link
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void BotonEnlace_Clicked(System.Object sender, System.EventArgs e)
		{
			(Modal_Enlaces as SfPopupLayout).Show(true);
		}

		/// <summary>
		/// Boton para enviar un email
		/// </summary>
		void BotonEnviarNuevoEmail_Clicked(System.Object sender, System.EventArgs e)
		{
		}

		#endregion

        void BotonBorrarImagen_Clicked(System.Object sender, System.EventArgs e)
        {
            var button = sender as ImageButton;

            // The button's binding context is the image row it was built for in the image
            // template, so it names the item to remove.
            var itemsource = button.BindingContext as ImageModel;

            self.Images.Remove(itemsource);
        }

        void VistaMensajeAdjuntar_Closed(System.Object sender, Syncfusion.XForms.PopupLayout.PopupClosedEventArgs e)
        {
            // Closing the popup restores full opacity and re-enables both buttons, so attaching
            // and linking become available again however the popup was closed.
            BotonAdjuntar.Opacity = 1;

            BotonEnlace.Opacity = 1;

            (BotonAdjuntar as ImageButton).IsEnabled = true;    
            
            (BotonEnlace as ImageButton).IsEnabled = true;    
        }

        #region Plantillas

        /// <summary>
        /// Plantilla de un destinatario seleccionado
        /// </summary>
        DataTemplate CrearPlantillaDestinatario()
        {
            return new DataTemplate(() =>
            {
                var etiquetaNombre = new Label
                {
                    TextColor = Color.DeepSkyBlue,
                    Margin = new Thickness(5, 0, 0, 3),
                    FontSize = 14
                };
                // The binding is set by property name, so renaming the model's property also
                // updates this binding.
                etiquetaNombre.SetBinding(Label.TextProperty, nameof(RecipientsModel.Nombre));

                var botonBorrar = new ImageButton
                {
                    StyleId = "BotonBorrarDestinatario",
                    IsVisible = Device.RuntimePlatform == Device.Android,
                    Source = "cerrar.png",
                    HeightRequest = 15,
                    WidthRequest = 15,
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    BackgroundColor = Color.Transparent,
                    Margin = new Thickness(0, 0, 5, 0)
                };
                // The handler reads the item from this button's binding context, so the button
                // must stay inside the row built by this template.
                botonBorrar.Clicked += BotonBorrarDestinatario_Clicked;

                var contenedor = new StackLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 2
                };
                contenedor.Children.Add(etiquetaNombre);
                contenedor.Children.Add(botonBorrar);

                return contenedor;
            });
        }

        /// <summary>
        /// Plantilla de una imagen adjunta
        /// </summary>
        DataTemplate CrearPlantillaImagen()
        {
            return new DataTemplate(() =>
            {
                var imagen = new Image
                {
                    HeightRequest = 100,
                    Margin = new Thickness(5, 0, 0, 0)
                };
                // The image source comes straight from the model's path, so removing the item from
                // the list also removes the picture.
                imagen.SetBinding(Image.SourceProperty, nameof(ImageModel.Path));

                var botonBorrar = new ImageButton
                {
                    StyleId = "BotonBorrarImagen",
                    Source = "cerrar.png",
                    HeightRequest = 15,
                    WidthRequest = 15,
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    BackgroundColor = Color.Transparent,
                    Margin = new Thickness(0, 0, 5, 0)
                };
                // The handler reads the item from this button's binding context, so the button
                // must stay inside the row built by this template.
                botonBorrar.Clicked += BotonBorrarImagen_Clicked;

                var contenedor = new StackLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 2
                };
                contenedor.Children.Add(imagen);
                contenedor.Children.Add(botonBorrar);

                return contenedor;
            });
        }

        #endregion
    }
}
