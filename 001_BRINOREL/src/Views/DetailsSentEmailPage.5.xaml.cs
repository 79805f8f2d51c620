using System;
using Syncfusion.XForms.PopupLayout;
using BRINOREL.RestService.Responses;
using BRINOREL.RestService.Services;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BRINOREL.ViewModels;
using Refit;
using Newtonsoft.Json;
using BRINOREL.Resources;
using Xamarin.Forms.PlatformConfiguration;
using Acr.UserDialogs;

namespace BRINOREL.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailsSentEmailPage : ContentPage
    {

        public DetailsSentEmailPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the popup content: a web view in a star-sized row above an auto-sized row holding
        /// two equal-width buttons, Close on the left and Open in browser on the right.
        /// </summary>
        private DataTemplate CreateLinkTemplate()
        {
            return new DataTemplate(() =>
            {
                var webView = new WebView
                {
                    WidthRequest = 1000,
                    HeightRequest = 1000,
                    Margin = new Thickness(20, 20, 20, 0)
                };
                // The binding path is resolved against whatever BindingContext the template
                // instance receives, so that object must expose a property named "WebView" holding
                // a source the web view can use.
                webView.SetBinding(WebView.SourceProperty, "WebView");

                var webViewLayout = new StackLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                webViewLayout.Children.Add(webView);
                Grid.SetRow(webViewLayout, 0);

                var botonCerrarLink = new Button
                {
                    StyleId = "BotonCerrarLink",
                    FontAttributes = FontAttributes.Bold,
                    BackgroundColor = Color.FromRgb(20, 44, 76),
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    CornerRadius = Device.RuntimePlatform == Device.Android ? 30 : 20,
                    Text = (string)((IMarkupExtension)new TranslateExtension { Text = "Cerrar" }).ProvideValue(null),
                    TextColor = Color.White,
                    TextTransform = TextTransform.None,
                    FontSize = 15,
                    HeightRequest = Device.RuntimePlatform == Device.Android ? 45 : 40
                };
                // Handlers are attached each time the template is instantiated, so every copy of
                // these buttons calls back into this page.
                botonCerrarLink.Clicked += BotonCerrarLink_Clicked;

                var closeLayout = new StackLayout();
                closeLayout.Children.Add(botonCerrarLink);
                Grid.SetColumn(closeLayout, 0);

                var botonAbrirNavegador = new Button
                {
                    StyleId = "BotonAbrirNavegador",
                    FontAttributes = FontAttributes.Bold,
                    BackgroundColor = Color.FromRgb(245, 190, 11),
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    CornerRadius = Device.RuntimePlatform == Device.Android ? 30 : 20,
                    Text = (string)((IMarkupExtension)new TranslateExtension { Text = "AbrirNavegador" }).ProvideValue(null),
                    TextColor = Color.White,
                    TextTransform = TextTransform.None,
                    FontSize = 15,
                    HeightRequest = Device.RuntimePlatform == Device.Android ? 45 : 40
                };
                botonAbrirNavegador.Clicked += BotonAbrirNavegador_Clicked;

                var openLayout = new StackLayout();
                openLayout.Children.Add(botonAbrirNavegador);
                Grid.SetColumn(openLayout, 1);

                var buttonsGrid = new Grid();
                buttonsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                buttonsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                buttonsGrid.Children.Add(closeLayout);
                buttonsGrid.Children.Add(openLayout);

                var buttonsLayout = new StackLayout
                {
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness(10, 0, 10, 20)
                };
                buttonsLayout.Children.Add(buttonsGrid);
                Grid.SetRow(buttonsLayout, 1);

                var contentGrid = new Grid
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                // The auto-height row sizes to the buttons, and the star row gives the web view
                // whatever height remains.
                contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                contentGrid.Children.Add(webViewLayout);
                contentGrid.Children.Add(buttonsLayout);

                var root = new StackLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness(0),
                    Padding = new Thickness(0)
                };
                root.Children.Add(contentGrid);
                return root;
            });
        }

        /// <summary>
        /// Pops the top modal page on this page's navigation stack, so the content only closes
        /// correctly when this page was pushed modally.
        /// </summary>
        private void BotonCerrarLink_Clicked(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }

        /// <summary>
        /// Async void is used because this is an event handler; the try block turns any error from
        /// building the Uri or launching the browser into a generic alert instead of a crash.
        /// </summary>
        private async void BotonAbrirNavegador_Clicked(object sender, EventArgs e)
        {
            // A null path means no talk link exists yet, so the user is told one will be added
            // within 12 hours instead of opening the browser.
            if (((DetailsSentEmailViewModel)BindingContext).PredicadorPath != null)
            {
                try
                {

                    string url = "https://videos.example" + ((DetailsSentEmailViewModel)BindingContext).PredicadorPath;
                    if (String.IsNullOrWhiteSpace(url))
                    {
                        await UserDialogs.Instance.AlertAsync("No hay ningún enlace disponible, uno será añadido en las próximas 12 horas", "Info.");
                        return;
                    }

                    
                    // Throws UriFormatException for a path that does not form a valid absolute
                    // URI, which the catch below reports.
                    Uri uri = new Uri(url);

                    // SystemPreferred opens the link in the platform's in-app browser when one is
                    // available instead of leaving the app.
                    await Browser.OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
                }
                catch (Exception)
                {
                    await UserDialogs.Instance.AlertAsync("Algo salió mal.", "Error.");
                }
            }
            else
            {
                await UserDialogs.Instance.AlertAsync("No hay ningún enlace disponible, uno será añadido en las próximas 12 horas", "Info.");
            }
        }
    }
}
