// The host's part: starts the splash scene and runs the engine stand-in's frame loop on typed
// commands, one a line on standard input.
using System;
using System.Globalization;
using UnityEngine;

public static class Program {
	/// <summary>
	/// Printed whenever Run returns false: an unknown first word, too few arguments or a number
	/// that does not parse; one frame still runs after it.
	/// </summary>
	const string usage = "commands: screen | click TEXT | tap X Y | drag X1 Y1 X2 Y2 [SECONDS] | press X Y | release X Y | wait SECONDS | quit";

	public static void Main() {
		// Register adds Splash before TestScene, so index 0 here is the splash.
		Scenes.Register();
		Engine.LoadScene(0);
		Engine.Frame();
		string line;
		// Input ends at end of stream, where ReadLine returns null, or at a line that trims to
		// quit; blank lines are skipped and run no frame.
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit") {
			if (line.Trim().Length > 0) Command(line);
		}
	}

	/// <summary>Runs one typed command, and at least one frame.</summary>
	public static void Command(string line) {
		// RemoveEmptyEntries lets any number of spaces separate words, so "tap  10 20" gives three
		// words; an empty line gives none, and words[0] then throws inside Run and is caught
		// there.
		if (!Run(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries))) {
			Console.WriteLine(usage);
			Engine.Frame();
		}
	}

	/// <summary>
	/// Invariant culture keeps the decimal point a dot whatever the machine's locale.
	/// </summary>
	static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

	/// <summary>
	/// Extra words after a command's last number are ignored. Drag parses all its numbers before
	/// Press, so a bad one leaves no press held.
	/// </summary>
	static bool Run(string[] words) {
		try {
			switch (words[0]) {
				case "screen":
					foreach (GuiItem item in Engine.Drawn)
						if (item.alpha > 0.01f) Console.WriteLine(item);
					Seen();
					Engine.Frame();
					return true;
				case "click":
					string text = string.Join(" ", words, 1, words.Length - 1);
					// The text must match exactly, with the words rejoined by single spaces;
					// FindLast takes the last match in Engine.Drawn's order.
					GuiItem button = Engine.Drawn.FindLast(i => i.kind == "button" && i.text == text && i.alpha > 0.01f);
					if (button == null) {
						Console.WriteLine("no button \"" + text + "\" on screen");
						Engine.Frame();
						return true;
					}
					// Taps the centre of the rect: x 100 and width 300 give 250.
					Tap(button.rect.x + button.rect.width / 2, button.rect.y + button.rect.height / 2);
					return true;
				case "tap":
					Tap(Number(words[1]), Number(words[2]));
					return true;
				case "drag":
					float seconds = words.Length > 5 ? Number(words[5]) : 0.3f;
					float x1 = Number(words[1]), y1 = Number(words[2]), x2 = Number(words[3]), y2 = Number(words[4]);
					Engine.Press(x1, y1);
					Engine.Frame();
					// One move per fixed step, rounded, and at least one: if FixedStep were 0.02,
					// the default 0.3 seconds would give 15 moves, and a zero or negative duration
					// gives 1.
					int steps = Math.Max(1, (int)Math.Round(seconds / Engine.FixedStep));
					for (int i = 1; i <= steps; i++) {
						// Move i of n goes i/n of the way, so the last move lands on the end point
						// where the release follows.
						Engine.Move(x1 + (x2 - x1) * i / steps, y1 + (y2 - y1) * i / steps);
						Engine.Frame();
					}
					Engine.Release(x2, y2);
					Engine.Frame();
					return true;
				case "press":
					Engine.Press(Number(words[1]), Number(words[2]));
					Engine.Frame();
					return true;
				case "release":
					Engine.Release(Number(words[1]), Number(words[2]));
					Engine.Frame();
					return true;
				case "wait":
					Engine.Run(Number(words[1]));
					return true;
			}
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) {
		}
		return false;
	}

	/// <summary>
	/// The stand-in draws no 3D scene: this prints where the camera sees the pieces and the ball.
	/// </summary>
	static void Seen() {
		if (Camera.main == null) return;
		foreach (PlayerPiece piece in UnityEngine.Object.FindObjectsOfType<PlayerPiece>()) {
			// Pieces far below the field, such as the GUI pieces Scenes parks at y -100 and -110,
			// are skipped.
			if (piece.player == null || piece.transform.position.y < -50) continue;
			string state = piece.selectionMarker.enabled ? " (has the ball)" : piece.highlightMarker.enabled ? " (can move)" : "";
			Print("piece", piece.player.name + (piece.isGoalKeeper ? " keeper" : "") + state, piece.transform.position);
		}
		if (GameController.GetBall() != null) Print("ball", "", GameController.GetBall().transform.position);
		foreach (BannerController banners in UnityEngine.Object.FindObjectsOfType<BannerController>())
			foreach (Transform side in banners.transform)
				for (int i = 0; i < side.childCount; i++) {
					Texture texture = side.GetChild(i).FindChild("Plane").renderer.sharedMaterial.mainTexture;
					if (texture != null) Console.WriteLine("board \"" + side.name + " " + i + "\" shows \"" + texture.name + "\"");
				}
		int crowd = UnityEngine.Object.FindObjectsOfType<MeshRenderer>().FindAll(r => r.transform.parent != null && r.transform.parent.name == "Spectator(Clone)").Count;
		if (crowd > 0) Console.WriteLine("crowd of " + crowd + " seated");
	}

	static void Print(string kind, string text, Vector3 position) {
		// Screen y counts from the bottom and is flipped to count from the top: p.y 100 on a
		// screen 768 high prints 668. Points off screen are left out.
		Vector3 p = Camera.main.WorldToScreenPoint(position);
		if (p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height)
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} \"{1}\" at [{2:F0}, {3:F0}]", kind, text, p.x, Screen.height - p.y));
	}

	/// <summary>
	/// Press and release land on separate frames, so code that checks for the button going up sees
	/// it on the second.
	/// </summary>
	static void Tap(float x, float y) {
		Engine.Press(x, y);
		Engine.Frame();
		Engine.Release(x, y);
		Engine.Frame();
	}
}
