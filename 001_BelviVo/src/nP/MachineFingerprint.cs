/*
 * A static constructor builds one lq from system and hardware identifiers, a machine string and
 * the UI language, and stores it as Current. IsValid builds an lq from a key string and returns
 * Current.xd on it with 1.
 */
using System.Collections.Generic;
using System.Globalization;

namespace nP
{
    public class MachineFingerprint
    {
        private static lq current;

        private static MachineFingerprint instance;

        internal static lq Current
        {
            get { return current; }
            private set { current = value; }
        }

        internal static MachineFingerprint Instance
        {
            get { return instance; }
        }

        static MachineFingerprint()
        {
            wqj.KAwEMz();
            List<string> hardwareIds = BelviVo.Native.Hardware.E8Y();
            List<string> systemIds = BelviVo.HelperSystem.VkU();
            List<string> ids = new List<string>();
            // System identifiers come first in the combined list, then hardware ones.
            ids.AddRange(systemIds);
            ids.AddRange(hardwareIds);
            string machineId = (string)BelviVo.Native.Hardware.L8m();
            // This is read once, from the UI culture of the thread that first uses the type.
            string language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            Current = new lq(ids, machineId, language);
        }

        internal static bool IsValid(object key)
        {
            // Null or empty keys return false without building an lq, and a non-string key throws
            // on the cast.
            if (string.IsNullOrEmpty((string)key))
            {
                return false;
            }

            lq other = new lq((string)key);
            return Current.xd(other, 1);
        }

        public MachineFingerprint()
        {
            wqj.KAwEMz();
        }
    }
}
