/*
 * Speaks text through one shared System.Speech synthesizer, which the static constructor creates
 * with the voice named in the navigation settings. Test rebuilds that synthesizer for a given
 * voice, so later Speak calls use whichever voice was configured last. Voices are matched by the
 * description of enabled installed voices.
 */
using BelviVo.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Speech.Synthesis;
using LanraVia.Localization;

namespace BelviVo.Native
{
    public class Speech
    {
        static SpeechSynthesizer _synth = null;
        /// <summary>
        /// Speak compares against this to skip saying the same text twice in a row.
        /// </summary>
        static string _lasttext = null;

        public Speech()
        {
        }

        static Speech()
        {
            ConfigureSynthesizer(QvxApp.Settings.Navi.SpeechVoice);
        }

        public static List<string> GetVoiceNames()
        {
            return _synth.GetInstalledVoices().Where(v => v.Enabled).Select(v => v.VoiceInfo.Description).ToList();
        }

        static void LogVoices()
        {
            string text = GetString(48206) + _synth.Voice.Description;
            foreach (InstalledVoice voice in _synth.GetInstalledVoices().Where(v => v.Enabled))
            {
                LanraVia.HelperX.AddLine(ref text, GetString(48240) + voice.VoiceInfo.Description);
            }
            QvxApp.Diagnose.AddEvent(GetString(48278), LanraVia.Diagnose.EventType.Info, text, false);
        }

        private static SpeechSynthesizer ConfigureSynthesizer(object name)
        {
            _synth = new SpeechSynthesizer();
            _synth.SetOutputToDefaultAudioDevice();
            // When no enabled voice's description equals name (for example a null setting), the
            // default voice is kept and the available voices are logged.
            InstalledVoice voice = _synth.GetInstalledVoices().Where(v => v.Enabled).FirstOrDefault(v => v.VoiceInfo.Description == (string)name);
            if (voice == null)
            {
                LogVoices();
                return _synth;
            }
            try
            {
                _synth.SelectVoice(voice.VoiceInfo.Name);
            }
            catch (Exception)
            {
                LogVoices();
            }
            return _synth;
        }

        public static void Test(object name)
        {
            ConfigureSynthesizer(name);
            // Checks the voice actually selected, so a failed SelectVoice produces the not-found
            // message.
            if ((string)name == _synth.Voice.Description)
            {
                _synth.SpeakAsync(AppResources.VoiceTest + GetString(588) + (string)name);
            }
            else
            {
                _synth.SpeakAsync(GetString(48294) + AppResources.TextNotFound + GetString(588) + (string)name);
            }
        }

        public static void Speak(object p, bool wait)
        {
            // Any exception, including an invalid cast when p is not a string, is swallowed here.
            try
            {
                if (!string.IsNullOrEmpty((string)p))
                {
                    // SpeakAsync does not block, so wait only forces a repeat of the previous text
                    // to be spoken.
                    if ((string)p != _lasttext || wait)
                    {
                        LogVoices();
                        _lasttext = (string)p;
                        _synth.SpeakAsync((string)p);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private static string GetString(int id)
        {
            return Imaging.StringResources.aJl2(id);
        }
    }
}
