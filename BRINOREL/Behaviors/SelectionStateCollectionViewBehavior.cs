using System.Collections;
using System.Collections.Generic;
using PropertyChangedEventArgs = System.ComponentModel.PropertyChangedEventArgs;
using System.Linq;
using BRINOREL.Models;
using Xamarin.Forms;

namespace BRINOREL.Behaviors
{
    /// <summary>
    /// When a search rebuilds the list's ItemsSource, selects again the new recipients equal (name,
    /// email and group) to those selected before, so chosen recipients stay chosen; a chosen one
    /// that the new list does not hold stays selected as it was.
    /// </summary>
    public class SelectionStateCollectionViewBehavior : Behavior<CollectionView>
    {
        private List<object> selectedBefore = new List<object>();

        protected override void OnAttachedTo(CollectionView bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.PropertyChanging += OnPropertyChanging;
            bindable.PropertyChanged += OnPropertyChanged;
        }

        protected override void OnDetachingFrom(CollectionView bindable)
        {
            bindable.PropertyChanging -= OnPropertyChanging;
            bindable.PropertyChanged -= OnPropertyChanged;
            base.OnDetachingFrom(bindable);
        }

        private void OnPropertyChanging(object sender, PropertyChangingEventArgs e)
        {
            if (e.PropertyName == ItemsView.ItemsSourceProperty.PropertyName)
            {
                selectedBefore = ((CollectionView)sender).SelectedItems.ToList();
            }
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var view = (CollectionView)sender;
            if (e.PropertyName != ItemsView.ItemsSourceProperty.PropertyName || selectedBefore.Count == 0)
                return;

            // Grouped sources hold the recipients inside each group.
            var items = (view.ItemsSource ?? new object[0]).Cast<object>();
            if (view.IsGrouped)
                items = items.SelectMany(g => ((IEnumerable)g).Cast<object>());
            var recipients = items.OfType<RecipientsModel>().ToList();

            view.SelectedItems = selectedBefore
                .Select(old => old is RecipientsModel r
                    ? recipients.FirstOrDefault(n => n.Nombre == r.Nombre && n.Email == r.Email && n.Grupo == r.Grupo) ?? old
                    : old)
                .ToList();
        }
    }
}
