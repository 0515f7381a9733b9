/*
 * Plain menu-tree node read from XML; new items default to clickable with function None.
 */
namespace Flickball{
	public class MenuItem {
		public string name;
		public Menu.Function function;
		public MenuItem[] children;
		public bool clickable;
		
		public MenuItem(){
			clickable = true;
			function = Menu.Function.None;
		}
	}
}
