/*
 * Loads the preferences for the session's center and sub-center, looks for a "menu_url" entry and
 * sets MenuUrl plus the visibility flags the page binds to. Initialize has to run first, since it
 * is what sets MenuUrl. Both OpenCommand and LoadBrowser open MenuUrl in the system browser, and
 * LoadBrowser also goes back one page. A failed fetch shows a generic toast instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using BRINOREL.RestService;
using BRINOREL.RestService.Responses;
using BRINOREL.Static;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace BRINOREL.ViewModels
{
    public class MenuViewModel : BaseViewModel
    {
        private IMensaPrivoliaApi dataService = DependencyService.Get<IMensaPrivoliaApi>();

        public ICommand OpenCommand { get; private set; }

        private string menuUrl;
        private bool showButton;
        private bool showLabel;
        private bool isNotPdf;
        private bool isPdf;

        public MenuViewModel()
        {
            this.OpenCommand = new Command(this.OpenBrowserAsync);  
        }

        public string MenuUrl
        {
            get => this.menuUrl;
            set => this.SetProperty(ref this.menuUrl, value);
        }

        public bool ShowButton
        {
            get => showButton;
            set => SetProperty(ref showButton, value);
        }

        public bool ShowLabel
        {
            get => showLabel;
            set => SetProperty(ref showLabel, value);
        }

        public bool IsPdf
        {
            get => isPdf;
            set => SetProperty(ref isPdf, value);
        }

        public bool IsNotPdf
        {
            get => isNotPdf;
            set => SetProperty(ref isNotPdf, value);
        }

    public async void LoadBrowser()
    {
      await Browser.OpenAsync(this.MenuUrl);
      // The relative route ".." pops back to the previous Shell page once the browser open has
      // been awaited.
      await Shell.Current.GoToAsync("..");
    }

    public async void Initialize()
    {
      try
      {
        IEnumerable<Property> response = await this.dataService.GetSubCenterPreferences(Session.Instance.center, Session.Instance.subCenter);
        // With a menu_url entry the button shows and both PDF flags stay false until the URL check
        // below. Without one, the URL is empty and only the label shows, with IsNotPdf set.
        if (response.Any(p => p.key == "menu_url"))
        {
          this.MenuUrl = response.FirstOrDefault(p => p.key == "menu_url")?.value;
          this.ShowLabel = false;
          this.ShowButton = true;
          this.IsPdf = false;
          this.IsNotPdf = false;
        }
        else
        {
          this.MenuUrl = string.Empty;
          this.ShowLabel = true;
          this.ShowButton = false;
          this.IsPdf = false;
          this.IsNotPdf = true;
        }

        // A URL containing ".pdf" anywhere (e.g. "…/menu.pdf?v=2") shows label and button with
        // IsPdf set. Any other non-blank URL shows just the button. A null or blank entry value
        // skips this block.
        if (!string.IsNullOrWhiteSpace(this.MenuUrl))
        {
          if (this.MenuUrl.Contains(".pdf"))
          {
            this.ShowLabel = true;
            this.IsPdf = true;
            this.IsNotPdf = false;
            this.ShowButton = true;
          }
          else
          {
            this.ShowLabel = false;
            this.IsPdf = false;
            this.IsNotPdf = true;
            this.ShowButton = true;
          }
        }
      }
      catch (Exception)
      {
        Acr.UserDialogs.UserDialogs.Instance.Toast(Resources.Resources.Error_Generico, null);
      }
    }

    private async void OpenBrowserAsync()
        {
            // IsBusy stops a second tap from starting another open while the first is still
            // awaited.
            if (this.IsBusy)
                return;
            this.IsBusy = true;

            await Browser.OpenAsync(this.MenuUrl);

            this.IsBusy = false;
        }
    }
}
