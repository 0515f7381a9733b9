/// <summary>
/// Where the player's team finished a tournament.
/// </summary>
public class PlayerEndTourContainer {
	public int position;
	public string teamLongName;
}
