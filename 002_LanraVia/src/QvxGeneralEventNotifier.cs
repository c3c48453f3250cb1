/*
 * Relays general events through one static event, copying the handler list so a concurrent
 * unsubscribe cannot null it mid-call.
 */
namespace LanraVia
{
    public class QvxGeneralEventNotifier
    {
        public static event QvxGeneralEventNotifierDelegate OnQvxGeneralEvent;

        public static void Notify(QvxGeneralEvent generalevent, object data = null)
        {
            var del = OnQvxGeneralEvent;
            if (del != null)
                del(generalevent, data);
        }
    }
}
