#pragma warning disable 1591

namespace Cyvito.Droid {
	
	public partial class Resource {
		
		public partial class Color {
			
			// aapt resource value: 0x7f060000
			public const int primarydark = 2131099648;
		}
		
		public partial class Drawable {
			
			// aapt resource value: 0x7f080000
			public const int notificationsmall = 2131230720;
		}
	}
}
#pragma warning restore 1591
