namespace LanraVia.Db
{
	public interface ISelectable
	{
		/// <summary>If there are restrictions, this is what's currently usable</summary>
		SelectMethod Allowed
		{
			get;
			set;
		}

		/// <summary>If there are restrictions, this is what at first is usable</summary>
		SelectMethod AllowedInitially
		{
			// Set-only here, so the initial allowance cannot be read back through this interface.
			set;
		}

		/// <summary>Sets the selection restrictions. Overwrite this if "--" should not be allowed to be set.</summary>
		void SetAllowed(ISelectRestrictions s);
	}

}
