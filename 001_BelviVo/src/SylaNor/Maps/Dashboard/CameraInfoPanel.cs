/*
 * Shows camera state as dashboard panel text. The constructor fixes the element, the info kinds it
 * offers and the default layout, and ExecutePopupFunc rebuilds the text from positional arguments.
 * Code 1 refreshes a cached fps string and code 5 refreshes a cached camera string. Each call then
 * joins both caches and passes the result to SetText, so one part stays while the other is
 * updated. Which lines appear depends on the ElementInfos flags at the time of each call.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using BelviVo;
using Imaging;

namespace SylaNor.Maps.Dashboard
{
    public class CameraInfoPanel : DashTextPanel
    {
        readonly DashElement element;
        readonly List<DashElementInfos> availableinfos;

        string fpsText;
        string cameraText;

        public CameraInfoPanel()
        {
            element = DashElement.Camera;
            availableinfos = new List<DashElementInfos>
            {
                DashElementInfos.Level,
                DashElementInfos.Fps,
                DashElementInfos.ViewAngles,
                DashElementInfos.CamZ
            };

            fpsText = string.Empty;
            cameraText = string.Empty;

            SetText(StringResources.aJl2(148958));
            _foreColor = RgbaColor<byte>.Black;

            //defaults
            Allign = PanelAllign.Right | PanelAllign.DynamicWidth | PanelAllign.DynamicHeight;
            // All four kinds listed in availableinfos are switched on by default.
            ElementInfos = DashElementInfos.ViewAngles | DashElementInfos.Level | DashElementInfos.Fps | DashElementInfos.CamZ;
            X = 0;
            Y = 45;
            Width = 250;
            Height = 90;
            FontSize = 11;
        }

        public override DashElement Element => element;

        public override List<DashElementInfos> AvailableInfos => availableinfos;

        public override async Task ExecutePopupFunc(params object[] parameter)
        {
            string result;

            // parameter[0] must be a boxed int or the unboxing cast throws. Codes other than 1 and
            // 5 change neither cache and only re-emit the stored text.
            if ((int)parameter[0] == 1)
            {
                if (ElementInfos.HasFlag(DashElementInfos.Fps))
                {
                    fpsText = (string)parameter[1];
                }
                else
                {
                    // Clearing when the flag is off stops an old rate from staying on screen after
                    // Fps is switched off.
                    fpsText = string.Empty;
                }
            }
            else if ((int)parameter[0] != 4 && (int)parameter[0] == 5)
            {
                // Reset before rebuilding so lines from the previous code 5 call are not carried
                // over. Values at indexes 1 and 7 must be boxed floats for their casts to succeed.
                cameraText = string.Empty;

                if (ElementInfos.HasFlag(DashElementInfos.ViewAngles))
                {
                    HelperX.AddToString(ref cameraText, StringResources.aJl2(1378),
                        StringResources.aJl2(227614) + Units.ToStringCourse((float)parameter[1]));
                }

                if (ElementInfos.HasFlag(DashElementInfos.CamZ))
                {
                    HelperX.AddToString(ref cameraText, StringResources.aJl2(1378),
                        StringResources.aJl2(227630) + ((float)parameter[7]).ToString(StringResources.aJl2(227644)));
                }

                if (ElementInfos.HasFlag(DashElementInfos.Level))
                {
                    // parameter[4] is added after parameter[3] only when it is nonzero, formatted
                    // through its own resource string.
                    HelperX.AddToString(ref cameraText, StringResources.aJl2(1378),
                        StringResources.aJl2(227652) + parameter[3].ToString() + ((int)parameter[4] != 0 ? string.Format(StringResources.aJl2(15066), parameter[4]) : ""));

                    HelperX.AddToString(ref cameraText, StringResources.aJl2(1378),
                        StringResources.aJl2(227670) + parameter[2].ToString());
                }

                if (ElementInfos.HasFlag(DashElementInfos.Fps))
                {
                    HelperX.AddToString(ref cameraText, StringResources.aJl2(1378), parameter[5].ToString());
                }
            }

            // Camera lines come first, followed by the fps text cached from the last code 1 call.
            result = cameraText;
            HelperX.AddToString(ref result, StringResources.aJl2(1378), fpsText);

            SetText(result);
        }
    }
}
