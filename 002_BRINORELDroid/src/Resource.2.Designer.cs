#pragma warning disable 1591

namespace BRINOREL.Droid {
    public partial class Resource {
        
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
