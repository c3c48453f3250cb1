/*
 * An Android-category notify connector with an empty name and article number. Both IsSupported
 * overrides accept any input, so the base exclusion list of five managers does not apply here.
 */
namespace CALRIRO
{
    public class AndroidNotifyConnectorPlugin : NotifyConnectorPlugin
    {
        public override string Name
        {
            get { return string.Empty; }
        }

        public override string QvArticleNo
        {
            get { return string.Empty; }
        }

        public override eAddInCategory ACategory
        {
            get { return eAddInCategory.Android; }
        }

        public override bool IsSupported(string platform)
        {
            return true;
        }

        public override bool IsSupported(eAddInManager manager)
        {
            return true;
        }
    }
}
