using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the example's scenes with the example's own typed commands.
/// </summary>
static class Play {
	public static void Start(int scene) {
		Engine.Reset();
		Scenes.Register();
		Engine.LoadScene(scene);
		Engine.Frame();
	}

	/// <summary>The game scene with its main menu up.</summary>
	public static void Menu() {
		Start(1);
		Do("wait 1");
	}

	public static void Do(params string[] commands) {
		foreach (string command in commands) Program.Command(command);
	}

	public static List<string> Shown() {
		List<string> texts = new List<string>();
		foreach (GuiItem item in Engine.Drawn)
			if (item.alpha > 0.01f) texts.Add(item.text);
		return texts;
	}

	public static void Showing(params string[] texts) {
		foreach (string text in texts) Assert.Contains(text, Shown());
	}

	public static void NotShowing(params string[] texts) {
		foreach (string text in texts) Assert.DoesNotContain(text, Shown());
	}

	/// <summary>A text key that the language file lacks shows as itself: none may be on screen.</summary>
	public static void NoKeysShown() {
		Assert.DoesNotContain(Shown(), t => Regex.IsMatch(t, "^[a-z]+(-[a-z0-9]+)+$"));
	}

	public static void NoErrors() {
		Assert.Empty(Engine.Errors);
	}
}
