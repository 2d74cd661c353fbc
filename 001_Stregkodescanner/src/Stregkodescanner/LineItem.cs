namespace Stregkodescanner
{
	/// <summary>
	/// One scanned line as the list shows it and as the inventory backup stores it (JSON). Amount
	/// is the quantity as displayed text ("n0"), not a number.
	/// </summary>
	public class LineItem
	{
		public string ProductNo { get; set; }
		public string Amount { get; set; }
		public string Name { get; set; }
		public string Location { get; set; }
	}
}
