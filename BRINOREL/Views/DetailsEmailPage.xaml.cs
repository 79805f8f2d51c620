/*
 * Shows one message in a page whose layout is built entirely in code by BuildContent, with
 * DetailsEmailViewModel as the binding context. The card's labels and collections bind to the view
 * model's ReceivedDate, Name, Topic, Text, ImagesModel and Links properties, and a Syncfusion
 * popup hosts a web view bound to its WebView property. The message being shown is read from
 * Session.InboxMessages, which going back or a successful delete clears. Tapping a link opens the
 * system browser on Android; on other platforms it opens the popup, whose browser button reuses
 * the URL kept in urlBrowser. The static display-info event sets the view model's Orientation
 * flag; OnAppearing adds the handler and OnDisappearing removes it.
 */
using Acr.UserDialogs;
using BRINOREL.Controls;
using BRINOREL.Helpers;
using BRINOREL.Models;
using BRINOREL.Resources;
using BRINOREL.RestService;
using BRINOREL.Static;
using BRINOREL.ViewModels;
using Syncfusion.XForms.ComboBox;
using Syncfusion.XForms.PopupLayout;
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Color = Xamarin.Forms.Color;
using DisplayOrientation=Xamarin.Essentials.DisplayOrientation;

namespace BRINOREL.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailsEmailPage : ContentPage
    {
        /// <summary>
        /// Assigned only in the parameterless constructor. The reply, link and delete handlers call
        /// through it for the EstaNavegando flag, SetWebView and DeleteMail.
        /// </summary>
        private DetailsEmailViewModel viewModel;
        /// <summary>
        /// Last link URL tapped, recorded on both platform branches of BotonOpenLink_Clicked.
        /// BotonAbrirNavegador_Clicked opens it from the popup, and closing the popup resets it to
        /// empty.
        /// </summary>
        private string urlBrowser = string.Empty;
        /// <summary>
        /// BuildContent reads the TemplateLink and TemplateLinkHeader entries from the page's
        /// Resources, so it runs after InitializeComponent has loaded the XAML part. This
        /// constructor leaves detailsEmailViewModel unset; OnAppearing fills it from
        /// BindingContext.
        /// </summary>
        public DetailsEmailPage()
        {
            InitializeComponent();
            BuildContent();
            viewModel = new DetailsEmailViewModel();
            BindingContext = viewModel;
            // Subscribing here and again in OnAppearing does not double the handler, because
            // OnAppearing removes it before adding it.
            Xamarin.Essentials.DeviceDisplay.MainDisplayInfoChanged += DeviceDisplay_MainDisplayInfoChanged;
        }

        /// <summary>
        /// Clears the shared current message before popping back with "..", the Shell route to the
        /// previous page.
        /// </summary>
        private async void BotonAtras_Clicked(object sender, EventArgs e)
        {
            Session.InboxMessages = null;
            await Shell.Current.GoToAsync("..");
        }

        /// <summary>
        /// Returning true marks the hardware back press as handled, so it does nothing. Only the
        /// top-bar back button leaves the page, and that button also clears Session.InboxMessages.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        protected override void OnAppearing()
        {
            // Resets the reply guard each time the page shows again, for example after the compose
            // modal closes, so Reply works again.
            viewModel.EstaNavegando = false;
            base.OnAppearing();
            // Gives the orientation handler a target when the page was made with the parameterless
            // constructor, which set only viewModel.
            detailsEmailViewModel = (DetailsEmailViewModel)BindingContext;
            // Taken off in OnDisappearing, so it is added again each time the page comes back.
            Xamarin.Essentials.DeviceDisplay.MainDisplayInfoChanged -= DeviceDisplay_MainDisplayInfoChanged;
            // Because of the removal just above, this leaves exactly one handler, even on the
            // first appearance when the constructor has already subscribed.
            Xamarin.Essentials.DeviceDisplay.MainDisplayInfoChanged += DeviceDisplay_MainDisplayInfoChanged;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // The static event would otherwise keep this page alive after it is closed.
            Xamarin.Essentials.DeviceDisplay.MainDisplayInfoChanged -= DeviceDisplay_MainDisplayInfoChanged;
        }

        /// <summary>
        /// EstaNavegando stops repeated taps from pushing several compose pages while the first is
        /// loading; on iOS the check is bypassed and each tap goes through. The recipient list is
        /// fetched and stored in Session.Recipients before NewEmailPage is constructed and pushed
        /// modally.
        /// </summary>
        private async void BotonResponder_Clicked(object sender, EventArgs e)
        {
            if (!viewModel.EstaNavegando || Device.RuntimePlatform == Device.iOS)
            {
                viewModel.EstaNavegando = true;
                Session.Recipients = await DependencyService.Get<IMensaPrivoliaApi>().AvailableRecipientsAsync(Session.Instance.instance);
                await Application.Current.MainPage.Navigation.PushModalAsync(new NewEmailPage());
            }
        }

        /// <summary>
        /// Reads the URL from the tapped button's CommandParameter. On Android it opens the address
        /// in the system-preferred browser and shows a toast if that fails. On other platforms it
        /// shows the in-page popup instead.
        /// </summary>
        private async void BotonOpenLink_Clicked(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == Device.Android)
            {
                var button = (Button)sender;
                var itemUrl = (string)button.CommandParameter;
                urlBrowser = itemUrl;

                // Browser.OpenAsync reads viewModel.WebView rather than itemUrl, so SetWebView
                // must run first.
                viewModel.SetWebView(itemUrl);
                try
                {
                    await Browser.OpenAsync(viewModel.WebView, BrowserLaunchMode.SystemPreferred);
                }
                catch (Exception)
                {
                    UserDialogs.Instance.Toast(BRINOREL.Resources.Resources.Error_AbrirLinkMensaje);
                }
            }
            else
            {
                var button = (Button)sender;
                var itemUrl = (string)button.CommandParameter;
                urlBrowser = itemUrl;

                viewModel.SetWebView(itemUrl);
                // The popup's content, built by LoadLinkTemplate, binds its WebView Source to the
                // path WebView, which SetWebView has just updated.
                Modal_WebView.IsOpen = true;
            }
        }

        private async void BotonOpenImage_Clicked(object sender, EventArgs e)
        {
            try
            {
                var button = (Button)sender;
                var itemUrl = button.CommandParameter;
                string[] linkSegments = ((string)itemUrl).Split('?').FirstOrDefault().Split('/');
                string fileName = linkSegments.LastOrDefault();
                // Only the last path segment is passed, so folder parts of the stored path play no
                // part in the generated URL.
                var url60s = AWS3Service.GeneratePreSignedURL(fileName);

                await Browser.OpenAsync(url60s, BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception)
            {
                UserDialogs.Instance.Toast(BRINOREL.Resources.Resources.Error_AbrirImagenMensaje);
            }
        }

        /// <summary>
        /// Asks for confirmation with a dialog whose texts are written inline. It shows a
        /// black-masked loading overlay during DeleteMail; the using block disposes it whether the
        /// delete succeeds or not. It navigates back only when DeleteMail returns true.
        /// </summary>
        private async void BotonDeleteMail_Clicked(object sender, EventArgs e)
        {
            var Respuesta = await Application.Current.MainPage.DisplayAlert("¿Proceder con la acción?", "Esto eliminará el mensaje de tu buzón de entrada.", "Aceptar", "Cancelar");
            if(Respuesta)
            {
                using (UserDialogs.Instance.Loading(BRINOREL.Resources.Resources.Cargando, null, null, true, MaskType.Black))
                {
                    if (await viewModel.DeleteMail(Session.InboxMessages.id))
                        await Shell.Current.GoToAsync("..");
                }
            }
        }

        /// <summary>
        /// Closes the popup and empties urlBrowser, so the browser button no longer points at the
        /// closed link.
        /// </summary>
        private void BotonCerrarLink_Clicked(object sender, EventArgs e)
        {
            urlBrowser = string.Empty;
            Modal_WebView.IsOpen = false;
        }

        /// <summary>
        /// Opens the URL remembered from the last link tap with the default launch mode, and shows
        /// the link-error toast on any exception.
        /// </summary>
        private async void BotonAbrirNavegador_Clicked(object sender, EventArgs e)
        {
            try
            {
                await Browser.OpenAsync(urlBrowser);
            }
            catch (Exception)
            {
                UserDialogs.Instance.Toast(BRINOREL.Resources.Resources.Error_AbrirLinkMensaje);
            }
        }

        /// <summary>
        /// Target of orientation updates. Set by the view-model constructor or by OnAppearing; the
        /// display handler does nothing while it is null.
        /// </summary>
        private DetailsEmailViewModel detailsEmailViewModel;

        /// <summary>
        /// Created in BuildContent rather than by the XAML loader; the handlers use Modal_WebView
        /// to open and close the link popup.
        /// </summary>
        private ImageButton BotonAtras;
        private ImageButton BotonDeleteMail;
        private ImageButton BotonResponder;
        private SfPopupLayout Modal_WebView;


        /// <summary>
        /// Landscape sets Orientation to true and any other known orientation sets it to false.
        /// Unknown leaves the previous value in place, and nothing happens before
        /// detailsEmailViewModel is set.
        /// </summary>
        private void DeviceDisplay_MainDisplayInfoChanged(object sender, Xamarin.Essentials.DisplayInfoChangedEventArgs e)
        {

            if (detailsEmailViewModel != null)
            {
                if (e.DisplayInfo.Orientation != DisplayOrientation.Unknown)
                {
                    if (e.DisplayInfo.Orientation == DisplayOrientation.Landscape)
                    {
                        detailsEmailViewModel.Orientation = true;
                    }
                    else
                    {
                        detailsEmailViewModel.Orientation = false;
                    }
                }
            }
        }

        /// <summary>
        /// Binds the page to the given view model and keeps it as the orientation target. An
        /// exception from building or binding is written to the console and swallowed, so the page
        /// object is still returned.
        /// </summary>
        public DetailsEmailPage(DetailsEmailViewModel _detailsEmailViewModel)
        {
            try
            {
                InitializeComponent();
                BuildContent();
                BindingContext = _detailsEmailViewModel;
                detailsEmailViewModel = _detailsEmailViewModel;

                // Subscribes to a static event; OnDisappearing removes the handler again, so the
                // event does not keep the page alive.
                Xamarin.Essentials.DeviceDisplay.MainDisplayInfoChanged += DeviceDisplay_MainDisplayInfoChanged;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }





        /// <summary>
        /// Evaluates TranslateExtension in code with no service provider and casts the result to
        /// string, so code-built labels use the same key lookup as the markup extension, for keys
        /// such as "Cerrar".
        /// </summary>
        private static string Translate(string key)
        {
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }

        /// <summary>
        /// Builds the whole visual tree. mainGrid has three rows: an Auto toolbar, a 5-unit orange
        /// separator and a Star row holding the rounded card. The card's grid has rows: Auto sender
        /// and date, Auto name, 60 subject, Star body, 80 images, 80 links, and a 1-unit row
        /// holding the popup host. Each section is placed by Grid.SetRow before being added, so row
        /// numbers here must match those definitions.
        /// </summary>
        private void BuildContent()
        {
            // Keeps the page content inside the iOS safe area.
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            BackgroundColor = Color.White;
            BackgroundImageSource = "PrivoliaBackground_Preferences.png";
            // Shell presents the page as an animated modal, and the flyout menu cannot be opened
            // from it.
            Shell.SetPresentationMode(this, PresentationMode.ModalAnimated);
            Shell.SetFlyoutBehavior(this, FlyoutBehavior.Disabled);

            // Top bar with the navigation and action buttons
            BotonAtras = new ImageButton
            {
                Source = "Atras_Orange.png",
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 25
            };
            BotonAtras.Clicked += BotonAtras_Clicked;

            BotonDeleteMail = new ImageButton
            {
                Source = "Delete_Orange.png",
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 30,
                Margin = new Thickness(200, 0, 0, 0)
            };
            // The lambda drops the click arguments and starts the async void delete flow, which
            // uses the localized confirmation texts.
            BotonDeleteMail.Clicked += (s, e) => DeleteEmail_ClickedAsync();

            BotonResponder = new ImageButton
            {
                Source = "reply.png",
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 30
            };
            BotonResponder.Clicked += BotonResponder_Clicked;

            var topSpacer = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // The spacer and the toolbar share row 0, so the spacer sits behind the buttons.
            Grid.SetRow(topSpacer, 0);

            var toolbar = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(15, 0, 15, 0)
            };
            Grid.SetRow(toolbar, 0);
            toolbar.Children.Add(BotonAtras);
            toolbar.Children.Add(BotonDeleteMail);
            toolbar.Children.Add(BotonResponder);

            var separator = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Orange,
                Margin = new Thickness(0),
                Padding = new Thickness(0)
            };
            // Row 1 is 5 units high, so this orange-filled layout draws as a thin line under the
            // toolbar.
            Grid.SetRow(separator, 1);

            // Sender and date
            var sentByLabel = new Label
            {
                Text = Translate("EnviadoPor"),
                FontAttributes = FontAttributes.Bold,
                FontSize = 15,
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };

            var dateLabel = new Label
            {
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                FontSize = 15,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            // The format gives two-digit day and month and a four-digit year, separated by
            // slashes; day 5 of month 7 shows as 05/07/ followed by the year.
            dateLabel.SetBinding(Label.TextProperty, "ReceivedDate", stringFormat: "{0:dd/MM/yyyy}");

            var senderHeader = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(10, 10, 15, 0),
                Orientation = StackOrientation.Horizontal
            };
            Grid.SetRow(senderHeader, 0);
            senderHeader.Children.Add(sentByLabel);
            senderHeader.Children.Add(dateLabel);

            var nameLabel = new Label
            {
                TextColor = Color.Black,
                FontSize = 14,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            nameLabel.SetBinding(Label.TextProperty, "Name");
            Grid.SetRow(nameLabel, 1);
            Grid.SetColumn(nameLabel, 0);

            var senderName = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(20, 0, 15, 0)
            };
            Grid.SetRow(senderName, 1);
            senderName.Children.Add(nameLabel);

            // Subject
            var subjectTitleLabel = new Label
            {
                Text = Translate("Asunto_Detalles"),
                FontAttributes = FontAttributes.Bold,
                FontSize = 15,
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(0)
            };
            Grid.SetRow(subjectTitleLabel, 0);

            var subjectLabel = new SelectableLabel
            {
                TextColor = Color.Black,
                FontAttributes = FontAttributes.None,
                FontSize = 14,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(10, 0, 0, 0)
            };
            subjectLabel.SetBinding(Label.TextProperty, "Topic");
            Grid.SetRow(subjectLabel, 1);

            var subjectGrid = new Grid();
            subjectGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            subjectGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            subjectGrid.Children.Add(subjectTitleLabel);
            subjectGrid.Children.Add(subjectLabel);

            var subjectSection = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(10, 10, 15, 0),
                Orientation = StackOrientation.Horizontal
            };
            // Row 2 is 60 units high, so the subject block is sized to that row rather than to its
            // text.
            Grid.SetRow(subjectSection, 2);
            subjectSection.Children.Add(subjectGrid);

            // Message body
            var messageTitleLabel = new Label
            {
                Text = Translate("Mensaje_Detalles"),
                FontAttributes = FontAttributes.Bold,
                FontSize = 15,
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(0)
            };

            var messageTitle = new StackLayout();
            messageTitle.Children.Add(messageTitleLabel);

            var messageLabel = new SelectableLabel
            {
                TextColor = Color.Black,
                FontSize = 13,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(10, 0, 0, 0)
            };
            messageLabel.SetBinding(Label.TextProperty, "Text");

            var messageContent = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            messageContent.Children.Add(messageLabel);

            // The body scrolls inside the Star row, which takes whatever height the fixed and Auto
            // rows of the card leave.
            var messageScroll = new ScrollView
            {
                VerticalOptions = LayoutOptions.Start,
                Content = messageContent
            };

            var messageBody = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            messageBody.Children.Add(messageScroll);

            var messageSection = new StackLayout
            {
                Margin = new Thickness(10, 10, 15, 0)
            };
            Grid.SetRow(messageSection, 3);
            messageSection.Children.Add(messageTitle);
            messageSection.Children.Add(messageBody);

            // Images
            var imagesTitleLabel = new Label
            {
                Text = Translate("Imagenes"),
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                FontSize = 15
            };

            // Shows one button per ImagesModel item in a horizontal strip. The buttons come from
            // CreateImageButtonTemplate and open the image through BotonOpenImage_Clicked.
            var imagesCollection = new CollectionView
            {
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal),
                ItemTemplate = CreateImageButtonTemplate()
            };
            imagesCollection.SetBinding(ItemsView.ItemsSourceProperty, "ImagesModel");

            var imagesSection = new StackLayout
            {
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(10, 10, 15, 0)
            };
            Grid.SetRow(imagesSection, 4);
            imagesSection.Children.Add(imagesTitleLabel);
            imagesSection.Children.Add(imagesCollection);

            // Links
            var linksTitleLabel = new Label
            {
                Text = Translate("Enlaces"),
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                FontSize = 15
            };

            // Link items use the TemplateLink resource and bind to the view model's Links
            // collection in a horizontal strip.
            var linksCollection = new CollectionView
            {
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal),
                ItemTemplate = (DataTemplate)Resources["TemplateLink"]
            };
            linksCollection.SetBinding(ItemsView.ItemsSourceProperty, "Links");

            var linksSection = new StackLayout
            {
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(10, 10, 15, 0)
            };
            Grid.SetRow(linksSection, 5);
            linksSection.Children.Add(linksTitleLabel);
            linksSection.Children.Add(linksCollection);

            // Popup for linked content
            var popupView = new PopupView
            {
                BackgroundColor = Color.White,
                ShowCloseButton = true,
                ShowFooter = false,
                ShowHeader = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                AnimationMode = AnimationMode.Zoom
            };
            var popupStyle = new PopupStyle
            {
                BorderThickness = 0,
                CornerRadius = 20,
                OverlayOpacity = 0.7
            };
            popupView.PopupStyle = popupStyle;
            popupView.HeaderTemplate = (DataTemplate)Resources["TemplateLinkHeader"];
            // The content is created by calling LoadLinkTemplate whenever the template is
            // instantiated.
            popupView.ContentTemplate = new DataTemplate(LoadLinkTemplate);

            Modal_WebView = new SfPopupLayout
            {
                IsOpen = false,
                Padding = new Thickness(0, 40, 0, 0),
                Margin = new Thickness(0, 0, 0, 0)
            };
            Modal_WebView.SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            Modal_WebView.PopupView = popupView;

            var popupSection = new StackLayout
            {
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            // Row 6 is only 1 unit high; the popup itself appears over the page when IsOpen
            // becomes true.
            Grid.SetRow(popupSection, 6);
            popupSection.Children.Add(Modal_WebView);

            // Card with the message details
            var detailsGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            detailsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(60) });
            detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            detailsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(80) });
            detailsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(80) });
            detailsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            detailsGrid.Children.Add(senderHeader);
            detailsGrid.Children.Add(senderName);
            detailsGrid.Children.Add(subjectSection);
            detailsGrid.Children.Add(messageSection);
            detailsGrid.Children.Add(imagesSection);
            detailsGrid.Children.Add(linksSection);
            detailsGrid.Children.Add(popupSection);

            var detailsFrame = new Frame
            {
                BackgroundColor = Color.White,
                HasShadow = false,
                CornerRadius = 20,
                BorderColor = Color.Orange,
                Margin = new Thickness(25, 25, 25, 20),
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = detailsGrid
            };

            var detailsSection = new StackLayout();
            // Row 2 of mainGrid is the Star row, so the card fills the height left below the
            // toolbar and separator.
            Grid.SetRow(detailsSection, 2);
            detailsSection.Children.Add(detailsFrame);

            var mainGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 5, 0, 0)
            };
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mainGrid.Children.Add(topSpacer);
            mainGrid.Children.Add(toolbar);
            mainGrid.Children.Add(separator);
            mainGrid.Children.Add(detailsSection);

            var rootGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            rootGrid.Children.Add(mainGrid);

            Content = rootGrid;
        }

        /// <summary>
        /// Deletes with localized confirmation texts. On success it sends "Actualiza_Inbox" through
        /// MessagingCenter with App.Inbox as the sender, clears Session.InboxMessages, shows a
        /// green toast and goes back. On failure it shows the generic error toast and stays on the
        /// page. Unlike BotonDeleteMail_Clicked, it shows no loading overlay while deleting.
        /// </summary>
        public async void DeleteEmail_ClickedAsync()
        {
            if (await DisplayAlert(BRINOREL.Resources.Resources.EliminarCorreo, BRINOREL.Resources.Resources.EliminarCorreoMensaje, BRINOREL.Resources.Resources.Borrar, BRINOREL.Resources.Resources.Cancelar))
            {
                //DELETE EMAIL
                bool delete = await viewModel.DeleteMail(Session.InboxMessages.id);

                if (delete)
                {

                    //REFRESH INBOX PAGE
                    MessagingCenter.Send<InboxPage>(App.Inbox, "Actualiza_Inbox");
                    Session.InboxMessages = null;
                    // FromArgb with three arguments reads them as red 160, green 214 and blue 126,
                    // with full opacity.
                    UserDialogs.Instance.Toast(new ToastConfig(BRINOREL.Resources.Resources.EliminarCorreoCorrecto) { BackgroundColor = System.Drawing.Color.FromArgb(160, 214, 126) });
                    await Shell.Current.GoToAsync("..");
                }
                else
                {
                    UserDialogs.Instance.Toast(BRINOREL.Resources.Resources.Error_Generico);
                }
            }
        }

        /// <summary>
        /// Each image item becomes a dark grey button at half opacity. Its text is bound to
        /// ImageModel.Label and its CommandParameter to ImageModel.Path, which
        /// BotonOpenImage_Clicked reads. The corner radius is 25 on Android and 22 elsewhere.
        /// </summary>
        private DataTemplate CreateImageButtonTemplate()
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
                    FontSize = 13,
                    Margin = new Thickness(10, 0, 0, 0),
                    BackgroundColor = Color.DarkGray,
                    TextTransform = TextTransform.None,
                    CornerRadius = Device.RuntimePlatform == Device.Android ? 25 : 22,
                    Opacity = 0.5,
                    Padding = new Thickness(10, 0, 10, 0)
                };
                button.SetBinding(Button.TextProperty, nameof(ImageModel.Label));
                button.SetBinding(Button.CommandParameterProperty, nameof(ImageModel.Path));
                button.Clicked += BotonOpenImage_Clicked;

                layout.Children.Add(button);
                return layout;
            });
        }

        /// <summary>
        /// Builds the popup body: a WebView bound to the path WebView, which BotonOpenLink_Clicked
        /// fills through SetWebView, and below it Close and Open-in-browser buttons. The buttons
        /// call BotonCerrarLink_Clicked and BotonAbrirNavegador_Clicked, which share urlBrowser.
        /// </summary>
        private View LoadLinkTemplate()
        {
            // The 1000 by 1000 request asks for more space than the popup has, so the view takes
            // the space the Star row gives it.
            var webView = new WebView
            {
                WidthRequest = 1000,
                HeightRequest = 1000,
                Margin = new Thickness(20, 20, 20, 0)
            };
            webView.SetBinding(WebView.SourceProperty, "WebView");

            var botonCerrarLink = new Button
            {
                StyleId = "BotonCerrarLink",
                FontAttributes = FontAttributes.Bold,
                BackgroundColor = Color.FromHex("#142C4C"),
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = Device.RuntimePlatform == Device.Android ? 30 : 20,
                Text = Translate("Cerrar"),
                TextColor = Color.White,
                TextTransform = TextTransform.None,
                FontSize = 15,
                HeightRequest = Device.RuntimePlatform == Device.Android ? 45 : 40
            };
            botonCerrarLink.Clicked += BotonCerrarLink_Clicked;

            var botonAbrirNavegador = new Button
            {
                StyleId = "BotonAbrirNavegador",
                FontAttributes = FontAttributes.Bold,
                BackgroundColor = Color.FromHex("#F5BE0B"),
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = Device.RuntimePlatform == Device.Android ? 30 : 20,
                Text = Translate("AbrirNavegador"),
                TextColor = Color.White,
                TextTransform = TextTransform.None,
                FontSize = 15,
                HeightRequest = Device.RuntimePlatform == Device.Android ? 45 : 40
            };
            botonAbrirNavegador.Clicked += BotonAbrirNavegador_Clicked;

            // Two Star columns give each button half of the row's width.
            var botones = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            botones.Children.Add(new StackLayout { Children = { botonCerrarLink } }, 0, 0);
            botones.Children.Add(new StackLayout { Children = { botonAbrirNavegador } }, 1, 0);

            // The web view takes the Star row and the buttons take the Auto row under it, so the
            // buttons stay at the bottom of the popup.
            var contenido = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            contenido.Children.Add(new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { webView }
            }, 0, 0);
            contenido.Children.Add(new StackLayout
            {
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(10, 0, 10, 20),
                Children = { botones }
            }, 0, 1);

            return new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                Children = { contenido }
            };
        }
    }
}
