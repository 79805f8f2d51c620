using System;
using BRINOREL.Controls;
using BRINOREL.Extensions;
using BRINOREL.Helpers;
using BRINOREL.Models;
using BRINOREL.Resources;
using BRINOREL.RestService.Responses;
using BRINOREL.ViewModels;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BRINOREL.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailsSentEmailPage : ContentPage
    {
        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();
            // While the popup is open, hardware back closes it and returns true so the page stays;
            // otherwise false lets normal back navigation proceed.
            if (Modal_WebView.IsOpen)
            {
                Modal_WebView.IsOpen = false;
                return true;
            }

            return false;
        }

        /// <summary>
        /// The null-conditional skips navigation when the Shell binding context is not a
        /// MainPageViewModel.
        /// </summary>
        private void BotonAtras_Clicked(object sender, EventArgs e)
        {
            (Shell.Current.BindingContext as MainPageViewModel)?.GoBackCommand.Execute(null);
        }
    }
}
