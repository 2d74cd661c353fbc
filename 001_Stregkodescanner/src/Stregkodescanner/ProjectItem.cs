namespace Stregkodescanner
{
	/// <summary>
	/// A row of the project list: the project name and its number.
	/// </summary>
	public class ProjectItem : Java.Lang.Object
	{
		public string Name;
		public string Number;
	}
}
