#define RELEASE_301123
#define RELEASE_2
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;

#pragma warning disable CS8632 // The annotation for nullable reference types should only be used in code within a '#nullable' annotations context.
#pragma warning disable CS8618 // Non-nullable variable must contain a non-null value when exiting constructor.

namespace BelviVo.DevTools
{
    /// <summary>
    /// Static helper that gathers network prefixes of the gateways on the machine's active network
    /// interfaces.
    /// </summary>
    public class NetworkkScan
    {

        /// <summary>
        /// The attribute keeps the JIT from inlining Test into its callers.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void Test()
        {
            // Holds one prefix per matching gateway, so interfaces that share a gateway add
            // duplicate entries.
            List<string> gatewayIPs = new List<string>();

            foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
            {
                // Interfaces that are not up are skipped before their IP properties are read.
                if (networkInterface.OperationalStatus == OperationalStatus.Up)
                {
                    foreach (GatewayIPAddressInformation gateway in networkInterface.GetIPProperties().GatewayAddresses)
                    {
                        if (gateway.Address.ToString() != StringObfuscator.Decode(gH9x.iGHThSlaYhd5)
                            && gateway.Address.ToString().Contains(StringObfuscator.Decode(gH9x.LGHXC0RoxlI0)))
                        {
                            gatewayIPs.Add(gateway.Address.ToString().Remove(gateway.Address.ToString().LastIndexOf('.')));
                        }
                    }
                }
            }
        }
	}
}
