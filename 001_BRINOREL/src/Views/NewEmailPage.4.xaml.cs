using Plugin.FirebasePushNotification;
using Plugin.Media;
using Plugin.Media.Abstractions;
using BRINOREL.Api;
using BRINOREL.Api.Models;
using BRINOREL.Api.Praxis;
using BRINOREL.Models;
using BRINOREL.Models.Constancia;
using BRINOREL.Resources;
using BRINOREL.Services;
using BRINOREL.Services.Interfaces;
using BRINOREL.Util;
using BRINOREL.ViewModels;
using Syncfusion.SfPopupLayout.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BRINOREL.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewEmailPage : ContentPage
    {
        /// <summary>
        /// Builds one row per attached link: its name, then a 15x15 remove button.
        /// </summary>
        private DataTemplate CreateLinkTemplate()
        {
            return new DataTemplate(() =>
            {
                var nameLabel = new Label
                {
                    TextColor = Color.DeepSkyBlue,
                    Margin = new Thickness(5, 0, 0, 0),
                    FontSize = 14
                };
                // Binds by LinkModel.Name, so the row's BindingContext must be a LinkModel.
                nameLabel.SetBinding(Label.TextProperty, nameof(LinkModel.Name));

                var botonBorrarEnlace = new ImageButton
                {
                    StyleId = "BotonBorrarEnlace",
                    Source = "cerrar.png",
                    HeightRequest = 15,
                    WidthRequest = 15,
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    BackgroundColor = Color.Transparent,
                    Margin = new Thickness(0, 0, 5, 0)
                };
                // Each row created by the template subscribes its own button to the same handler.
                botonBorrarEnlace.Clicked += BotonBorrarEnlace_Clicked;

                return new StackLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 2,
                    Children = { nameLabel, botonBorrarEnlace }
                };
            });
        }

        /// <summary>
        /// Caption label is centred and bold; its text starts empty, and the 20-unit left padding
        /// shifts the centre rightward.
        /// </summary>
        private DataTemplate CreateTitleTemplate()
        {
            return new DataTemplate(() => new Label
            {
                Text = "",
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                FontSize = 15,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Padding = new Thickness(20, 0, 0, 0)
            });
        }
    }
}
