/*
 * Sets the default units settings: general and area units preset, coordinate system left at its
 * enum's zero value, the degree grid drawn black and the meter grid blue.
 */
using LanraVia;
using LanraVia.Geo;

namespace BelviVo.Settings {
	public partial class UnitsSettings {

		public UnitsSettings() {
			this.generalUnits = (Units.eUnits)272418;
			this.areaUnits = (Units.eUnits)262144;
			GridSettings gridSettings = new GridSettings();
			gridSettings.Unit = Units.eGridUnit.Degree;
			gridSettings.Color = HelperX.ColorBlack;
			this.degreeGrid = gridSettings;
			GridSettings gridSettings2 = new GridSettings();
			gridSettings2.Unit = Units.eGridUnit.Meter;
			gridSettings2.Color = HelperX.ColorBlue;
			this.meterGrid = gridSettings2;
		}
	}
}
