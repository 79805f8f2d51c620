/*
 * Builds the page from its XAML, binds it to a new PasswordPageViewModel, and returns to the
 * previous Shell page when its back button is clicked.
 */
using System;

using Xamarin.Forms;

using BRINOREL.ViewModels;

namespace BRINOREL.Views
{
    public partial class PasswordPage : ContentPage
    {
        PasswordPageViewModel viewModel;
        public PasswordPage()
        {
            InitializeComponent();

            viewModel = new PasswordPageViewModel();
            this.BindingContext = viewModel;
        }

        void BotonVolverLogin_Clicked(object sender, EventArgs e)
        {
            // The ".." route goes back one level in the Shell navigation stack.
            Shell.Current.GoToAsync("..");
        }
    }
}
