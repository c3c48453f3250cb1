/*
 * Checks the machine's OpenGL support on a background task and records the result in static state
 * that other code reads later. RunDiagnose opens an OpenTK window so that a GL context is current.
 * It reads the vendor, version, GLSL version, renderer and line-width range, and sends them to the
 * diagnose sink as an information event. Problems it finds are collected and stored in _initError,
 * then sent as an error event. Problems are a missing GLSL version, the llvmpipe software
 * renderer, a 1.x or 2.x version, or any exception. ValidateGlSupport only reads that string, so a
 * call made before the task finishes sees the older value, which starts as null and so counts as
 * supported.
 */
using System;
using System.Linq;
using System.Text;
using OpenTK.Graphics.OpenGL;
using System.Threading.Tasks;
using BelviVo;

namespace SylaNor.Maps.OTK
{
    public class GLDiagnose
    {
        /// <summary>
        /// Minimum and maximum line width from GL_LINE_WIDTH_RANGE; stays null until a diagnose run
        /// gets past that query.
        /// </summary>
        public static Tuple<float, float> LineWidthSupported { get; private set; }
        /// <summary>
        /// Null or empty means no problem was found; otherwise it holds the collected error lines,
        /// one per problem.
        /// </summary>
        private static string _initError;
        /// <summary>
        /// Keeps the error dialog to a single showing for the life of the process.
        /// </summary>
        private static bool _messageShown;

        public static bool ValidateGlSupport()
        {
            if (string.IsNullOrEmpty(_initError))
                return true;

            if (_messageShown == false)
                Helper.ShowMessage(Helper.LngTry("GL2_not_supported") + _initError, Eto.Forms.MessageBoxType.Error);

            // Set after the check, so every later call returns false without showing the dialog
            // again.
            _messageShown = true;
            return false;
        }

        public static void RunDiagnose(object diagnose)
        {
            // The cast runs on the caller's thread before the task starts, so an argument that is
            // not an IDiagnose throws from RunDiagnose itself.
            var mw = new
            {
                _diagnose = (LanraVia.Diagnose.IDiagnose)diagnose
            };
            Task.Run(() =>
            {
                // Cleared at the start of each run, so a rerun that finds no problems makes
                // ValidateGlSupport return true again.
                _initError = string.Empty;
                var info = new StringBuilder();
                var errors = new StringBuilder();
                try
                {
                    // GL.GetString and the other queries need a current context, which this window
                    // supplies.
                    var window = new OpenTK.GameWindow();
                    window.MakeCurrent();
                    var vendor = GL.GetString(StringName.Vendor);
                    var version = GL.GetString(StringName.Version);
                    var shadingLanguageVersion = GL.GetString(StringName.ShadingLanguageVersion);
                    var rendererString = GL.GetString(StringName.Renderer);

                    info.Append("Vendor:").AppendLine(vendor);
                    info.Append("Version:").AppendLine(version);
                    info.Append("GLSL:").AppendLine(shadingLanguageVersion);
                    info.Append("rendererString:").AppendLine(rendererString);

                    var lineWidthSupported = new float[2];
                    GL.GetFloat(GetPName.LineWidthRange, lineWidthSupported);
                    info.Append("LineWidthRange:").AppendLine(lineWidthSupported[0].ToString() + " - " + lineWidthSupported[1].ToString());
                    LineWidthSupported = new Tuple<float, float>(lineWidthSupported[0], lineWidthSupported[1]);

                    info.AppendLine(" NumExtensions:");
                    int numExtensions;
                    GL.GetInteger(GetPName.NumExtensions, out numExtensions);
                    info.AppendLine(" NumExtensions:" + numExtensions.ToString());

                    // llvmpipe is Mesa's software renderer and is counted here as lacking GLSL. A
                    // null renderer string makes ToLower throw, and the catch below records that
                    // as an error.
                    if (string.IsNullOrEmpty(shadingLanguageVersion) || rendererString.ToLower().Contains("llvmpipe"))
                    {
                        errors.AppendLine("GLSL support not detected! ");
                    }

                    // For example, a version of "2.1 Mesa" starts with "2." and adds the line "GL
                    // 3+ not supported! (2.1 Mesa)".
                    if (version.StartsWith("2.") || version.StartsWith("1."))
                    {
                        errors.AppendLine("GL 3+ not supported! (" + version + ")");
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while making the window or querying is recorded as an error, so
                    // the card is then reported as unsupported.
                    errors.AppendLine(ex.Message);
                }

                // Sent on every run, even after an exception, when it holds only the lines
                // gathered before the failure.
                mw._diagnose.AddEvent(Helper.LanguageManager.GL2Msg, LanraVia.Diagnose.EventType.Information, info.ToString(), false);

                // _initError changes only here, so a run without problems leaves it empty.
                if (errors.Length > 0)
                {
                    _initError = errors.ToString();
                    mw._diagnose.AddEvent(Helper.LanguageManager.GL2Msg, LanraVia.Diagnose.EventType.Error, _initError, false);
                }
            });
        }
    }
}
