/*
 * Holds a team's home and away jersey materials and store codes, and the constructor sets only the
 * team.
 */
using UnityEngine;

[System.Serializable]
public class TeamJerseyContainer {
	public TeamJersey teamEnum;
	public Material homeJersey;
    public string homeJerseyAppStoreCode;
    public Material awayJersey;
    public string awayJerseyAppStoreCode;

	public TeamJerseyContainer (TeamJersey teamJersey) {
		teamEnum = teamJersey;
	}
}
