using System;
using System.Drawing;
using BRINOREL.Controls;
using BRINOREL.Resources;
using BRINOREL.ViewModels;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using Color = Xamarin.Forms.Color;
using DisplayOrientation=Xamarin.Essentials.DisplayOrientation;

namespace BRINOREL.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailsEmailPage : ContentPage
    {
        /// <summary>
        /// Set from the constructor argument and again from BindingContext in OnAppearing; the
        /// button handlers dereference it without a null check.
        /// </summary>
        private DetailsEmailViewModel detailsEmailViewModel;

        private ImageButton BotonAtras;
        private ImageButton BotonDeleteMail;
        private ImageButton BotonResponder;
        private SfPopupLayout Modal_WebView;

        public DetailsEmailPage()
        {
            InitializeComponent();
            Xamarin.Essentials.DeviceDisplay.MainDisplayInfoChanged += DeviceDisplay_MainDisplayInfoChanged;
        }

        /// <summary>
        /// Orientation is only updated when a view model exists and the platform reports a known
        /// orientation, so an Unknown report keeps the last value instead of flipping to portrait.
        /// </summary>
        private void DeviceDisplay_MainDisplayInfoChanged(object sender, Xamarin.Essentials.DisplayInfoChangedEventArgs e)
        {

            if (detailsEmailViewModel != null)
            {
                if ((int)e.DisplayInfo.Orientation != (int)DisplayOrientation.Unknown)
                {
                    if ((int)e.DisplayInfo.Orientation == (int)DisplayOrientation.Landscape)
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
        /// Any exception from building the page is written to the console and swallowed, so the
        /// page can still be shown without its view model.
        /// </summary>
        public DetailsEmailPage(DetailsEmailViewModel _detailsEmailViewModel)
        {
            try
            {
                InitializeComponent();
                BindingContext = _detailsEmailViewModel;
                detailsEmailViewModel = _detailsEmailViewModel;

                // Subscribes to a static event; the handler is never removed in this class, so the
                // event keeps a reference to the page.
                Xamarin.Essentials.DeviceDisplay.MainDisplayInfoChanged += DeviceDisplay_MainDisplayInfoChanged;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Re-reads the binding context so a view model assigned after construction is the one
            // the buttons use.
            detailsEmailViewModel = (DetailsEmailViewModel)BindingContext;
        }

        private void BotonAtras_Clicked(object sender, EventArgs e)
        {
            // The navigation task is discarded, so a failed pop is not observed here.
            _ = Navigation.PopAsync();
        }

        private void BotonResponder_Clicked(object sender, EventArgs e)
        {
            detailsEmailViewModel.IrResponderCommand.Execute(this);
        }

        private void BotonDeleteMail_Clicked(object sender, EventArgs e)
    {
            detailsEmailViewModel.BorrarEmailCommand.Execute(this);
        }

        private static string Translate(string key)
        {
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private void InitializeComponent()
        {
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            BackgroundColor = Color.White;
            BackgroundImageSource = "PrivoliaBackground_Preferences.png";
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
            BotonDeleteMail.Clicked += BotonDeleteMail_Clicked;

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

            var imagesCollection = new CollectionView
            {
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal),
                ItemTemplate = new DataTemplate(LoadImageItemTemplate)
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

            var linksCollection = new CollectionView
            {
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal),
                ItemTemplate = new DataTemplate(LoadLinkItemTemplate)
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
            popupView.HeaderTemplate = new DataTemplate(LoadPopupHeaderTemplate);
            popupView.ContentTemplate = new DataTemplate(LoadPopupContentTemplate);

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

    }
}
