using static Flickball.DataModel.Team;

/// <summary>
/// Shows a formation on the field while a side chooses it, and gives the side the chosen one.
/// </summary>
public static class TeamFormationSelector {

	public static void Show(Preset preset) {
		throw new System.NotImplementedException("issue 5: formation choice");
	}

	public static void Select(Preset preset) {
		throw new System.NotImplementedException("issue 5: formation choice");
	}
}
