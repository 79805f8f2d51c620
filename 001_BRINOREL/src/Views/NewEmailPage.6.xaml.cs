using Acr.UserDialogs;
using Plugin.Media;
using BRINOREL.Helpers;
using BRINOREL.Models;
using BRINOREL.Resources.ResourceProvider;
using BRINOREL.Services;
using BRINOREL.Services.Core;
using BRINOREL.ViewModels;
using Syncfusion.XForms.ComboBox;
using System;
using System.Collections.Generic;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace BRINOREL.Views
{
    public partial class NewEmailPage : ContentPage
    {
        private NewEmailViewModel _viewModelNewMail;
        private List<PracaLookUpModel> _selectedQualifications;
        private List<PracaLookUpModel> _selectedProposal;
        private List<PracaLookUpModel> _selectedReview;

        private string _principalLecturer;
        private string _fullTimeEmployees;

        public NewEmailPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // A new view model is created on every appearance, so values entered before the page
            // was hidden are not kept when it shows again.
            BindingContext = _viewModelNewMail = new NewEmailViewModel();
            CrossMedia.Current.Initialize();
            SelectedQualifications = new List<PracaLookUpModel>();
            SelectedProposal = new List<PracaLookUpModel>();
            SelectedReview = new List<PracaLookUpModel>();
            // The three Focused subscriptions are added here and removed in OnDisappearing;
            // keeping them paired stops handlers stacking up each time the page reappears.
            sfQualificationComboBox.Focused += DisableFocus;
            sfMembershipsFacultyBoardComboBox.Focused += DisableFocus;
            sfMembershipsFacultyReviewBoardComboBox.Focused += DisableFocus;
        }

        private DataTemplate CreateItemLabelTemplate()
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

        /// <summary>
        /// Focusing a combo box opens its drop-down list straight away, so one tap shows the
        /// choices.
        /// </summary>
        private void DisableFocus(object sender, FocusEventArgs e)
        {
            ((SfComboBox)sender).IsDropDownOpen = true;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            sfQualificationComboBox.Focused -= DisableFocus;
            sfMembershipsFacultyBoardComboBox.Focused -= DisableFocus;
            sfMembershipsFacultyReviewBoardComboBox.Focused -= DisableFocus;
            // Empties the view model's subject collection when the page leaves the screen, since
            // OnAppearing replaces the view model on return.
            _viewModelNewMail._colletionSubjectManager.Clear();
        }
        private void CloseMembership(object sender, EventArgs e)
        {
            // Runs only on step index 1; otherwise the handler does nothing.
            if (SelectedIndex == 1)
            {
                // The scroll call is not awaited, so the remaining steps run while the scroll
                // animates.
                MainScroll.ScrollToAsync(0, 0, true);
                ButtonNextTop.IsVisible = false;

                lblViewTitle.Text = AppResources.StepMembershipLabel;
                lblViewTitle.Style = (Style)App.Current.Resources["StepValue"];

                lblViewSubtitle.Text = AppResources.StepMembershipLabel;
                lblViewSubtitle.Style = (Style)App.Current.Resources["StepDescription"];

                // Swaps back from the membership step to the main step and closes all three
                // drop-downs so none is left open over the main form.
                Register001Main.IsVisible = true;
                Register002Membership.IsVisible = false;
                sfQualificationComboBox.IsDropDownOpen = false;
                sfMembershipsFacultyBoardComboBox.IsDropDownOpen = false;
                sfMembershipsFacultyReviewBoardComboBox.IsDropDownOpen = false;
                ButtonNext.IsVisible = true;
            }
        }


        private void SearchState2Btn_Clicked(object sender, EventArgs e)
        {
            SearchState2.Focus();
        }

        private void Refresh(object sender, EventArgs e)
        {
            // Clearing happens only when a link name is set; NameLink and Link are cleared
            // together.
            if (!string.IsNullOrEmpty(_viewModelNewMail.NameLink))
            {
                _viewModelNewMail.NameLink = null;
                _viewModelNewMail.Link = null;
            }
        }
    }
}
