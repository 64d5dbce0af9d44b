#pragma warning disable 1591

namespace OBVATO.CyvaLia.Mobile.Droid {
	
	
	/// <summary>
	/// Fachada para acceder a todos los recursos de la aplicación.
	/// </summary>
	public partial class Resource {
		public partial class Styleable {
			
			private Styleable() {
			}
		}
		
		public partial class Xml {
			
			/// <summary>
			/// <c>@xml/image_share_filepaths</c>
			/// </summary>
			public const int image_share_filepaths = 2131820544;
			
			/// <summary>
			/// <c>@xml/network_security_config</c>
			/// </summary>
			public const int network_security_config = 2131820545;
			
			/// <summary>
			/// <c>@xml/standalone_badge</c>
			/// </summary>
			public const int standalone_badge = 2131820546;
			
			/// <summary>
			/// <c>@xml/standalone_badge_gravity_bottom_end</c>
			/// </summary>
			public const int standalone_badge_gravity_bottom_end = 2131820547;
			
			/// <summary>
			/// <c>@xml/standalone_badge_gravity_bottom_start</c>
			/// </summary>
			public const int standalone_badge_gravity_bottom_start = 2131820548;
			
			/// <summary>
			/// <c>@xml/standalone_badge_gravity_top_start</c>
			/// </summary>
			public const int standalone_badge_gravity_top_start = 2131820549;
			
			/// <summary>
			/// <c>@xml/standalone_badge_offset</c>
			/// </summary>
			public const int standalone_badge_offset = 2131820550;
			
			/// <summary>
			/// <c>@xml/xamarin_essentials_fileprovider_file_paths</c>
			/// </summary>
			public const int xamarin_essentials_fileprovider_file_paths = 2131820551;
			
			static Xml() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Xml() {
			}
		}
	}
}
#pragma warning restore 1591
