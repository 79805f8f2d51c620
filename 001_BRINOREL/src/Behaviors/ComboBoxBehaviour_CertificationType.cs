using System;
using BRINOREL.ViewModels;
using Syncfusion.SfComboBox.XForms;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;

namespace BRINOREL.Behaviors
{
    /// <summary>
    /// Writes the picked certification type back into one entry of the view model's
    /// CapacitacionesModel list; the combo box's StyleId must hold that entry's index.
    /// </summary>
    public class ComboBoxBehaviour_CertificationType : Behavior<SfComboBox>
    {
        protected override void OnAttachedTo(SfComboBox bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.SelectionChanged += OnSelectionChanged;
        }

        protected override void OnDetachingFrom(SfComboBox bindable)
        {
            base.OnDetachingFrom(bindable);
            // Unsubscribing keeps the behaviour from holding the combo box after detach.
            bindable.SelectionChanged -= OnSelectionChanged;
        }

        private void OnSelectionChanged(object sender, EventArgs e)
        {
            foreach (var item in (sender as SfComboBox).SelectedItems)
            {
                // Only string selections are copied; other item types are skipped.
                if (item is string)
                {
                    CarruselCertificadosViewModel context = (sender as VisualElement).BindingContext as CarruselCertificadosViewModel;
                    // int.Parse throws if StyleId is not a whole number, e.g. "2" selects entry 2.
                    int index = int.Parse((sender as VisualElement).StyleId.ToString());
                    // With several string selections, the last one wins.
                    context.CapacitacionesModel[index].Capacitacion = item.ToString();
                }
            }
        }
    }
}
