/*
 * Picks a presentation controller by numeric code: 1 gives the Office controller, 2 the WPS one
 * and 3 the Office viewer one. Any other value returns null, which callers must check.
 */
using K12SmartLessonForPad.Forms.Instantaneous.PowerPointControler;

namespace K12SmartLessonForPad.Forms.Instantaneous {
	public class PowerPointFactory {
		public static IPowerPointControler GetPowerPointObject(int powerPointSoftWare) {
			IPowerPointControler powerPointControler = null;
			if (powerPointSoftWare == 1) {
				powerPointControler = new OfficePowerPointControler();
			}
			else if (powerPointSoftWare == 2) {
				powerPointControler = new WPSPowerPointControler();
			}
			else if ( powerPointSoftWare == 3 )
			{
				powerPointControler = new OfficeViewerPowerPointControler( );
			}
			return powerPointControler;
		}
	}
}
