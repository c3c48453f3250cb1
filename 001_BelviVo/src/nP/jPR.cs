/*
 * Runs activation for each module in a WPC record whose activation status is still the default.
 * Usage days may be increased from a matching module. A new id comes from vP6 when the client
 * differs or the id is zero. An N0v record is then kept only when PPk returns a positive id. RPQ
 * calls bJ.g7 after each success, so g7 can run several times.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace nP
{
    internal partial class jPR
    {
        internal static async Task<bool> tPM(bJ module, int clientid, int deviceid, List<bJ> modules)
        {
            cv scope = new cv();
            scope.FHB = module;
            // A non-default status returns false before any module field changes.
            if (scope.FHB.ActivationStatus != default(QvxUserShared.User.ModuleActivationStatus))
                return false;

            if (scope.FHB.UsageDays > 0)
            {
                bJ previous = modules.Find(scope.xHv);
                if (previous != null)
                    scope.FHB.UsageDays = scope.FHB.UsageDays + (int)previous.XDi();
            }

            // Example: ClientId 7 with clientid 9 sets 9 and replaces Id with vP6's result.
            if (scope.FHB.ClientId != clientid || scope.FHB.Id == 0)
            {
                scope.FHB.ClientId = clientid;
                scope.FHB.Id = await vP6(scope.FHB);
            }

            N0v activation = new N0v
            {
                Created = scope.FHB.Ex() ? scope.FHB.Created : DateTime.Now,
                ModuleId = scope.FHB.Id,
                ClientId = clientid,
                DeviceId = deviceid
            };
            activation.Id = await PPk(activation);
            // A zero or negative id leaves TN uncalled and returns false.
            if (activation.Id > 0)
            {
                scope.FHB.TN(activation);
                return true;
            }
            return false;
        }

        internal static async Task RPQ(WPC personaldata)
        {
            foreach (bJ item in personaldata.Modules)
            {
                if (await tPM(item, personaldata.ClientId, personaldata.DeviceId, personaldata.Modules))
                    bJ.g7(personaldata);
            }
        }
    }
}
