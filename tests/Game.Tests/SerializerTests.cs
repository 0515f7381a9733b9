/*
 * Checks that the localization and menu serializers write data that reads back unchanged. A
 * key-to-text dictionary must round-trip through XML, and a repeated key must be refused. A nested
 * menu tree must keep its names, functions and clickable flags, and a leaf must keep null
 * children.
 */
using System;
using System.Collections.Generic;
using Flickball;
using Xunit;

public class SerializerTests {
	[Fact]
	public void LocalizationRoundTripsAndRefusesARepeatedKey() {
		Dictionary<string, string> texts = new Dictionary<string, string> { { "button-okay", "OK" }, { "player-wins", "{0} wins!" } };
		string xml = LocalizationSerializer.Serialize(texts);
		Assert.Equal(texts, LocalizationSerializer.Deserialize(xml));

		// Renaming the second key to the first puts two entries with the same key in the XML, and
		// Deserialize must reject that with an ArgumentException.
		string repeated = xml.Replace("<key>player-wins</key>", "<key>button-okay</key>");
		Assert.Throws<ArgumentException>(() => LocalizationSerializer.Deserialize(repeated));
	}

	[Fact]
	public void MenuTreeRoundTrips() {
		MenuItem leaf = new MenuItem { name = "Easy", function = Menu.Function.SinglePlayerEasy };
		MenuItem back = new MenuItem { name = "Back", function = Menu.Function.Back };
		// Play sets neither clickable nor function, so the checks after reading expect the
		// defaults true and None.
		MenuItem root = new MenuItem { name = "Menu", clickable = false, children = new[] { new MenuItem { name = "Play", children = new[] { leaf, back } } } };

		MenuItem[] read = MenuSerializer.Deserialize(MenuSerializer.Serialize(new[] { root }));

		Assert.Single(read);
		Assert.False(read[0].clickable);
		MenuItem play = read[0].children[0];
		Assert.True(play.clickable);
		Assert.Equal(Menu.Function.None, play.function);
		Assert.Equal(new[] { "Easy", "Back" }, Array.ConvertAll(play.children, c => c.name));
		Assert.Equal(Menu.Function.SinglePlayerEasy, play.children[0].function);
		Assert.Null(play.children[0].children);
	}
}
