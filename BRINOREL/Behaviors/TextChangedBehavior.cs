using Xamarin.Forms;

namespace BRINOREL.Behaviors
{
    /// <summary>
    /// When the search bar's text becomes empty, runs its SearchCommand with "" so the whole list
    /// comes back.
    /// </summary>
    public class TextChangedBehavior : Behavior<SearchBar>
    {
        protected override void OnAttachedTo(SearchBar bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += OnTextChanged;
        }

        protected override void OnDetachingFrom(SearchBar bindable)
        {
            bindable.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(bindable);
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewTextValue) && !string.IsNullOrEmpty(e.OldTextValue))
            {
                ((SearchBar)sender).SearchCommand?.Execute(string.Empty);
            }
        }
    }
}
