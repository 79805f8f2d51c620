using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.CommunityToolkit.Extensions;
using BRINOREL.Models;
using Syncfusion.XForms.PopupLayout;
using BRINOREL.ViewModels;
using BRINOREL.Resources;
using Plugin.Media.Abstractions;
using Plugin.Media;
using Xamarin.Forms.Internals;

namespace BRINOREL.Views
{
    public partial class NewEmailPage : ContentPage
    {
        private ImageButton BotonCancelarNuevoEmail;
        private ImageButton BotonOpenModalDestinatarios;
        private Editor EditorTextTopic;
        private ImageButton BotonEnlace;
        private ImageButton BotonAdjuntar;
        private Button BotonEnviarNuevoEmail;
        private SfPopupLayout Modal_Enlaces;
        private SfPopupLayout Modal_Destinatarios;

        /// <summary>
        /// Resolves a localized string through the markup extension outside XAML, passing no
        /// service provider; the result is cast to string, so the extension must return a string
        /// for this key.
        /// </summary>
        private static string Translate(string key)
        {
            return (string)((IMarkupExtension)new BRINOREL.Resources.TranslateExtension { Text = key }).ProvideValue(null);
        }

        /// <summary>
        /// Builds the whole page in code; the two Asunto layouts share row 1, and the
        /// IsResponseEmail triggers keep exactly one visible.
        /// </summary>
        private void InitializeComponent()
        {
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            BackgroundColor = Color.White;
            BackgroundImageSource = "PrivoliaBackground_Preferences.png";
            Shell.SetPresentationMode(this, PresentationMode.ModalAnimated);
            Shell.SetFlyoutBehavior(this, FlyoutBehavior.Disabled);

            var normalState = new VisualState { Name = "Normal" };
            var selectedState = new VisualState { Name = "Selected" };
            selectedState.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#f5be0b") });
            var commonStates = new VisualStateGroup { Name = "CommonStates" };
            commonStates.States.Add(normalState);
            commonStates.States.Add(selectedState);
            var stateGroups = new VisualStateGroupList { commonStates };
            var stackLayoutStyle = new Style(typeof(StackLayout));
            stackLayoutStyle.Setters.Add(new Setter { Property = VisualStateManager.VisualStateGroupsProperty, Value = stateGroups });
            Resources.Add(stackLayoutStyle);

            var rootGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var mainGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 5, 0, 0)
            };
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // Title
            var titleLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(titleLayout, 0);
            var titleLabel = new Label
            {
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            titleLabel.SetBinding(Label.TextProperty, "Title");
            if (Device.RuntimePlatform == Device.Android)
                titleLabel.FontSize = Device.GetNamedSize(NamedSize.Medium, titleLabel);
            else if (Device.RuntimePlatform == Device.iOS)
                titleLabel.FontSize = Device.GetNamedSize(NamedSize.Subtitle, titleLabel);
            titleLayout.Children.Add(titleLabel);
            mainGrid.Children.Add(titleLayout);

            // Back button
            var backLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(15, 0, 15, 0)
            };
            Grid.SetRow(backLayout, 0);
            BotonCancelarNuevoEmail = new ImageButton
            {
                StyleId = "BotonCancelarNuevoEmail",
                Source = "Atras_Orange.png",
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 25
            };
            BotonCancelarNuevoEmail.Clicked += BotonCancelarNuevoEmail_Clicked;
            backLayout.Children.Add(BotonCancelarNuevoEmail);
            mainGrid.Children.Add(backLayout);

            // Orange band
            var bandLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Orange,
                Margin = new Thickness(0),
                Padding = new Thickness(0)
            };
            Grid.SetRow(bandLayout, 1);
            mainGrid.Children.Add(bandLayout);

            // Body
            var bodyLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(bodyLayout, 2);

            var frame = new Frame
            {
                BackgroundColor = Color.White,
                HasShadow = false,
                CornerRadius = 20f,
                BorderColor = Color.Orange,
                Margin = new Thickness(25, 25, 25, 15),
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var formGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(5, 0, 5, 0)
            };
            formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(155) });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

            // Recipients
            var recipientsLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(0, 5, 0, 0)
            };
            Grid.SetRow(recipientsLayout, 0);

            var recipientsHeader = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            var recipientsLabel = new Label
            {
                Text = Translate("Destinatarios"),
                FontAttributes = FontAttributes.Bold,
                FontSize = 15,
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(0)
            };
            recipientsHeader.Children.Add(recipientsLabel);

            BotonOpenModalDestinatarios = new ImageButton
            {
                StyleId = "BotonOpenModalDestinatarios",
                Source = "Add_Orange.png",
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(0, 0, 5, 0),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HeightRequest = 25,
                WidthRequest = 25,
                Padding = new Thickness(0)
            };
            BotonOpenModalDestinatarios.Clicked += BotonOpenModalDestinatarios_Clicked;
            var hideAddRecipientTrigger = new DataTrigger(typeof(ImageButton))
            {
                Binding = new Binding("IsResponseEmail"),
                Value = "true"
            };
            hideAddRecipientTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
            BotonOpenModalDestinatarios.Triggers.Add(hideAddRecipientTrigger);
            recipientsHeader.Children.Add(BotonOpenModalDestinatarios);
            recipientsLayout.Children.Add(recipientsHeader);

            var selectedRecipientsLayout = new StackLayout
            {
                HeightRequest = 50,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            selectedRecipientsLayout.SetBinding(VisualElement.IsVisibleProperty, "VistaNuevoEmail");
            var selectedRecipientsView = new CollectionView
            {
                ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical) { Span = 1 }
            };
            selectedRecipientsView.SetBinding(ItemsView.ItemsSourceProperty, "RecipientsSelected");
            var recipientTemplate = new DataTemplate();
            ((IDataTemplate)recipientTemplate).LoadTemplate = new RecipientItemTemplate
            {
                parentValues = new object[] { recipientTemplate, selectedRecipientsView, selectedRecipientsLayout, recipientsLayout, formGrid, frame, bodyLayout, mainGrid, rootGrid, this },
                root = this
            }.LoadDataTemplate;
            selectedRecipientsView.ItemTemplate = recipientTemplate;
            selectedRecipientsLayout.Children.Add(selectedRecipientsView);
            recipientsLayout.Children.Add(selectedRecipientsLayout);

            var responseRecipientLayout = new StackLayout
            {
                HeightRequest = 35,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            responseRecipientLayout.SetBinding(VisualElement.IsVisibleProperty, "VistaRespuestaEmail");
            var responseRecipientLabel = new Label
            {
                TextColor = Color.DeepSkyBlue,
                Margin = new Thickness(5, 0, 0, 3),
                FontSize = 14
            };
            responseRecipientLabel.SetBinding(Label.TextProperty, "Recipient");
            responseRecipientLayout.Children.Add(responseRecipientLabel);
            recipientsLayout.Children.Add(responseRecipientLayout);
            formGrid.Children.Add(recipientsLayout);

            // Subject of a new email
            var subjectLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 0, 0, 0),
                IsVisible = false
            };
            Grid.SetRow(subjectLayout, 1);
            var showSubjectTrigger = new DataTrigger(typeof(StackLayout))
            {
                Binding = new Binding("IsResponseEmail"),
                Value = "false"
            };
            showSubjectTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            subjectLayout.Triggers.Add(showSubjectTrigger);
            var subjectLabel = new Label
            {
                Text = Translate("Asunto"),
                FontAttributes = FontAttributes.Bold,
                FontSize = 15,
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            subjectLayout.Children.Add(subjectLabel);
            EditorTextTopic = new Editor
            {
                StyleId = "EditorTextTopic",
                FontSize = 14,
                BackgroundColor = Color.Transparent,
                Placeholder = Translate("Asunto_Detalles"),
                TextColor = Color.Black,
                HeightRequest = 40
            };
            EditorTextTopic.SetBinding(Editor.TextProperty, "Topic");
            subjectLayout.Children.Add(EditorTextTopic);
            formGrid.Children.Add(subjectLayout);

            // Subject of a reply
            var responseSubjectLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 0, 0, 0),
                IsVisible = false
            };
            Grid.SetRow(responseSubjectLayout, 1);
            var showResponseSubjectTrigger = new DataTrigger(typeof(StackLayout))
            {
                Binding = new Binding("IsResponseEmail"),
                Value = "true"
            };
            showResponseSubjectTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            responseSubjectLayout.Triggers.Add(showResponseSubjectTrigger);
            var responseSubjectLabel = new Label
            {
                Text = Translate("Asunto"),
                FontAttributes = FontAttributes.Bold,
                FontSize = 15,
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            responseSubjectLayout.Children.Add(responseSubjectLabel);
            var responseTopicLabel = new Label
            {
                TextColor = Color.Black,
                FontSize = 14,
                Margin = new Thickness(5, 5, 0, 0),
                HeightRequest = 35
            };
            responseTopicLabel.SetBinding(Label.TextProperty, "Topic");
            responseSubjectLayout.Children.Add(responseTopicLabel);
            formGrid.Children.Add(responseSubjectLayout);

            // Message
            var messageLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 0, 0, 0)
            };
            Grid.SetRow(messageLayout, 2);
            var messageGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            messageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            messageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            var messageHeader = new StackLayout();
            Grid.SetRow(messageHeader, 0);
            var messageLabel = new Label
            {
                Text = Translate("Mensaje"),
                FontAttributes = FontAttributes.Bold,
                FontSize = 15,
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            messageHeader.Children.Add(messageLabel);
            messageGrid.Children.Add(messageHeader);
            var messageEditorLayout = new StackLayout();
            Grid.SetRow(messageEditorLayout, 1);
            var messageEditor = new Editor
            {
                TextColor = Color.Black,
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Placeholder = Translate("BuenosDias"),
                FontSize = 14,
                Margin = new Thickness(0, 10, 0, 0),
                HeightRequest = 200
            };
            messageEditor.SetBinding(Editor.TextProperty, "TextEmail");
            messageEditorLayout.Children.Add(messageEditor);
            messageGrid.Children.Add(messageEditorLayout);
            messageLayout.Children.Add(messageGrid);
            formGrid.Children.Add(messageLayout);

            // Images and links
            var attachmentsLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(0, 20, 0, 0)
            };
            Grid.SetRow(attachmentsLayout, 3);
            var attachmentsLabel = new Label
            {
                Text = Translate("ImagenesyEnlaces"),
                FontAttributes = FontAttributes.Bold,
                FontSize = 15,
                TextColor = Color.Black
            };
            attachmentsLayout.Children.Add(attachmentsLabel);

            var imagesLayout = new StackLayout();
            var imagesView = new CollectionView
            {
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal)
            };
            imagesView.SetBinding(ItemsView.ItemsSourceProperty, "Images");
            var imageTemplate = new DataTemplate();
            ((IDataTemplate)imageTemplate).LoadTemplate = new ImageItemTemplate
            {
                parentValues = new object[] { imageTemplate, imagesView, imagesLayout, attachmentsLayout, formGrid, frame, bodyLayout, mainGrid, rootGrid, this },
                root = this
            }.LoadDataTemplate;
            imagesView.ItemTemplate = imageTemplate;
            imagesLayout.Children.Add(imagesView);
            attachmentsLayout.Children.Add(imagesLayout);

            var linksLayout = new StackLayout { HeightRequest = 30 };
            var linksView = new CollectionView
            {
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal)
            };
            linksView.SetBinding(ItemsView.ItemsSourceProperty, "LinksModel");
            var linkTemplate = new DataTemplate();
            ((IDataTemplate)linkTemplate).LoadTemplate = new LinkItemTemplate
            {
                parentValues = new object[] { linkTemplate, linksView, linksLayout, attachmentsLayout, formGrid, frame, bodyLayout, mainGrid, rootGrid, this },
                root = this
            }.LoadDataTemplate;
            linksView.ItemTemplate = linkTemplate;
            linksLayout.Children.Add(linksView);
            attachmentsLayout.Children.Add(linksLayout);
            formGrid.Children.Add(attachmentsLayout);

            // Link and attachment buttons
            var attachButtonsLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, 0, 0, 20)
            };
            Grid.SetRow(attachButtonsLayout, 4);
            BotonEnlace = new ImageButton
            {
                StyleId = "BotonEnlace",
                Source = "enlace.png",
                BackgroundColor = Color.Transparent,
                HeightRequest = 30,
                Margin = new Thickness(10, 0)
            };
            BotonEnlace.Clicked += BotonEnlace_Clicked;
            attachButtonsLayout.Children.Add(BotonEnlace);
            BotonAdjuntar = new ImageButton
            {
                StyleId = "BotonAdjuntar",
                Source = "adjunto.png",
                BackgroundColor = Color.Transparent,
                HeightRequest = 30,
                Margin = new Thickness(10, 0)
            };
            BotonAdjuntar.Clicked += BotonAdjuntar_Clicked;
            attachButtonsLayout.Children.Add(BotonAdjuntar);
            formGrid.Children.Add(attachButtonsLayout);

            // Send button
            var sendLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(sendLayout, 5);
            BotonEnviarNuevoEmail = new Button
            {
                StyleId = "BotonEnviarNuevoEmail",
                FontAttributes = FontAttributes.Bold,
                BackgroundColor = Color.FromHex("#f5be0b"),
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = Translate("Enviar"),
                TextColor = Color.White,
                TextTransform = TextTransform.None,
                FontSize = 20
            };
            if (Device.RuntimePlatform == Device.Android)
            {
                BotonEnviarNuevoEmail.CornerRadius = 30;
                BotonEnviarNuevoEmail.HeightRequest = 45;
            }
            else if (Device.RuntimePlatform == Device.iOS)
            {
                BotonEnviarNuevoEmail.CornerRadius = 20;
                BotonEnviarNuevoEmail.HeightRequest = 40;
            }
            BotonEnviarNuevoEmail.Clicked += BotonEnviarNuevoEmail_Clicked;
            sendLayout.Children.Add(BotonEnviarNuevoEmail);
            formGrid.Children.Add(sendLayout);

            // Popups
            var popupsLayout = new StackLayout();
            Grid.SetRow(popupsLayout, 6);

            Modal_Enlaces = new SfPopupLayout
            {
                StyleId = "Modal_Enlaces",
                IsOpen = false,
                Padding = new Thickness(30, 30, 30, 30)
            };
            var linksPopup = new PopupView
            {
                BackgroundColor = Color.White,
                ShowCloseButton = false,
                ShowFooter = false,
                ShowHeader = false,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                AnimationMode = AnimationMode.Zoom,
                HeightRequest = 300,
                PopupStyle = new PopupStyle
                {
                    BorderThickness = 1,
                    BorderColor = Color.Orange,
                    CornerRadius = 20,
                    OverlayOpacity = 0.7
                }
            };
            var linksHeaderTemplate = new DataTemplate();
            ((IDataTemplate)linksHeaderTemplate).LoadTemplate = new LinksPopupHeaderTemplate
            {
                parentValues = new object[] { linksHeaderTemplate, linksPopup, Modal_Enlaces, popupsLayout, formGrid, frame, bodyLayout, mainGrid, rootGrid, this },
                root = this
            }.LoadDataTemplate;
            linksPopup.HeaderTemplate = linksHeaderTemplate;
            var linksContentTemplate = new DataTemplate();
            ((IDataTemplate)linksContentTemplate).LoadTemplate = new LinksPopupContentTemplate
            {
                parentValues = new object[] { linksContentTemplate, linksPopup, Modal_Enlaces, popupsLayout, formGrid, frame, bodyLayout, mainGrid, rootGrid, this },
                root = this
            }.LoadDataTemplate;
            linksPopup.ContentTemplate = linksContentTemplate;
            Modal_Enlaces.PopupView = linksPopup;
            popupsLayout.Children.Add(Modal_Enlaces);

            Modal_Destinatarios = new SfPopupLayout
            {
                StyleId = "Modal_Destinatarios",
                IsOpen = false,
                Padding = new Thickness(30, 30, 30, 30)
            };
            var recipientsPopup = new PopupView
            {
                BackgroundColor = Color.White,
                ShowCloseButton = false,
                ShowFooter = false,
                ShowHeader = false,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                AnimationMode = AnimationMode.Zoom,
                HeightRequest = 600,
                PopupStyle = new PopupStyle
                {
                    BorderThickness = 1,
                    BorderColor = Color.Orange,
                    CornerRadius = 20,
                    OverlayOpacity = 0.7
                }
            };
            var recipientsHeaderTemplate = new DataTemplate();
            ((IDataTemplate)recipientsHeaderTemplate).LoadTemplate = new RecipientsPopupHeaderTemplate
            {
                parentValues = new object[] { recipientsHeaderTemplate, recipientsPopup, Modal_Destinatarios, popupsLayout, formGrid, frame, bodyLayout, mainGrid, rootGrid, this },
                root = this
            }.LoadDataTemplate;
            recipientsPopup.HeaderTemplate = recipientsHeaderTemplate;
            var recipientsContentTemplate = new DataTemplate();
            ((IDataTemplate)recipientsContentTemplate).LoadTemplate = new RecipientsPopupContentTemplate
            {
                parentValues = new object[] { recipientsContentTemplate, recipientsPopup, Modal_Destinatarios, popupsLayout, formGrid, frame, bodyLayout, mainGrid, rootGrid, this },
                root = this
            }.LoadDataTemplate;
            recipientsPopup.ContentTemplate = recipientsContentTemplate;
            Modal_Destinatarios.PopupView = recipientsPopup;
            popupsLayout.Children.Add(Modal_Destinatarios);
            formGrid.Children.Add(popupsLayout);

            frame.Content = formGrid;
            bodyLayout.Children.Add(frame);
            mainGrid.Children.Add(bodyLayout);
            rootGrid.Children.Add(mainGrid);
            Content = rootGrid;
        }
    }
}
