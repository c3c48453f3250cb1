/*
 * An iOS-category notify connector with an empty article number. It keeps the base exclusion lists
 * and adds the server to its text form.
 */
namespace CALRIRO
{
    public class IosNotifyConnectorPlugin : NotifyConnectorPlugin
    {
        public override string Name
        {
            get { return "Notify Device"; }
        }

        public override string QvArticleNo
        {
            get { return string.Empty; }
        }

        public override eAddInCategory ACategory
        {
            get { return eAddInCategory.IOS; }
        }

        public override string ToString()
        {
            // The null-conditional leaves the parentheses empty when IOSServer is unset, giving
            // "Notify Device ()".
            return Name + string.Format(" ({0})", IOSServer?.AServer);
        }
    }
}
