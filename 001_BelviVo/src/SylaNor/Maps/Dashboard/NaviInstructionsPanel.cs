/*
 * Shows the current navigation instruction as a dashboard text panel and can trigger spoken
 * instructions. A string first argument is shown as the text directly. With exactly two arguments,
 * ExecutePopupFunc reads a NaviStatus from the first, builds the text from the enabled
 * ElementInfos flags and updates that status's speech flags.
 */
using Imaging;
using LanraVia;
using LanraVia.Navi;
using BelviVo;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SylaNor.Maps.Dashboard
{
    public class NaviInstructionsPanel : DashTextPanel
    {
        DashElement element = DashElement.NaviRoute;
        List<DashElementInfos> available = new List<DashElementInfos> { DashElementInfos.InstructionText,DashElementInfos.InstructionArrow,
                                             DashElementInfos.DistTimeToDest,DashElementInfos.Info123,DashElementInfos.InstructionSpeech};
        public override DashElement Element => element;
        
        public override List<DashElementInfos> AvailableInfos => available;

        public override async Task ExecutePopupFunc(params object[] parameter)
        {
            if (parameter[0] is string)
            {
                SetText(parameter[0] as string);
            }
            else if (parameter.Length == 2)
            {
                NaviStatus status = parameter[0] as NaviStatus;
                string text = string.Empty;
                // NextInfo3 is added before NextInfo2, and NextInfo2 is joined with resource 380
                // rather than 1378.
                if (ElementInfos.HasFlag(DashElementInfos.Info123))
                {
                    HelperX.AddToString(ref text, StringResources.aJl2(1378), status.NextInfo3);
                    HelperX.AddToString(ref text, StringResources.aJl2(380), status.NextInfo2);
                }
                if (ElementInfos.HasFlag(DashElementInfos.InstructionText))
                {
                    HelperX.AddToString(ref text, StringResources.aJl2(1378), status.NextDirectionText);
                }
                if (ElementInfos.HasFlag(DashElementInfos.DistTimeToDest))
                {
                    HelperX.AddToString(ref text, StringResources.aJl2(1378), status.DestDistanceText);
                    // Arrival text follows the distance, joined with resource 31316.
                    HelperX.AddToString(ref text, StringResources.aJl2(31316), status.DestArrivalText);
                }
                if (ElementInfos.HasFlag(DashElementInfos.InstructionSpeech))
                {
                    if (QvxApp.Settings.Navi.SpeechInstructions)
                    {
                        BelviVo.Native.Speech.Speak(status.SpeechText, status.SayitNow);
                    }
                    // Reset even when speech is off in settings, so a request to speak at once is
                    // used up by this update.
                    status.SayitNow = false;
                }
                else
                {
                    // With speech not selected for this panel, the status is marked not to talk.
                    status.DontTalk = true;
                }
                SetText(text);
            }
        }
    }
}
