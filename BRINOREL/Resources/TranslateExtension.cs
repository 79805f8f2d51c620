/*
 * A XAML markup extension that returns the string stored under the Text key in the assembly's
 * BRINOREL.Resources.Resources table, localized for the current culture.
 */
using System.Globalization;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BRINOREL.Resources
{
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        const string ResourceId = "BRINOREL.Resources.Resources";

        public string Text { get; set; }

        public object ProvideValue(System.IServiceProvider serviceProvider)
        {
            if (Text == null)
                return null;

            // A new ResourceManager is built on each call, and GetString returns null for an
            // unknown key.
            ResourceManager resourceManager = new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
            return resourceManager.GetString(Text, CultureInfo.CurrentCulture);
        }
    }
}
