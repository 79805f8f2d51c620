using BRINOREL.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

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
        /// Builds the per-item view for an image entry; each item gets its own layout and button,
        /// and the item's Path travels as the button's CommandParameter so the click handler can
        /// tell which image to open.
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
                    Spacing = 2d
                };

                var button = new Button
                {
                    TextColor = Color.Black,
                    Margin = new Thickness(10d, 0d, 0d, 0d),
                    BackgroundColor = Color.DarkGray,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    TextTransform = TextTransform.None,
                    Opacity = 0.5,
                    Padding = new Thickness(10d, 0d, 10d, 0d)
                };
                // Binding paths are case-sensitive: image items are read through "Label" and
                // "Path", while link items use lowercase "label" and "link".
                button.SetBinding(Button.TextProperty, "Label");
                button.SetBinding(Button.CommandParameterProperty, "Path");
                button.Clicked += BotonOpenImage_Clicked;
                SetPlatformCornerRadius(button);

                layout.Children.Add(button);
                return layout;
            });
        }

        /// <summary>
        /// Builds the per-item view for a link entry; the link string is carried in
        /// CommandParameter for BotonOpenLink_Clicked.
        /// </summary>
        private DataTemplate CreateLinkTemplate()
        {
            return new DataTemplate(() =>
            {
                var layout = new StackLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 2d
                };

                var button = new Button
                {
                    StyleId = "BotonOpenLink",
                    TextColor = Color.Black,
                    Margin = new Thickness(10d, 0d, 0d, 0d),
                    BackgroundColor = Color.DarkGray,
                    TextTransform = TextTransform.None,
                    Opacity = 0.5,
                    Padding = new Thickness(10d, 0d, 10d, 0d)
                };

                // A fresh name scope per item lets every generated button register the same name
                // "BotonOpenLink" without clashing across items.
                var nameScope = new NameScope();
                NameScope.SetNameScope(layout, nameScope);
                ((INameScope)nameScope).RegisterName("BotonOpenLink", button);

                button.SetBinding(Button.TextProperty, "label");
                button.SetBinding(Button.CommandParameterProperty, "link");
                button.Clicked += BotonOpenLink_Clicked;
                SetPlatformCornerRadius(button);

                layout.Children.Add(button);
                return layout;
            });
        }

        /// <summary>
        /// Only Android and iOS get a rounded corner; any other platform keeps the button's default
        /// radius.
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
    }
}
