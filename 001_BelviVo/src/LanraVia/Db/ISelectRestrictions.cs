/*
 * A named restriction with a settable state, checking whether a name or select method is allowed.
 */
namespace LanraVia.Db
{
	public interface ISelectRestrictions
	{
		string Name
		{
			get;
		}

		string QvArticleNo
		{
			get;
		}

		RestrictionState State
		{
			get;
			set;
		}

		string Description
		{
			get;
		}

		bool IsAllowed(string name);
		bool IsAllowed(SelectMethod method);
	}
}
