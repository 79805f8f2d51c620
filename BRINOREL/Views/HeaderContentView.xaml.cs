/*
 * Shows the part of the session username before any '@' when a matching message arrives, and on
 * tap replaces the app's root page and clears the login flag.
 */
using BRINOREL.Static;

using System;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BRINOREL.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HeaderContentView : ContentView
    {
        public HeaderContentView()
        {
            InitializeComponent();      
            
            MessagingCenter.Subscribe<HeaderContentView>(this, "NombreUsuarioShell", sender =>
            {
                // Splitting "user@host" on '@' yields "user"; a name without '@' is shown whole.
                LabelUser.Text = Session.Username.Split('@').FirstOrDefault();
            });
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Replacing MainPage discards the current page stack in favour of a new shell.
            Application.Current.MainPage = new AppShell();
            Session.IsLoged = false;
        }
    }
}
