/*
 * Builds the units settings panel: pickers for coordinate system, general units and area units,
 * followed by one grid group for the degree grid and one for the meter grid. All three pickers
 * share one handler, which re-initialises the matching unit tables and then asks the command
 * manager to refresh. BuildGridControl ties width, colour and factor controls to the given
 * GridSettings, and enables the factor picker only while the width is zero.
 */
using System;
using System.Collections.Generic;
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Geo;
using LanraVia.Localization;
using BelviVo.Settings.Controls;
using BelviVo.UI;

namespace BelviVo.Settings {

	public partial class UnitsSettings {

		private Units.eCoordinatesystem coordinateUnits;

		private Units.eUnits generalUnits;

		private Units.eUnits areaUnits;

		private GridSettings degreeGrid;

		private GridSettings meterGrid;

		public Units.eCoordinatesystem CoordinateUnits {
			get {
				return coordinateUnits;
			}
			set {
				coordinateUnits = value;
			}
		}

		public Units.eUnits GeneralUnits {
			get {
				return generalUnits;
			}
			set {
				generalUnits = value;
			}
		}

		public Units.eUnits AreaUnits {
			get {
				return areaUnits;
			}
			set {
				areaUnits = value;
			}
		}

		public GridSettings DegreeGrid {
			get {
				return degreeGrid;
			}
			set {
				degreeGrid = value;
			}
		}

		public GridSettings MeterGrid {
			get {
				return meterGrid;
			}
			set {
				meterGrid = value;
			}
		}

		public Control BuildSettingsControl() {
			int labelWidth = 120;
			int controlWidth = 80;
			// Dispatches on the runtime type of the picked value, so one handler serves all three
			// pickers, and the refresh runs after either Init call; because the async lambda is
			// stored as an Action, the picker does not wait for the refresh to finish.
			Action<object, object> onUnitsChanged = async (sender, value) => {
				if (value is Units.eCoordinatesystem) {
					Coordinatesystems.Init((Units.eCoordinatesystem)value);
				} else if (value is Units.eUnits) {
					Units.Init((Units.eUnits)value);
				}
				await QvxApp.CommandManager.UpdateAfterUnitsChange();
			};

			// Choices are listed in their given order, which is not ascending here (8 comes before
			// 7).
			PickerSettingControl<Units.eCoordinatesystem> coordinatePicker = new PickerSettingControl<Units.eCoordinatesystem>(AppResources.SelectCoordinateSystems, this, GetResourceString(26862), new List<Units.eCoordinatesystem>
			{
				(Units.eCoordinatesystem)0,
				(Units.eCoordinatesystem)1,
				(Units.eCoordinatesystem)2,
				(Units.eCoordinatesystem)3,
				(Units.eCoordinatesystem)8,
				(Units.eCoordinatesystem)7,
				(Units.eCoordinatesystem)9,
				(Units.eCoordinatesystem)10,
				(Units.eCoordinatesystem)11,
				(Units.eCoordinatesystem)12
			}, null, 0, labelWidth, controlWidth * 2, onUnitsChanged, false, null);

			PickerSettingControl<Units.eUnits> generalPicker = new PickerSettingControl<Units.eUnits>(AppResources.SettingUnits, this, GetResourceString(26896), new List<Units.eUnits>
			{
				(Units.eUnits)272418,
				(Units.eUnits)272656,
				(Units.eUnits)272520
			}, null, 0, labelWidth, controlWidth * 2, onUnitsChanged, false, null);

			PickerSettingControl<Units.eUnits> areaPicker = new PickerSettingControl<Units.eUnits>(AppResources.TextArea, this, GetResourceString(26924), new List<Units.eUnits>
			{
				(Units.eUnits)65536,
				(Units.eUnits)32768,
				(Units.eUnits)262144,
				(Units.eUnits)131072
			}, null, 0, labelWidth, controlWidth * 2, onUnitsChanged, false, null);

			// The stack order sets the on-screen order: the three pickers, then the degree grid
			// group, then the meter grid group.
			return StandardLayouts.CreateVerticalStack(new object[]
			{
				coordinatePicker,
				generalPicker,
				areaPicker,
				this.BuildGridControl(this.DegreeGrid),
				this.BuildGridControl(this.MeterGrid),
				new Padding(0),
				Colors.LightYellow
			});
		}

		public Control BuildGridControl(GridSettings settings) {
			// Declared as null before the handler so the closure can capture it; it is assigned
			// further down, after the width and colour controls have received the handler.
			PickerSettingControl<float> factor = null;
			int labelWidth = 90;
			int controlWidth = 80;
			Action<object, object> onGridChanged = async (sender, value) => {
				await QvxApp.CommandManager.UpdateAfterUnitsChange();
				// The factor picker is usable only while width is 0 (automatic width), and this
				// state is refreshed after the update finishes.
				factor.Enabled = settings.Width == 0d;
			};

			bool isDegree = settings.Unit == Units.eGridUnit.Degree;
			// Degree grids allow a width from 0 to 45 with four decimals in steps of 1; meter
			// grids allow 0 to 10,000,000 in whole numbers, in steps of 500.
			int maxWidth = isDegree ? 45 : 10000000;
			int decimalPlaces = isDegree ? 4 : 0;
			string unitText = isDegree ? AppResources.TextDegree : GetResourceString(26946);
			int increment = isDegree ? 1 : 500;

			NumericStepperSettingControl width = new NumericStepperSettingControl(AppResources.TextWidthAuto, settings, GetResourceString(26960), 0, maxWidth, decimalPlaces, increment, 0, labelWidth, controlWidth) {
				ValueChangedAction = onGridChanged
			};
			ColorSettingControl color = new ColorSettingControl(AppResources.ParameterColor, settings, GetResourceString(26974), 0, labelWidth) {
				ValueChangedAction = onGridChanged
			};
			// Values and labels pair by position: 2 goes with the first label, 1 with the second
			// and 0.5 with the third.
			factor = new PickerSettingControl<float>(GetResourceString(588), settings, GetResourceString(26988), new List<float>
			{
				2f,
				1f,
				0.5f
			}, new List<string>
			{
				AppResources.TextFine,
				GetResourceString(27004),
				AppResources.TextWide
			}, 0, 0, 0, onGridChanged, false, null);
			// Sets the initial enabled state; the handler keeps it current after later edits.
			factor.Enabled = settings.Width == 0d;

			GroupBox groupBox = new GroupBox();
			groupBox.Text = string.Concat(AppResources.TextGrid, GetResourceString(588), unitText);
			groupBox.Content = StandardLayouts.CreateVerticalStack(new object[]
			{
				StandardLayouts.CreateHorizontalStack(new object[]
				{
					width,
					factor,
					new Padding(0)
				}),
				color,
				new Padding(0)
			});
			return groupBox;
		}

		/// <summary>
		/// Fetches a string by numeric id from Imaging.StringResources.
		/// </summary>
		private static string GetResourceString(int id) {
			return Imaging.StringResources.GetString(id);
		}
	}
}
