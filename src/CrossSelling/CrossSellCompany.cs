/*
 * Declares the two-value CrossSellCompany enum for cross-selling code.
 */
namespace CrossSelling {
	public enum CrossSellCompany
	{
		ObneVex, FentaBex
	}
}
