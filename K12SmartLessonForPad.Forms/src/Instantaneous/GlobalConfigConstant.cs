/*
 * Holds application settings. Most are read from appSettings in the app config, each with a
 * fallback default when its key is missing; two are fetched from CustomerSettingManager on every
 * access. The port values are parsed once, when the class is first used, while DocumentMaxPage
 * reads its key again on each get.
 */
using K12SmartLessonForPad.Forms.Manager;
using System;

namespace K12SmartLessonForPad.Forms.Instantaneous {
	public class GlobalConfigConstant {
		/// <summary>
		/// Stays a string; a missing key falls back to "8081".
		/// </summary>
		public static String HttpServerPort = System.Configuration.ConfigurationManager.AppSettings[ "HttpServerPort" ] ?? "8081";
		public const int AdditionalOfficeOperater = 4;
		public static int PowerPointSoftWare
		{
			get
			{
				return CustomerSettingManager.GetOfficeUsageType();
			}
		}
		public static int DocumentMaxPage {
			get {
				// RefreshSection runs before every read, and a non-numeric value makes int.Parse
				// throw from this getter.
				System.Configuration.ConfigurationManager.RefreshSection( "Document-Max-Count" );
				return int.Parse( System.Configuration.ConfigurationManager.AppSettings[ "Document-Max-Count" ] ?? "100" );
			}
		}
		public static int DocumentImageQuality {
			get {
				return CustomerSettingManager.GetWordDefinitionType();
			}
		}
		/// <summary>
		/// Parsed in the static initializer, so a non-numeric value surfaces as a
		/// TypeInitializationException on the first use of any member of the class.
		/// </summary>
		public static int UDPBroadcastPort = int.Parse( System.Configuration.ConfigurationManager.AppSettings[ "UDP-Broadcast-Port" ] ?? "8082" );
		public static int UDPExhibitionPort = int.Parse( System.Configuration.ConfigurationManager.AppSettings[ "UDP-Exhibition-Port" ] ?? "8083" );
		/// <summary>
		/// The discovery broadcast for the group PCs of the multi-screen classroom, sent beside the
		/// one on UDPBroadcastPort; read once like it.
		/// </summary>
		public static int UDPMultiScreenBroadcastPort = int.Parse( System.Configuration.ConfigurationManager.AppSettings[ "UDP-MultiScreen-Broadcast-Port" ] ?? "8084" );
	}
}
