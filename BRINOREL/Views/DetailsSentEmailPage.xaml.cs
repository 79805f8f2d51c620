/*
 * Code-behind for a page that shows the details of a sent email, with collections of image and
 * link buttons and a popup that displays a link in a web view. The item templates and the popup's
 * header and content are built in code. A link tap stores the URL in urlBrowser, passes it to the
 * view model's SetWebView and opens the popup. From the popup, the user can close it, which clears
 * urlBrowser, or open the stored URL in the system browser. An image tap takes the file name from
 * the bound path and opens a pre-signed URL for it externally.
 */
using Acr.UserDialogs;
using BRINOREL.Helpers;
using BRINOREL.Resources;
using BRINOREL.Static;
using BRINOREL.ViewModels;
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace BRINOREL.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailsSentEmailPage : ContentPage
    {
        /// <summary>
        /// Created once in the constructor and used as the page's BindingContext;
        /// BotonOpenLink_Clicked calls SetWebView on it to load the chosen link.
        /// </summary>
        DetailsSentEmailViewModel viewModel;
        /// <summary>
        /// URL of the link open in the popup: set when a link button is tapped, emptied by the
        /// close button, and read by the open-in-browser button.
        /// </summary>
        private string urlBrowser = string.Empty;
        public DetailsSentEmailPage()
        {
            InitializeComponent();

            viewModel = new DetailsSentEmailViewModel();
            BindingContext = viewModel;
            // The named elements these lines use are created by InitializeComponent, so the
            // templates can only be assigned after that call.
            ImagesCollection.ItemTemplate = CreateImageTemplate();
            LinksCollection.ItemTemplate = CreateLinkTemplate();
            // The popup's header and body are supplied as templates rather than declared in XAML.
            Modal_WebView.PopupView.HeaderTemplate = CreateLinkLabelTemplate();
            Modal_WebView.PopupView.ContentTemplate = CreateLinkPopupTemplate();
        }

        private async void BotonAtras_Clicked(System.Object sender, System.EventArgs e)
        {
            // Empties the shared outbox list held in Session before leaving; the hardware back
            // path in OnBackButtonPressed does not do this.
            Session.OutboxMessages = null;

            // ".." pops one level of Shell navigation.
            await Shell.Current.GoToAsync("..");
        }

        protected override bool OnBackButtonPressed()
        {
            // While the popup is open, hardware back closes it and returns true so the page stays.
            if (Modal_WebView.IsOpen)
            {
                Modal_WebView.IsOpen = false;
                return true;
            }

            // Otherwise the base handler closes this modal page; returning true consumes the press.
            base.OnBackButtonPressed();
            return true;
        }

        private void BotonOpenLink_Clicked(object sender, EventArgs e)
        {
            // The parameter comes from the "link" binding set in CreateLinkTemplate.
            string commandParameter = (string)((Button)sender).CommandParameter;
            // Kept so BotonAbrirNavegador_Clicked can open the same URL later, after the popup is
            // showing.
            this.urlBrowser = commandParameter;
            viewModel.SetWebView(commandParameter);
            Modal_WebView.IsOpen = true;
        }
        private async void BotonOpenImage_Clicked(object sender, EventArgs e)
        {
            try
            {
                await Xamarin.Essentials.Browser.OpenAsync(AWS3Service.GeneratePreSignedURL(((string)((Button)sender).CommandParameter).Split('?').FirstOrDefault().Split('/').LastOrDefault()), BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception)
            {
                // Any exception from building the URL or launching the browser gives the same
                // Spanish toast instead of crashing the async void handler.
                UserDialogs.Instance.Toast("No se puede abrir la imagen, inténtelo de nuevo más tarde");
            }
        }
        
        private void BotonCerrarLink_Clicked(object sender, EventArgs e)
        {
            // Cleared so no stale URL remains once the popup is closed.
            this.urlBrowser = String.Empty;
            Modal_WebView.IsOpen = false;
        }

        private async void BotonAbrirNavegador_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Opens whatever urlBrowser holds at the moment of the tap; any exception from the
                // launch becomes a localized toast.
                await Browser.OpenAsync(urlBrowser, BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception)
            {
                UserDialogs.Instance.Toast(BRINOREL.Resources.Resources.Error_AbrirLinkMensaje);
            }

        }


        /// <summary>
        /// Each image item must expose "Label" and "Path" properties; binding paths are
        /// case-sensitive, and the link template uses lowercase "label" and "link" instead.
        /// </summary>
        private DataTemplate CreateImageTemplate()
        {
            return new DataTemplate(() =>
            {
                var layout = new StackLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 2
                };

                var button = new Button
                {
                    TextColor = Color.Black,
                    Margin = new Thickness(10, 0, 0, 0),
                    BackgroundColor = Color.DarkGray,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    TextTransform = TextTransform.None,
                    Opacity = 0.5,
                    Padding = new Thickness(10, 0, 10, 0)
                };
                button.SetBinding(Button.TextProperty, "Label");
                button.SetBinding(Button.CommandParameterProperty, "Path");
                // The handler is attached to every button the template creates and finds its data
                // through the sender's CommandParameter, not through a field.
                button.Clicked += BotonOpenImage_Clicked;
                SetPlatformCornerRadius(button);

                layout.Children.Add(button);
                return layout;
            });
        }

        private DataTemplate CreateLinkTemplate()
        {
            return new DataTemplate(() =>
            {
                var layout = new StackLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 2
                };

                var button = new Button
                {
                    StyleId = "BotonOpenLink",
                    TextColor = Color.Black,
                    Margin = new Thickness(10, 0, 0, 0),
                    BackgroundColor = Color.DarkGray,
                    TextTransform = TextTransform.None,
                    Opacity = 0.5,
                    Padding = new Thickness(10, 0, 10, 0)
                };

                // Each template instance gets its own NameScope on its layout, so the name
                // "BotonOpenLink" is registered once per row without clashing with other rows.
                var nameScope = new NameScope();
                NameScope.SetNameScope(layout, nameScope);
                ((INameScope)nameScope).RegisterName("BotonOpenLink", button);

                // Lowercase paths: link items must expose "label" and "link" exactly.
                button.SetBinding(Button.TextProperty, "label");
                button.SetBinding(Button.CommandParameterProperty, "link");
                button.Clicked += BotonOpenLink_Clicked;
                SetPlatformCornerRadius(button);

                layout.Children.Add(button);
                return layout;
            });
        }

        /// <summary>
        /// Only Android and iOS get a rounded radius; any other platform keeps the button's
        /// default.
        /// </summary>
        private static void SetPlatformCornerRadius(Button button)
        {
            if (Device.RuntimePlatform == Device.Android)
            {
                button.CornerRadius = 25;
            }
            else if (Device.RuntimePlatform == Device.iOS)
            {
                button.CornerRadius = 22;
            }
        }

        /// <summary>
        /// The header text is localized through TranslateExtension, called directly with a null
        /// service provider.
        /// </summary>
        private DataTemplate CreateLinkLabelTemplate()
        {
            return new DataTemplate(() =>
            {
                var label = new Label
                {
                    Text = (string)new TranslateExtension { Text = "Enlace" }.ProvideValue(null),
                    TextColor = Color.Black,
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 15,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    Padding = new Thickness(30, 0, 0, 0)
                };
                return label;
            });
        }

        /// <summary>
        /// Builds the popup body as a two-row grid: the web view fills the star row, and a row
        /// sized to its content holds two equal-width buttons, close on the left and
        /// open-in-browser on the right.
        /// </summary>
        private DataTemplate CreateLinkPopupTemplate()
        {
            return new DataTemplate(() =>
            {
                var webView = new WebView
                {
                    WidthRequest = 1000,
                    HeightRequest = 1000,
                    Margin = new Thickness(20, 20, 20, 0)
                };
                // The web view's Source follows the "WebView" property of whatever binding context
                // the popup content receives.
                webView.SetBinding(WebView.SourceProperty, "WebView");

                var webViewLayout = new StackLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                webViewLayout.Children.Add(webView);
                // Row 0 is the star row, so the web view takes the height the button row leaves.
                Grid.SetRow(webViewLayout, 0);

                var botonCerrarLink = new Button
                {
                    StyleId = "BotonCerrarLink",
                    FontAttributes = FontAttributes.Bold,
                    BackgroundColor = Color.FromRgb(20, 44, 76),
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    CornerRadius = Device.RuntimePlatform == Device.Android ? 30 : 20,
                    Text = (string)new TranslateExtension { Text = "Cerrar" }.ProvideValue(null),
                    TextColor = Color.White,
                    TextTransform = TextTransform.None,
                    FontSize = 15,
                    HeightRequest = Device.RuntimePlatform == Device.Android ? 45 : 40
                };
                // Closing through this button also empties urlBrowser, unlike hardware back, which
                // only sets IsOpen to false.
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
                    Text = (string)new TranslateExtension { Text = "AbrirNavegador" }.ProvideValue(null),
                    TextColor = Color.White,
                    TextTransform = TextTransform.None,
                    FontSize = 15,
                    HeightRequest = Device.RuntimePlatform == Device.Android ? 45 : 40
                };
                botonAbrirNavegador.Clicked += BotonAbrirNavegador_Clicked;

                var openLayout = new StackLayout();
                openLayout.Children.Add(botonAbrirNavegador);
                // Column 1 places this button to the right of the close button in column 0.
                Grid.SetColumn(openLayout, 1);

                var buttonsGrid = new Grid();
                // Two star columns split the available width equally between the two buttons.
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
                // Row 1 has Auto height, so the buttons keep their requested height (45 on
                // Android, 40 elsewhere) at the bottom.
                Grid.SetRow(buttonsLayout, 1);

                var contentGrid = new Grid
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                // Order matters: the first definition is the star row for the web view and the
                // second is the auto row for the buttons, matching the Grid.SetRow values above.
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
    }
}
