/*
 * Plays through the splash screen and the main menu with scripted taps, clicks, drags and waits.
 * Each test checks the texts on screen, the loaded scene or the sounds played, and most check that
 * no errors were logged. Walk follows the menu tree read from the MainMenu resource: it checks
 * that each name is shown and clicks every item that has children. It skips the items the trial
 * build hides.
 */
using System.Collections.Generic;
using Flickball;
using UnityEngine;
using Xunit;

public class StartTests {
	[Fact]
	public void TapOnTheSplashLoadsTheGameAndItsMenu() {
		Play.Start(0);
		Play.Showing("Tap to start");
		// The one-second wait after the tap lets the next scene load before it is checked.
		Play.Do("tap 900 100", "wait 1");
		Assert.Equal("TestScene", Application.loadedLevelName);
		Play.Showing("Flick football", "Play", "Help");
		Play.NoErrors();
	}

	[Fact]
	public void EveryItemOfTheTrialMenuCanBeReached() {
		Play.Menu();
		// The tree comes from the same resource the game reads, so the walk covers whatever that
		// file lists.
		MenuItem root = MenuSerializer.Deserialize(((TextAsset)Resources.Load("Menus/MainMenu")).text)[0];
		Play.Showing(root.name);
		Walk(root.children);
		// The trial build shows no tournament and no jerseys; the purchase is offered.
		Play.Do("click Extras", "wait 1");
		Play.Showing("Buy full version", "Restore purchases", "Demo");
		Play.NotShowing("Tournament", "Jerseys: one player", "Jerseys: two players");
		Play.NoKeysShown();
		Play.NoErrors();
	}

	static void Walk(MenuItem[] items) {
		foreach (MenuItem item in items) {
			// Tournament and both jersey menus are absent in the trial build, so they are neither
			// checked nor opened, and their subtrees are skipped as well.
			if (item.name == "Tournament" || item.function == Menu.Function.JerseyMenuOnePlayer || item.function == Menu.Function.JerseyMenuTwoPlayer) continue;
			Play.Showing(item.name);
			if (item.children != null) {
				Play.Do("click " + item.name, "wait 1");
				Walk(item.children);
			}
		}
	}

	[Fact]
	public void HelpWindowsOpenAndTheirOkComesBack() {
		Play.Menu();
		Play.Do("click Help", "wait 1", "click Game rules", "wait 1");
		Play.Showing("Game rules", "OK");
		Assert.Contains(Play.Shown(), t => t.StartsWith("Each side has ten players"));
		// The help window replaces the menu, so Play must be hidden while it is open.
		Play.NotShowing("Play");
		Play.Do("click OK", "wait 1");
		Play.Showing("Play", "Help");
		Play.NotShowing("OK");

		Play.Do("click Help", "wait 1", "click About", "wait 1");
		Play.Showing("About");
		Play.Do("click OK", "wait 1");
		Play.Showing("Play");
		Play.NoKeysShown();
		Play.NoErrors();
	}

	[Fact]
	public void HowToPlayPagesAreSwiped() {
		Play.Menu();
		Play.Do("click Help", "wait 1", "click How to play", "wait 1");
		Play.Showing("How to play", "Flick off: tap the red button to toss the ball up.");
		// A right-to-left drag of 400 pixels over 0.2 seconds turns to the next page.
		Play.Do("drag 700 300 300 300 0.2", "wait 1");
		Assert.Contains(Play.Shown(), t => t.StartsWith("Moving:"));
		Assert.DoesNotContain(Play.Shown(), t => t.StartsWith("Flick off:"));
		// A tap away from where the drag ended turns no page.
		Play.Do("tap 350 300", "wait 1");
		Assert.Contains(Play.Shown(), t => t.StartsWith("Moving:"));
		// Two more forward drags reach the Shooting page, and then a left-to-right drag turns one
		// page back to Moving.
		Play.Do("drag 700 300 300 300 0.2", "wait 1", "drag 700 300 300 300 0.2", "wait 1");
		Assert.Contains(Play.Shown(), t => t.StartsWith("Shooting:"));
		Play.Do("drag 300 300 700 300 0.2", "wait 1");
		Assert.Contains(Play.Shown(), t => t.StartsWith("Moving:"));
		Play.Do("click OK", "wait 1");
		Play.Showing("Play");
		Play.NoErrors();
	}

	[Fact]
	public void TextsComeFromTheLanguageFileAndClicksSound() {
		Assert.Equal("OK", Localization.Text("button-okay"));
		Assert.Equal("Round 3", string.Format(Localization.Text("splash-round"), 3));
		// An unknown key comes back as the key itself.
		Assert.Equal("no-such-key", Localization.Text("no-such-key"));
		Play.Menu();
		Play.Do("click Help", "wait 1");
		Assert.Equal(new List<string> { "buttonClick" }, Engine.Sounds);
		Play.Do("click Back", "wait 1");
		// Sounds accumulates: the Back click adds a second buttonClick, and the submenu closing
		// adds menuCollapse.
		Assert.Equal(new List<string> { "buttonClick", "buttonClick", "menuCollapse" }, Engine.Sounds);
	}
}
