/*
 * Xamarin.Forms Shell root that builds its XAML-defined layout, then uses itself as binding
 * source.
 */
using BRINOREL.Views;
using Xamarin.Forms;

namespace BRINOREL
{
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            InitializeComponent();
            // XAML bindings without their own source resolve against this shell's properties.
            BindingContext = this;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
