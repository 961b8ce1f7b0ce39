#pragma warning disable 1591

namespace Cyvito.Droid {
	
	
	/// <summary>
	///  Clase de recurso diseñada que proporciona acceso a los recursos no de código.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "12.1.0.11")]
    public partial class Resource {
        static Resource() {
            global::Android.Runtime.ResourceIdManager.UpdateIdValues();
        }
    }
}
