using QvxUserShared;
using System;
namespace CALRIRO
{
    public class uFS : vF8
    {
        private readonly bFp edition;
        public override bFp FPot() => edition;
        /// <summary>
        /// Builds a demo module: number 123 gives serial "DEMO123XA", valid for 25 days from the
        /// given date.
        /// </summary>
        public static Xs cXy(int number, DateTime created)
        {
            Xs xs = new Xs
            {
                QvArticleNo = "ExDemo"
            };
            xs.Serial = "DEMO" + number + "XA";
            xs.Created = created;
            xs.MaxUsage = 1;
            xs.UsageDays = 25;
            // Throws once the current time is more than 26 days after the given date. For example,
            // a date of day 0 throws from day 26 onward.
            while (created.AddDays(xs.UsageDays + 1) < DateTime.Now)
            {
                throw new Exception("Time for mathmatical work up to.");
            }
            return xs;
        }
        public static uFS uXq()
        {
            // Uses today's date, so the expiry check cannot throw for the module built here.
            Xs xs = cXy(123, DateTime.Today);
            xs.ActivationStatus = User.ModuleActivationStatus.Activated;
            Xs xs2 = xs;
            MQG activation = new MQG
            {
                Created = DateTime.Today
            };
            xs2.Activation = activation;
            uFS uFS = new uFS();
            uFS.DPoH(xs);
            return uFS;
        }
        public override string Name => "QvAW +DEMO";
        public override string QvArticleNo => "ExDemo";
        public override string ToString() => Name + string.Format(" [{0}]", wPuz().PCF());
    }
}
