/*
 * Holds a recipient's name, email and group, each set through the inherited SetPropertyValue.
 */
using BRINOREL.ViewModels;

namespace BRINOREL.Models
{
    public class RecipientsModel : BaseViewModel
    {
        string nombre;
        string email;
        string grupo;
        public string Nombre { get => nombre; set => SetPropertyValue(ref nombre, value); }
        public string Email { get => email; set => SetPropertyValue(ref email, value); }
        public string Grupo { get => grupo; set => SetPropertyValue(ref grupo, value); }

        /// <summary>
        /// Assigns through the properties rather than the fields, so the setter logic runs here
        /// too.
        /// </summary>
        public RecipientsModel(string nombre, string email, string grupo)
        {
            this.Nombre = nombre;
            this.Email = email;
            this.Grupo = grupo;
        }

        /// <summary>
        /// Leaves all three values null until the properties are assigned.
        /// </summary>
        public RecipientsModel()
        {
        }
    }
}
