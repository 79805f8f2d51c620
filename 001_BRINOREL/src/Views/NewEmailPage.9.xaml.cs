using BRINOREL.Models;
using BRINOREL.ViewModels;
using System;
using Xamarin.Forms;

namespace BRINOREL.Views
{
    public partial class NewEmailPage : ContentPage
    {
        /// <summary>
        /// Cargar la pagina de nuevo correo
        /// </summary>
        public NewEmailPage(String ruta)
        {
            // VM reads BindingContext, so it must already hold a NewEmailViewModel after
            // InitializeComponent; if it is null, setting Ruta throws NullReferenceException, and
            // any other type throws InvalidCastException.
            InitializeComponent();
            VM.Ruta = ruta;
            BindingContext = VM;
        }

        /// <summary>
        /// This only casts BindingContext and creates no view model, so it must not be read before
        /// a NewEmailViewModel is assigned.
        /// </summary>
        private NewEmailViewModel VM => (NewEmailViewModel)BindingContext;


        /// <summary>
        /// Cargar la pagina de nuevo correo
        /// </summary>
        public NewEmailPage()
        {
            InitializeComponent();
            // Without a path, the app's base folder becomes the storage path.
            VM.Ruta = @""+AppDomain.CurrentDomain.BaseDirectory;
            BindingContext = VM;
        }

        /// <summary>
        /// Plantilla para mostrar el nombre de cada destinatario
        /// </summary>
        private static DataTemplate CreateRecipientTemplate()
        {
            return new DataTemplate(() =>
            {
                var nombre = new Label
                {
                    TextColor = Color.Black
                };
                // nameof keeps the binding path tied to the Nombre property if it is renamed.
                nombre.SetBinding(Label.TextProperty, nameof(RecipientsModel.Nombre));

                var contenido = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness(15, 0, 0, 0)
                };
                contenido.Children.Add(nombre);
                Grid.SetRow(contenido, 0);

                var grid = new Grid
                {
                    Margin = new Thickness(5),
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // A single star row gives the content all of the grid's height.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                grid.Children.Add(contenido);

                var raiz = new StackLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                raiz.Children.Add(grid);
                return raiz;
            });
        }
    }
}
