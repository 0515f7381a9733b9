/*
 * Builds the MenuButton hierarchy at Start from an XML TextAsset. MenuSerializer turns the text
 * into a MenuItem tree, which BuildMenuButtons and BuildMenuButton walk depth-first. They
 * instantiate one button per kept item, set parents, transforms, indices and sibling lists, and
 * filter items by purchase state. The first root becomes menu.rootButton, then AddHeaderButton
 * gives every button below the root that has children a non-clickable header.
 */
using UnityEngine;
using System.Collections.Generic;
using Flickball;

public class MenuBuilder : MonoBehaviour {

	public TextAsset xml;
	public MenuButton buttonPrefab;
	public Menu menu;

	// Use this for initialization
	void Start () {
		BuildMenu();
	}
	
	public void BuildMenu(){
		List<MenuButton> rootButtons = BuildMenuButtons(MenuSerializer.Deserialize(xml.text));
		
		foreach(MenuButton button in rootButtons){
			button.transform.parent = menu.transform;
		}
		
		// Extra roots are still parented under the menu but are otherwise ignored.
		if(rootButtons.Count>1){
			Debug.LogWarning("More than one root menuitem found. There should only be one.");
		}
		
		menu.rootButton = rootButtons[0];
		
		// The root itself gets no header; headers start at its children and recurse down.
		foreach(MenuButton button in menu.rootButton.children){
			AddHeaderButton(button);
		}
	}
	
	public List<MenuButton> BuildMenuButtons(MenuItem[] menuItems){
		// Leaf items have no children array, so the button's children stays null.
		if(menuItems == null){
			return null;
		}
		
		List<MenuButton> menuButtons = new List<MenuButton>();
		
		foreach(MenuItem menuItem in menuItems){
			
			// The trial version drops the item titled as the tournament window (matched by
			// localized name) and both jersey functions; the full version drops only Purchase.
			if(!PurchaseInfoNew.isFullVersion)
			{
				// check for tournament or jersey functions in trial version
				if(!(menuItem.name == Localization.Text("window-tournament-title") ||
				   menuItem.function == Menu.Function.JerseyMenuOnePlayer ||
				   menuItem.function == Menu.Function.JerseyMenuTwoPlayer))
				{
					MenuButton menuButton = BuildMenuButton(menuItem);
					// Indices are positions among the kept buttons, so they stay contiguous after
					// filtering; MenuButton lays out rows by them.
					menuButton.index = menuButtons.Count;
					menuButtons.Add(menuButton);
				}
			}
			else if(menuItem.function != Menu.Function.Purchase) // dont show the purchase button if they aleady bought it
			{
				MenuButton menuButton = BuildMenuButton(menuItem);
				menuButton.index = menuButtons.Count;
				menuButtons.Add(menuButton);
			}
		}
		
		// Each button lists every other kept button, so n buttons get n-1 siblings each.
		foreach(MenuButton menuButton in menuButtons){
			menuButton.siblings = new List<MenuButton>();
			
			foreach(MenuButton otherButton in menuButtons){
				if(!(menuButton == otherButton)){
					menuButton.siblings.Add(otherButton);
				}
			}
		}
		
		// An empty result becomes null so callers treat the item as a leaf.
		return (menuButtons.Count==0)?null:menuButtons;
	}

	public MenuButton BuildMenuButton(MenuItem menuItem){
		
		MenuButton menuButton = Instantiate(buttonPrefab) as MenuButton;
		menuButton.menuItem = menuItem;
		menuButton.name=menuItem.name;
		menuButton.menu = this.menu;
		
		menuButton.children = BuildMenuButtons(menuItem.children);
		
		if(menuButton.children!=null){
			foreach(MenuButton childButton in menuButton.children){
				childButton.parent = menuButton;
				childButton.transform.parent = menuButton.transform;
			}
		}
		
		return menuButton;
	}

	public void AddHeaderButton(MenuButton menuButton){
		// The header becomes a transform child of the button but is not added to its children
		// list.
		if(menuButton.children != null && menuButton.children.Count>0){
			MenuButton headerButton = CreateHeaderButton(menuButton);
			headerButton.parent = menuButton;
			headerButton.transform.parent = menuButton.transform;
			
			foreach(MenuButton childButton in menuButton.children){
				AddHeaderButton(childButton);
			}
		}
	}

	public MenuButton CreateHeaderButton(MenuButton menuButton){
	
		MenuButton headerButton = Instantiate(buttonPrefab) as MenuButton;
		headerButton.name=menuButton.name;
		headerButton.menu = this.menu;
		// Under a first-level item, -1 places the header one row above the child at index 0
		// (MenuButton.CalculatePosition adds index rows).
		headerButton.index=-1;
		
		headerButton.menuItem = new MenuItem();
		headerButton.menuItem.name = menuButton.name;
		headerButton.menuItem.clickable = false;
		headerButton.menuItem.function=Menu.Function.None;
		
		return headerButton;
	}

}
