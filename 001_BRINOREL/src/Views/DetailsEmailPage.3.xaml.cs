using System;
using Acr.UserDialogs;
using Syncfusion.XForms.ComboBox;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BRINOREL.Models;
using BRINOREL.RestService.Responses;
using BRINOREL.Resources;
using BRINOREL.Static;
using BRINOREL.ViewModels;
using BRINOREL.Views;

namespace BRINOREL.Views
{
    public partial class DetailsEmailPage : ContentPage
    {
        public async void DeleteEmail_ClickedAsync()
        {
            // The dialog returns true only for the Borrar choice, so cancelling leaves the message
            // untouched.
            if (await DisplayAlert(BRINOREL.Resources.Resources.EliminarCorreo, BRINOREL.Resources.Resources.EliminarCorreoMensaje, BRINOREL.Resources.Resources.Borrar, BRINOREL.Resources.Resources.Cancelar))
            {
                //DELETE EMAIL
                bool delete = await viewModel.DeleteMail(Session.InboxMessages.id);

                if (delete)
                {

                    //REFRESH INBOX PAGE
                    MessagingCenter.Send<InboxPage>(App.Inbox, "Actualiza_Inbox");
                    // The id was already read for the delete call above, so clearing the session
                    // message only after the refresh is sent is safe.
                    Session.InboxMessages = null;
                    UserDialogs.Instance.Toast(new ToastConfig(BRINOREL.Resources.Resources.EliminarCorreoCorrecto) { BackgroundColor = System.Drawing.Color.FromArgb(160, 214, 126) });
                    await Shell.Current.GoToAsync("..");
                }
                else
                {
                    // A failed delete keeps the page open and the session message set, so the user
                    // can retry.
                    UserDialogs.Instance.Toast(BRINOREL.Resources.Resources.Error_Generico);
                }
            }
        }

        private DataTemplate CreateImageButtonTemplate()
        {
            // The factory runs once per bound item, so every button gets its own layout and its
            // own Clicked subscription.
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
                // Each button carries its image's Path as CommandParameter, so the shared click
                // handler can tell which attachment was pressed.
                button.SetBinding(Button.CommandParameterProperty, nameof(ImageModel.Path));
                button.Clicked += BotonOpenImage_Clicked;

                layout.Children.Add(button);
                return layout;
            });
        }
    }
}
