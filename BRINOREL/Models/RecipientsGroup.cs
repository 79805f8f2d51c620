/*
 * A named, observable list of recipients whose Group is set once by the constructor.
 */
using System.Collections.ObjectModel;

namespace BRINOREL.Models
{
    public class RecipientsGroup : ObservableCollection<RecipientsModel>
    {
        public string Group { get; private set; }

        public RecipientsGroup(string group)
        {
            Group = group;
        }
    }
}
