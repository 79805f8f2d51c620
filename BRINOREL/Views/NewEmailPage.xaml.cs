/*
 * Builds a modal compose screen in code for a new email or a reply, and passes each user action to
 * a NewEmailViewModel that is the binding context. The constructor picks reply mode when
 * Session.InboxMessages is non-null. Data triggers bound to IsResponseEmail then swap the editable
 * subject and recipient picker for read-only reply fields. Two Syncfusion popups, one for adding a
 * link and one for choosing recipients, open and close when the click handlers set IsOpen. The
 * selection handler copies recipient picks into RecipientsSelected, and image, link and recipient
 * removals reach the view model only after a confirmation alert.
 */
using System;
using System.Linq;
using BRINOREL.Behaviors;
using BRINOREL.Models;
using BRINOREL.Resources;
using BRINOREL.Static;
using BRINOREL.ViewModels;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Splat;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Internals;

namespace BRINOREL.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewEmailPage : ContentPage
    {
        /// <summary>
        /// The initializer resolves an instance from Splat's locator, but the constructor assigns a
        /// new NewEmailViewModel in both branches, so the page is bound to that newly built
        /// instance.
        /// </summary>
        internal NewEmailViewModel viewModel { get; set; } = Locator.Current.GetService<NewEmailViewModel>();

        /// <summary>
        /// True when the page was opened while Session.InboxMessages was set; it is passed to the
        /// view model constructor, and the bindings read it back as IsResponseEmail.
        /// </summary>
        private bool isReponseEmail;

        /// <summary>
        /// Scratch list that CollectionView_SelectionChanged rebuilds on every selection change; it
        /// holds the raw picked items, deduplicated by Email.
        /// </summary>
        private System.Collections.Generic.List<object> selected = new System.Collections.Generic.List<object>();

        public NewEmailPage()
        {
            // Builds the whole visual tree and wires the handlers first; once BindingContext is
            // set below, every path bound there resolves against the view model.
            InitializeComponent();

            // Reply mode depends only on whether Session.InboxMessages is non-null, so an empty
            // but non-null value still counts as a reply.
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

        /// <summary>
        /// Pops one level off the Shell navigation stack. This button is the way out, since the
        /// hardware back press is swallowed below.
        /// </summary>
        private async void BotonCancelarNuevoEmail_Clicked(System.Object sender, EventArgs e)
        {
            await Shell.Current.GoToAsync("..");
        }

        /// <summary>
        /// Returning true tells Xamarin.Forms the back press was handled, so the Android back
        /// button does nothing on this page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        /// <summary>
        /// Sending, and any check before it, is left to the view model; the page itself does not
        /// close here.
        /// </summary>
        private void BotonEnviarNuevoEmail_Clicked(System.Object sender, EventArgs e)
        {
            viewModel.SendMessage();
        }

        private void BotonEnlace_Clicked(System.Object sender, EventArgs e)
        {
            Modal_Enlaces.IsOpen = true;
        }

        /// <summary>
        /// Passes the view model's own IndexImage back into DoPickImage, so the view model decides
        /// where the picked image goes.
        /// </summary>
        private async void BotonAdjuntar_Clicked(System.Object sender, EventArgs e)
        {
            await viewModel.DoPickImage(viewModel.IndexImage);
        }

        private void BotonAgregarEnlace_Clicked(System.Object sender, EventArgs e)
        {
            // Only a successful AddLink clears the two inputs and closes the popup; on false the
            // popup stays open with what the user typed, so they can correct it.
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

        /// <summary>
        /// The three delete handlers share one pattern: confirm, show a loading state, take the row
        /// item from the tapped button's BindingContext, call the view model, then clear the
        /// loading state.
        /// </summary>
        private async void BotonBorrarImagen_Clicked(System.Object sender, EventArgs e)
        {
            // DisplayAlert returns true only for the accept button, here the Borrar text, so
            // cancelling leaves the image in place.
            var answer = await DisplayAlert(BRINOREL.Resources.Resources.QuitarImagen, BRINOREL.Resources.Resources.QuitarImagenMensaje, BRINOREL.Resources.Resources.Borrar, BRINOREL.Resources.Resources.Cancelar);

            if (answer)
            {
                viewModel.IsLoading(true, BRINOREL.Resources.Resources.Borrando);

                // Inside a CollectionView item template the button inherits the row's item as its
                // BindingContext, so this is the ImageModel shown in that row; the cast throws if
                // the template is bound to any other type.
                var imagen = ((ImageButton)sender).BindingContext;

                viewModel.DeleteImage((ImageModel) imagen);

                viewModel.IsLoading(false, "cargando");
            }
        }

        /// <summary>
        /// Same confirm-and-delete sequence as for images, applied to a LinkModel row from the
        /// links list.
        /// </summary>
        private async void BotonBorrarEnlace_Clicked(System.Object sender, EventArgs e)
        {
            var answer = await DisplayAlert(BRINOREL.Resources.Resources.QuitarEnlace, BRINOREL.Resources.Resources.QuitarEnlaceMensaje, BRINOREL.Resources.Resources.Borrar, BRINOREL.Resources.Resources.Cancelar);

            if (answer)
            {
                viewModel.IsLoading(true, BRINOREL.Resources.Resources.Borrando);

                var enlace = ((ImageButton)sender).BindingContext;

                viewModel.DeleteLink((LinkModel) enlace);

                viewModel.IsLoading(false, "cargando");
            }
        }

        /// <summary>
        /// Same sequence for a RecipientsModel row; the recipient template shows this delete button
        /// only on Android.
        /// </summary>
        private async void BotonBorrarDestinatario_Clicked(System.Object sender, EventArgs e)
        {
            var answer = await DisplayAlert(BRINOREL.Resources.Resources.QuitarDestinatario, BRINOREL.Resources.Resources.QuitarDestinatarioMensaje, BRINOREL.Resources.Resources.Borrar, BRINOREL.Resources.Resources.Cancelar);

            if (answer)
            {
                viewModel.IsLoading(true, BRINOREL.Resources.Resources.Borrando);

                var destinatario = ((ImageButton)sender).BindingContext;

                viewModel.DeleteRecipient((RecipientsModel)destinatario);

                viewModel.IsLoading(false, "cargando");
            }
        }

        private void BotonOpenModalDestinatarios_Clicked(System.Object sender, EventArgs e)
        {
            Modal_Destinatarios.IsOpen = true;
        }

        /// <summary>
        /// Closing the popup is all that confirming needs, because CollectionView_SelectionChanged
        /// has already copied each pick into RecipientsSelected as it happened.
        /// </summary>
        private void Boton_AgregarDestinatarios_Clicked(System.Object sender, EventArgs e)
        {
            Modal_Destinatarios.IsOpen = false;
        }

        /// <summary>
        /// Both the iOS and the Android recipient lists raise this handler.
        /// </summary>
        private void CollectionView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // In reply mode the recipient is fixed, so selection changes are ignored.
            if (!viewModel.IsResponseEmail)
            {
                // Both lists are cleared and rebuilt from e.CurrentSelection, which holds the full
                // current selection, so a deselected recipient simply drops out on the next
                // rebuild.
                selected.Clear();
                viewModel.RecipientsSelected.Clear();
                foreach (var item in e.CurrentSelection.ToList())
                {
                    // A non-RecipientsModel item makes recipient null and the next line throws.
                    var recipient = item as RecipientsModel;

                    if (recipient.Nombre == BRINOREL.Resources.Resources.Todos)
                    {
                        viewModel.RecipientsSelected.Add(new RecipientsModel { Nombre = recipient.Nombre + " " + recipient.Grupo, Grupo = recipient.Grupo ?? "" });

                    }
                    else
                    {
                        // Individual recipients are deduplicated by Email, so the same address
                        // picked under two groups gives one entry; e.g. ana in groups A and B plus
                        // luis yields two entries, in selection order.
                        if (!selected.Any(i => ((RecipientsModel)i).Email == recipient.Email))
                        {
                            selected.Add(item);
                        }

                        if (!viewModel.RecipientsSelected.Any(i => i.Email == recipient.Email))
                        {
                            // A new RecipientsModel is built from the picked item's fields, so
                            // RecipientsSelected holds separate objects from those shown in
                            // Recipients.
                            viewModel.RecipientsSelected.Add(new RecipientsModel { Nombre = recipient.Nombre, Email = recipient.Email, Grupo = recipient.Grupo });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Controls created in InitializeComponent are kept as fields so the handlers can reach
        /// them, e.g. to open a popup or change a button's state.
        /// </summary>
        private ImageButton BotonCancelarNuevoEmail;
        private ImageButton BotonOpenModalDestinatarios;
        private Editor EditorTextTopic;
        private ImageButton BotonEnlace;
        private ImageButton BotonAdjuntar;
        private Button BotonEnviarNuevoEmail;
        private SfPopupLayout Modal_Enlaces;
        private SfPopupLayout Modal_Destinatarios;

        /// <summary>
        /// Resolves a localized string through the app's TranslateExtension by calling ProvideValue
        /// directly with no service provider.
        /// </summary>
        private static string Translate(string key)
        {
            return (string)new BRINOREL.Resources.TranslateExtension { Text = key }.ProvideValue(null);
        }

        /// <summary>
        /// Builds the page in code. The main grid puts the title and back button in the same first
        /// row, then a 5-unit orange band, then a framed form. The form's rows hold, in order:
        /// recipients, subject, message (taking the remaining height), a 155-unit images-and-links
        /// area, the link and attach buttons, the send button, and a 1-unit row hosting both
        /// popups. The new-email subject editor and the reply subject label share row 1, both start
        /// hidden, and IsResponseEmail triggers make one visible. VistaNuevoEmail and
        /// VistaRespuestaEmail likewise choose between the recipient list and the fixed reply
        /// recipient.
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
                CornerRadius = 20,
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
            selectedRecipientsView.ItemTemplate = CrearPlantillaDestinatario();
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
            imagesView.ItemTemplate = CrearPlantillaImagen();
            imagesLayout.Children.Add(imagesView);
            attachmentsLayout.Children.Add(imagesLayout);

            var linksLayout = new StackLayout { HeightRequest = 30 };
            var linksView = new CollectionView
            {
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal)
            };
            linksView.SetBinding(ItemsView.ItemsSourceProperty, "LinksModel");
            linksView.ItemTemplate = CreateLinkTemplate();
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
            linksPopup.HeaderTemplate = CreateTitleTemplate();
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
            recipientsPopup.HeaderTemplate = CreateTitleTemplate();
            recipientsPopup.ContentTemplate = new DataTemplate(LoadRecipientsPopupContent);
            Modal_Destinatarios.PopupView = recipientsPopup;
            popupsLayout.Children.Add(Modal_Destinatarios);
            formGrid.Children.Add(popupsLayout);

            frame.Content = formGrid;
            bodyLayout.Children.Add(frame);
            mainGrid.Children.Add(bodyLayout);
            rootGrid.Children.Add(mainGrid);
            Content = rootGrid;
        }

        /// <summary>
        /// Restores full opacity and re-enables the link and attach buttons when a popup-closed
        /// event is routed here.
        /// </summary>
        void VistaMensajeAdjuntar_Closed(System.Object sender, Syncfusion.XForms.PopupLayout.PopupClosedEventArgs e)
        {
            BotonAdjuntar.Opacity = 1;

            BotonEnlace.Opacity = 1;

            BotonAdjuntar.IsEnabled = true;    
            
            BotonEnlace.IsEnabled = true;    
        }

        #region Plantillas

        /// <summary>
        /// Plantilla de un destinatario seleccionado
        /// </summary>
        DataTemplate CrearPlantillaDestinatario()
        {
            // Each selected-recipient row shows its Nombre beside a delete button. The button is
            // visible only on Android and routes to BotonBorrarDestinatario_Clicked with the row
            // as its BindingContext.
            return new DataTemplate(() =>
            {
                var etiquetaNombre = new Label
                {
                    TextColor = Color.DeepSkyBlue,
                    Margin = new Thickness(5, 0, 0, 3),
                    FontSize = 14
                };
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
            // Each attachment row shows the image from ImageModel.Path at 100 units high, beside a
            // delete button wired to BotonBorrarImagen_Clicked.
            return new DataTemplate(() =>
            {
                var imagen = new Image
                {
                    HeightRequest = 100,
                    Margin = new Thickness(5, 0, 0, 0)
                };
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


        /// <summary>
        /// Each link row shows LinkModel.Name rather than the address, beside a delete button wired
        /// to BotonBorrarEnlace_Clicked.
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
        /// Header template given to both popups; its label text is empty, and both popup views set
        /// ShowHeader to false.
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


		private sealed partial class LinksPopupContentTemplate
		{
			/// <summary>
			/// Holds the enclosing objects of the links popup as they were when it was built, from
			/// the template itself out to the page.
			/// </summary>
			internal object[] parentValues;
			/// <summary>
			/// The page whose private click handlers the popup buttons call; this nested class can
			/// reach them.
			/// </summary>
			internal NewEmailPage root;

			/// <summary>
			/// Builds the links popup content each time the template loads: a title, the name and
			/// address editors, and Cancel and Add buttons side by side in two equal columns.
			/// </summary>
			internal object LoadDataTemplate()
			{
				var titleLabel = new Label {
					Text = Localize("AgregarNuevoEnlace"),
					TextColor = Color.Black,
					FontAttributes = FontAttributes.Bold,
					FontSize = 15,
					HorizontalTextAlignment = TextAlignment.Center,
					Padding = new Thickness(0, 0, 0, 0)
				};

				var titleLayout = new StackLayout {
					Margin = new Thickness(0, 10, 0, 0),
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Children = { titleLabel }
				};
				Grid.SetRow(titleLayout, 0);

				var nameLabel = new Label {
					Text = Localize("NombreEnlace"),
					TextColor = Color.Black,
					FontSize = 15
				};

				var nameEditor = new Editor {
					Placeholder = Localize("NombreEnlace"),
					BackgroundColor = Color.Transparent,
					TextColor = Color.Black,
					FontSize = 14
				};
				// Editor.Text binds two-way by default, so typing reaches NameLink and Link, the
				// properties that BotonAgregarEnlace_Clicked resets after a successful AddLink.
				nameEditor.SetBinding(Editor.TextProperty, new Binding("NameLink"));

				var nameLayout = new StackLayout {
					Margin = new Thickness(0, 20, 0, 0),
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Children = { nameLabel, nameEditor }
				};
				Grid.SetRow(nameLayout, 1);

				var linkLabel = new Label {
					Text = Localize("Enlace"),
					TextColor = Color.Black,
					FontSize = 15
				};

				// Uses the URL keyboard and turns text prediction off, so typed addresses are not
				// autocorrected.
				var linkEditor = new Editor {
					Placeholder = Localize("Enlace"),
					BackgroundColor = Color.Transparent,
					TextColor = Color.Black,
					IsTextPredictionEnabled = false,
					Keyboard = Keyboard.Url,
					FontSize = 14
				};
				linkEditor.SetBinding(Editor.TextProperty, new Binding("Link"));

				var linkLayout = new StackLayout {
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Children = { linkLabel, linkEditor }
				};
				Grid.SetRow(linkLayout, 2);

				var formGrid = new Grid {
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					RowDefinitions = {
						new RowDefinition { Height = GridLength.Auto },
						new RowDefinition { Height = GridLength.Star },
						new RowDefinition { Height = GridLength.Star }
					}
				};
				formGrid.Children.Add(titleLayout);
				formGrid.Children.Add(nameLayout);
				formGrid.Children.Add(linkLayout);

				var formLayout = new StackLayout {
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Children = { formGrid }
				};

				var botonCancelarEnlace = new Button {
					FontAttributes = FontAttributes.Bold,
					BackgroundColor = new Color(0.0784313753247261, 0.1725490242242813, 0.2980392277240753, 1),
					VerticalOptions = LayoutOptions.EndAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					CornerRadius = Device.RuntimePlatform == Device.iOS ? 20 : 30,
					Text = Localize("Cancelar"),
					TextColor = Color.White,
					TextTransform = TextTransform.None,
					FontSize = 15,
					HeightRequest = Device.RuntimePlatform == Device.iOS ? 40 : 45,
					StyleId = "BotonCancelarEnlace"
				};
				// The handlers live on the page, so both the Cancel and Add buttons reach them
				// through root.
				botonCancelarEnlace.Clicked += root.BotonCancelarEnlace_Clicked;

				var cancelLayout = new StackLayout {
					Children = { botonCancelarEnlace }
				};
				Grid.SetColumn(cancelLayout, 0);

				var botonAgregarEnlace = new Button {
					FontAttributes = FontAttributes.Bold,
					BackgroundColor = new Color(0.9607843160629272, 0.7450980544090271, 0.04313725605607033, 1),
					VerticalOptions = LayoutOptions.EndAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					CornerRadius = Device.RuntimePlatform == Device.iOS ? 20 : 30,
					Text = Localize("Agregar"),
					TextColor = Color.White,
					TextTransform = TextTransform.None,
					FontSize = 15,
					HeightRequest = Device.RuntimePlatform == Device.iOS ? 40 : 45,
					StyleId = "BotonAgregarEnlace"
				};
				botonAgregarEnlace.Clicked += root.BotonAgregarEnlace_Clicked;

				var addLayout = new StackLayout {
					Children = { botonAgregarEnlace }
				};
				Grid.SetColumn(addLayout, 1);

				var buttonsGrid = new Grid {
					ColumnDefinitions = {
						new ColumnDefinition { Width = GridLength.Star },
						new ColumnDefinition { Width = GridLength.Star }
					}
				};
				buttonsGrid.Children.Add(cancelLayout);
				buttonsGrid.Children.Add(addLayout);

				var buttonsLayout = new StackLayout {
					VerticalOptions = LayoutOptions.EndAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Children = { buttonsGrid }
				};

				var contentLayout = new StackLayout {
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Children = { formLayout, buttonsLayout }
				};

				var contentGrid = new Grid {
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Margin = new Thickness(20, 5, 20, 10)
				};
				contentGrid.Children.Add(contentLayout);

				var layout = new StackLayout {
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Children = { contentGrid }
				};

				// A new NameScope on the returned root lets a lookup by name find the two buttons
				// within this popup content.
				var nameScope = new NameScope();
				NameScope.SetNameScope(layout, nameScope);
				((INameScope)nameScope).RegisterName("BotonCancelarEnlace", botonCancelarEnlace);
				((INameScope)nameScope).RegisterName("BotonAgregarEnlace", botonAgregarEnlace);

				return layout;
			}

			/// <summary>
			/// Same lookup as the page's Translate, but given an empty XamlServiceProvider instead
			/// of null.
			/// </summary>
			private static string Localize(string key)
			{
				return (string)new TranslateExtension { Text = key }.ProvideValue(new XamlServiceProvider());
			}
		}


        /// <summary>
        /// Builds the recipient picker: a search bar, a hint, a grouped multi-select list and a
        /// Confirm button. There are two copies of the list, one shown on iOS and one on Android;
        /// on any other platform neither is visible.
        /// </summary>
        private View LoadRecipientsPopupContent()
        {
            bool isAndroid = Device.RuntimePlatform == Device.Android;
            bool isIOS = Device.RuntimePlatform == Device.iOS;

            var searchBar = new SearchBar
            {
                StyleId = "searchBar",
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(SearchBar)),
                Placeholder = (string)new TranslateExtension { Text = "Buscar" }.ProvideValue(null),
                Margin = new Thickness(0, 0, 0, 0),
                BackgroundColor = Color.White,
                PlaceholderColor = Color.Black,
                TextColor = Color.Black,
                Opacity = 0.9,
                HeightRequest = 40
            };
            searchBar.SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.SearchBar.SearchBarStyleProperty,
                Xamarin.Forms.PlatformConfiguration.iOSSpecific.UISearchBarStyle.Minimal);
            // Searches run through the view model's PerformSearch command, which receives the
            // bar's current text as its parameter.
            searchBar.SetBinding(SearchBar.SearchCommandProperty, new Binding("PerformSearch"));
            // The binding's source is the search bar itself, so the parameter follows its Text
            // whatever the binding context is.
            searchBar.SetBinding(SearchBar.SearchCommandParameterProperty, new Binding("Text", source: searchBar));
            searchBar.Behaviors.Add(new TextChangedBehavior());

            var searchLayout = new StackLayout { Margin = new Thickness(10, 20, 10, 10) };
            Grid.SetRow(searchLayout, 0);
            searchLayout.Children.Add(searchBar);

            var hintLabel = new Label
            {
                Text = (string)new TranslateExtension { Text = "SeleccionaDestinatarios" }.ProvideValue(null),
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold
            };
            var hintLayout = new StackLayout { Margin = new Thickness(20, 5, 20, 0) };
            Grid.SetRow(hintLayout, 1);
            hintLayout.Children.Add(hintLabel);

            // Multiple selection over grouped data, so Recipients must be a collection of groups,
            // each exposing the Group title that the header template shows.
            var recipientCollection = new CollectionView
            {
                StyleId = "RecipientCollection",
                SelectionMode = SelectionMode.Multiple,
                IsGrouped = true,
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical),
                GroupHeaderTemplate = CreateRecipientsGroupTemplate(),
                ItemTemplate = CreateRecipientTemplate()
            };
            recipientCollection.SetBinding(ItemsView.ItemsSourceProperty, new Binding("Recipients"));
            recipientCollection.SelectionChanged += CollectionView_SelectionChanged;
            // Only the iOS list mirrors its selection two-way into RecipientsSelectedSecundary;
            // the Android list below has no such binding and feeds RecipientsSelected only through
            // the selection handler.
            recipientCollection.SetBinding(SelectableItemsView.SelectedItemsProperty, new Binding("RecipientsSelectedSecundary", BindingMode.TwoWay));
            recipientCollection.Behaviors.Add(new SelectionStateCollectionViewBehavior());

            var iosListLayout = new StackLayout
            {
                IsVisible = isIOS,
                Margin = new Thickness(20, 10, 20, 0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(iosListLayout, 2);
            iosListLayout.Children.Add(recipientCollection);

            var recipientCollectionAndroid = new CollectionView
            {
                StyleId = "RecipientCollection_Android",
                SelectionMode = SelectionMode.Multiple,
                IsGrouped = true,
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical),
                GroupHeaderTemplate = CreateRecipientsGroupTemplate(),
                ItemTemplate = CreateRecipientTemplate()
            };
            recipientCollectionAndroid.SetBinding(ItemsView.ItemsSourceProperty, new Binding("Recipients"));
            // Same handler as the iOS list, so both platforms rebuild RecipientsSelected the same
            // way.
            recipientCollectionAndroid.SelectionChanged += CollectionView_SelectionChanged;
            recipientCollectionAndroid.Behaviors.Add(new SelectionStateCollectionViewBehavior());

            var androidListLayout = new StackLayout
            {
                IsVisible = isAndroid,
                Margin = new Thickness(20, 10, 20, 0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(androidListLayout, 2);
            androidListLayout.Children.Add(recipientCollectionAndroid);

            var contentGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            contentGrid.Children.Add(searchLayout);
            contentGrid.Children.Add(hintLayout);
            contentGrid.Children.Add(iosListLayout);
            contentGrid.Children.Add(androidListLayout);

            var contentLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            contentLayout.Children.Add(contentGrid);

            // On platforms other than Android and iOS, -1 leaves CornerRadius and HeightRequest at
            // their Xamarin.Forms defaults.
            var confirmButton = new Button
            {
                StyleId = "Boton_AgregarDestinatarios",
                FontAttributes = FontAttributes.Bold,
                BackgroundColor = Color.FromHex("#142C4C"),
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = isAndroid ? 30 : isIOS ? 20 : -1,
                Text = (string)new TranslateExtension { Text = "Confirmar" }.ProvideValue(null),
                TextColor = Color.White,
                TextTransform = TextTransform.None,
                FontSize = 20,
                HeightRequest = isAndroid ? 45 : isIOS ? 40 : -1
            };
            confirmButton.Clicked += Boton_AgregarDestinatarios_Clicked;

            var buttonLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(20, 10, 20, 10)
            };
            buttonLayout.Children.Add(confirmButton);

            var pageLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            pageLayout.Children.Add(contentLayout);
            pageLayout.Children.Add(buttonLayout);

            var outerGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            outerGrid.Children.Add(pageLayout);

            var root = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            root.Children.Add(outerGrid);

            // Registers the named controls in a scope on the returned root, so lookups by name
            // resolve inside the popup content.
            var nameScope = new NameScope();
            NameScope.SetNameScope(root, nameScope);
            ((INameScope)nameScope).RegisterName("searchBar", searchBar);
            ((INameScope)nameScope).RegisterName("RecipientCollection", recipientCollection);
            ((INameScope)nameScope).RegisterName("RecipientCollection_Android", recipientCollectionAndroid);
            ((INameScope)nameScope).RegisterName("Boton_AgregarDestinatarios", confirmButton);

            return root;
        }

        /// <summary>
        /// Builds the same path as the "PerformSearch" literal used for the search bar, but through
        /// nameof, so renaming the property breaks the build rather than silently breaking the
        /// binding.
        /// </summary>
        internal static Binding CreateSearchCommandBinding()
        {
            return new Binding(nameof(NewEmailViewModel.PerformSearch));
        }

        /// <summary>
        /// Same nameof pattern for the Recipients path that both recipient lists bind as their
        /// items source.
        /// </summary>
        internal static Binding CreateRecipientsBinding()
        {
            return new Binding(nameof(NewEmailViewModel.Recipients));
        }

        /// <summary>
        /// Same nameof pattern for RecipientsSelectedSecundary, the path that the iOS list binds
        /// two-way for its selected items.
        /// </summary>
        internal static Binding CreateSecundarySelectionBinding()
        {
            return new Binding(nameof(NewEmailViewModel.RecipientsSelectedSecundary));
        }

        /// <summary>
        /// Group header: a large bold label showing each group's title.
        /// </summary>
        internal static DataTemplate CreateRecipientsGroupTemplate()
        {
            return new DataTemplate(() =>
            {
                var groupLabel = new Label
                {
                    BackgroundColor = Color.Transparent,
                    FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.Black,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };

                // The path comes from RecipientsGroup.Group, so each group object in Recipients
                // must expose that property for a header to show text.
                groupLabel.SetBinding(Label.TextProperty, nameof(RecipientsGroup.Group));

                return new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Children = { groupLabel }
                };
            });
        }

        /// <summary>
        /// Recipient row in the picker: only Nombre is shown, indented 15 units inside a one-row
        /// grid with a 5-unit margin.
        /// </summary>
        internal static DataTemplate CreateRecipientTemplate()
        {
            return new DataTemplate(() =>
            {
                var nameLabel = new Label
                {
                    TextColor = Color.Black
                };

                nameLabel.SetBinding(Label.TextProperty, nameof(RecipientsModel.Nombre));

                var nameStack = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness(15, 0, 0, 0),
                    Children = { nameLabel }
                };

                var grid = new Grid
                {
                    Margin = new Thickness(5),
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Star }
                    }
                };

                Grid.SetRow(nameStack, 0);
                grid.Children.Add(nameStack);

                return new StackLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children = { grid }
                };
            });
        }
    }
}
