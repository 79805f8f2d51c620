using BRINOREL.ViewModels;
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BRINOREL.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailsEmailPage : ContentPage
    {
        private DetailsEmailViewModel ViewModel { set; get; }
        
        public DetailsEmailPage()
        {
            InitializeComponent();

            this.Title = BRINOREL.Resources.TranslateExtension.Resolve("Nuevo Mensaje");
            this.ViewModel = new DetailsEmailViewModel();
            this.BindingContext = this.ViewModel;
            // Toast and push services are resolved per platform; the open-browser handler calls
            // showToast on push, so push must be registered or that call throws inside the try and
            // is swallowed.
            this.ViewModel.toast = DependencyService.Get<Interfaces.IToast>();
            this.ViewModel.push = DependencyService.Get<Interfaces.IPush>();
        }

        public void BotonCerrarLink_Clicked(System.Object sender, System.EventArgs e)
        {
            this.Navigation.PopAsync();
        }
        public async void BotonAbrirNavegador_Clicked(System.Object sender, System.EventArgs e)
        {
            // The link value is handed to StreamReader as a file path, so the URI opened is the
            // text read from that file, not the link string itself; the reader is never disposed.
            var stream = new StreamReader(this.ViewModel.link);
            try
            {
                // A missing file, empty content or a malformed URI throws here and is swallowed,
                // so no toast is shown in that case.
                Device.OpenUri(new Uri(stream.ReadToEnd()));
                this.ViewModel.push.showToast(BRINOREL.Resources.TranslateExtension.Resolve("NavegadoAbierto"));
            }
            catch (Exception ec)
            { }
            // The short delay lets the toast and the external browser launch get under way before
            // this page is popped; the pop happens whether or not opening succeeded.
            await Task.Delay(100);
            this.Navigation.PopAsync();
        }

        private View LoadLinkTemplate()
        {
            var webView = new WebView
            {
                WidthRequest = 1000,
                HeightRequest = 1000,
                Margin = new Thickness(20, 20, 20, 0)
            };
            // Binds to a view-model property named "WebView", which must hold the page or message
            // source shown in the embedded browser.
            webView.SetBinding(WebView.SourceProperty, "WebView");

            var botonCerrarLink = new Button
            {
                StyleId = "BotonCerrarLink",
                FontAttributes = FontAttributes.Bold,
                BackgroundColor = Color.FromHex("#142C4C"),
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = Device.RuntimePlatform == Device.Android ? 30 : 20,
                Text = BRINOREL.Resources.TranslateExtension.Resolve("Cerrar"),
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
                Text = BRINOREL.Resources.TranslateExtension.Resolve("AbrirNavegador"),
                TextColor = Color.White,
                TextTransform = TextTransform.None,
                FontSize = 15,
                HeightRequest = Device.RuntimePlatform == Device.Android ? 45 : 40
            };
            botonAbrirNavegador.Clicked += BotonAbrirNavegador_Clicked;

            // Two star columns split the width evenly between close and open-in-browser.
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
