#pragma warning disable 1591

namespace BRINOREL.Droid {
	
	
	/// <summary>
	///  Auto-generated class that defines a strongly-typed resource id.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.0.0.73")]
	public partial class Resource {
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
        
        public partial class Style {
            private Style() {
            }
            
            static Style() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
        }
	}
}
#pragma warning restore 1591
