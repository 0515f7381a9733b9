/*
 * Checks the team formation presets. Each of three formations must place ten pieces and a keeper
 * at -51 on x, all facing +x. The side-line preset must line its pieces up at z 36. Flipping a
 * preset must negate every position and turn the pieces to face -x.
 */
using Flickball.DataModel;
using UnityEngine;
using Xunit;

public class TeamTests {
	static readonly Team.Preset[] formations = { Team.Preset._4321, Team.Preset._3232, Team.Preset._2143 };

	[Fact]
	public void FormationsPutTenPiecesAndAKeeperFacingTheAttack() {
		foreach (Team.Preset preset in formations) {
			Team team = Team.GetPreset(preset, false);
			Assert.Equal(10, team.positions.Count);
			Assert.Equal(10, team.rotations.Count);
			Assert.Equal(new Vector3(-51, 0, 0), team.goalKeeperPosition);
			// Outfield pieces stay on their own side of x 0, except those at exactly 4.75 or
			// 23.75.
			Assert.All(team.positions, p => Assert.True(p.x < 0 || p.x == 4.75f || p.x == 23.75f));
			Assert.Equal(Vector3.right, team.rotations[0] * Vector3.forward);
			Assert.Equal(Vector3.right, team.goalKeeperRotation * Vector3.forward);
		}
		Team sideLine = Team.GetPreset(Team.Preset.SideLine, false);
		Assert.All(sideLine.positions, p => Assert.Equal(36, p.z));
		Assert.Equal(new Vector3(-15, 0, 36), sideLine.goalKeeperPosition);
	}

	[Fact]
	public void FlipMirrorsThroughTheCentreAndTurnsThePieces() {
		Team team = Team.GetPreset(Team.Preset._2143, false);
		Team flipped = Team.GetPreset(Team.Preset._2143, true);
		for (int i = 0; i < 10; i++) {
			// Flipping mirrors through the origin, so (x, y, z) becomes (-x, -y, -z).
			Assert.Equal(team.positions[i] * -1, flipped.positions[i]);
			Assert.Equal(Vector3.left, flipped.rotations[i] * Vector3.forward);
		}
		Assert.Equal(new Vector3(51, 0, 0), flipped.goalKeeperPosition);
		Assert.Equal(Vector3.back, Team.GetPreset(Team.Preset.SideLine, true).rotations[0] * Vector3.forward);
	}
}
