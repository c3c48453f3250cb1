/*
 * Shows a square dashboard icon with a text line that points either along the GPS course or toward
 * the next navigation target. ExecutePopupFunc reads a coordinate, an optional navigation status
 * and the map rotation from its parameters. It picks a maneuver for a lost route, active
 * navigation or plain course display. Draw keeps the last inputs it rendered and returns null when
 * nothing has changed, so callers set a new icon only when Draw returns an image. Changing
 * IconSize sets a flag that forces the next Draw to render again.
 */
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Navi;
using BelviVo;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Imaging;

namespace SylaNor.Maps.Dashboard;

public class CompassPanel : DashTextPanel
{
	private readonly DashElement _element;

	private readonly List<DashElementInfos> _availableInfos;

	private bool _iconSizeChanged;

	private int _scaledsize;

	private eManeuver _maneuver;

	private int _course;

	private int _mapviewrotation;

	private int? _shouldgo;

	public override DashElement Element => _element;

	public override List<DashElementInfos> AvailableInfos => _availableInfos;

	public override int IconSize
	{
		get
		{
			return _scaledsize;
		}
		set
		{
			int scaledsize = value;
			// Forces the next Draw to render even if its other inputs match the cached ones.
			_iconSizeChanged = _scaledsize != scaledsize;
			_scaledsize = scaledsize;
			base.IconSize = _scaledsize;
			// Width and height both follow the icon size, so the panel stays square.
			Width = _scaledsize;
			Height = _scaledsize;
		}
	}

	private PixelImage Draw(eManeuver maneuver, int course, int mapviewrotation, int? shouldgo = null)
	{
		// Returns null when every input matches the last render. The cached values are then
		// replaced before any drawing is done.
		if (!_iconSizeChanged && maneuver == _maneuver && course == _course && _mapviewrotation == mapviewrotation && shouldgo == _shouldgo)
		{
			return null;
		}
		_iconSizeChanged = false;
		_maneuver = maneuver;
		_course = course;
		_mapviewrotation = mapviewrotation;
		_shouldgo = shouldgo;
		// Loads the style's bitmap, resizes it to the icon size and rotates it only when the angle
		// is nonzero.
		Func<MarkStyle, double, PixelImage> func = delegate(MarkStyle ms, double rotation)
		{
			PixelImage symbolImage = new PixelImage((RgbaColor<byte>[,])BitmapConverter.ToBgraArray(QvxApp.StyleFactory.GetBitmap(ms, -1f, ""))).Resize(_scaledsize, IconSize, true);
			if (rotation == 0.0)
			{
				return symbolImage;
			}
			return symbolImage.Rotate(rotation);
		};
		PixelImage image = func(new MarkStyle(ManeuverSymbols.GetSymbol(maneuver)), 0.0);
		if (maneuver == eManeuver.GoAgainLeft || maneuver == eManeuver.Arrow || maneuver == eManeuver.GoAgainRight || maneuver == eManeuver.GoAgainForward)
		{
			PixelImage shouldGoImage = func(new MarkStyle(StringResources.aJl2(149490) + AppResources.ResourceLanguage), mapviewrotation);
			if (shouldgo.HasValue)
			{
				// Rotates toward the target bearing relative to the map. For example, shouldgo 90
				// and map rotation 30 give 360 - 90 + 30 = 300.
				image = image.Rotate(360 - shouldgo.Value + mapviewrotation);
			}
			else
			{
				image = image.Rotate(360 - course + mapviewrotation);
			}
			shouldGoImage.CopyTo(image);
			// The bearing gap is a plain subtraction, so a target of 358 and a course of 2 give
			// 356, which passes the 5 degree test.
			if (maneuver != eManeuver.Arrow && shouldgo.HasValue && Math.Abs(shouldgo.Value - course) > 5)
			{
				PixelImage lineImage = func(new MarkStyle(StringResources.aJl2(149524)), 360 - course + mapviewrotation);
				shouldGoImage.CopyTo(lineImage);
			}
			// These maneuvers return shouldGoImage rather than image.
			return shouldGoImage;
		}
		return image;
	}

	public override async Task ExecutePopupFunc(params object[] parameter)
	{
		// Leaves room for two font-size rows below the square icon.
		Height = base.Width + base.FontSize * 2;
		Coordinate coordinate = parameter[0] as Coordinate;
		NaviStatus naviStatus = parameter[1] as NaviStatus;
		// The rotation comes in as a boxed float and is truncated to whole degrees.
		int mapviewrotation = (int)(float)parameter[2];
		if (parameter[1] != null)
		{
			if (!ElementInfos.HasFlag(DashElementInfos.InstructionIcon))
			{
				return;
			}
			PixelImage image;
			if (naviStatus.LostRoute)
			{
				double angle = Calculations.CalcAngleBetween(naviStatus.LostBackCourse, coordinate.Course);
				// A trace: angle 10 gives GoAgainLeft, 45 gives GoAgainForward and 80 or more
				// gives GoAgainRight.
				eManeuver maneuver = ((!(angle < 20.0)) ? ((angle >= 80.0) ? eManeuver.GoAgainRight : eManeuver.GoAgainForward) : eManeuver.GoAgainLeft);
				image = Draw(maneuver, (int)coordinate.Course, mapviewrotation, (int)naviStatus.LostBackCourse);
				if (image != null)
				{
					SetIcon(image);
				}
				SetText(StringResources.aJl2(1378) + Units.ToStringDist(naviStatus.LostBackDist, false, false, false, false));
				return;
			}
			image = Draw(naviStatus.Symbol, (int)coordinate.Course, mapviewrotation, (int)naviStatus.NextBearingDegree);
			if (image != null)
			{
				SetIcon(image);
			}
			SetText(StringResources.aJl2(1378) + (naviStatus.OffroadNavi ? naviStatus.NextInfo2 : naviStatus.NextInfo3));
			// Uses the lighter cyan while the next point is at least 1000.0 away.
			_backColor = ((naviStatus.NextDistMeter >= 1000.0) ? RgbaColor<byte>.LightCyan : RgbaColor<byte>.Cyan);
		}
		else if (ElementInfos.HasFlag(DashElementInfos.GpsCourse))
		{
			PixelImage image = Draw(eManeuver.Arrow, (int)coordinate.Course, mapviewrotation);
			if (image != null)
			{
				// Here the text changes only when a new icon was drawn.
				SetIcon(image);
				SetText(StringResources.aJl2(1378) + Units.ToStringCourse(coordinate.Course));
			}
		}
	}
}
