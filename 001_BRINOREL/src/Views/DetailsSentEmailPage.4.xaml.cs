using BRINOREL.Controls;
using BRINOREL.Resources;
using BRINOREL.RestService.Responses;
using BRINOREL.Services;
using BRINOREL.ViewModels;
using BRINOREL.ViewModels.Menus.Emails;
using BRINOREL.ViewModels.Popups.Email;
using Syncfusion.XForms.ComboBox;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BRINOREL.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailsSentEmailPage : ContentPage
    {
        public DetailsSentEmailPage()
        {
            InitializeComponent();
            BindingContext = new DetailsEmailViewModel();
            // Subscribed once per page instance, after InitializeComponent has created the popup;
            // the handler stays attached for the page's lifetime.
            SfPopupLayoutConfigPopup.Closed += SfPopupLayoutConfigPopup_Closed;
        }

        private DataTemplate CreateLinkLabelTemplate()
        {
            // The factory runs each time the template is inflated, so every instance gets its own
            // label and the translation is looked up again at that moment.
            return new DataTemplate(() =>
            {
                var label = new Label
                {
                    Text = (string)((IMarkupExtension)new TranslateExtension { Text = "Enlace" }).ProvideValue(null),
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
    }
}
