/*
 * Timed click in the currency menu for a sale notification, labelled with and storing the sale
 * type.
 */
namespace LanvoRix.Tracking
{
	public class SaleNotificationClick : TimedClick
	{
		public SaleNotificationClick(PELNEZAEnums.SaleTypes type) : base	( "Currency menu"
																		, string.Format("Sale notification (Private {0})", type.ToString())
																		)
		{
			SaleType = type;
		}
		
		public PELNEZAEnums.SaleTypes SaleType { get; protected set; }
	}
}
