namespace Stregkodescanner
{
	/// <summary>
	/// A row of the inventory journal list: the journal name and its warehouse name (or the
	/// NoWarehouse text).
	/// </summary>
	public class InventoryJournalItem : Java.Lang.Object
	{
		public string Name;
		public string Number;
	}
}
