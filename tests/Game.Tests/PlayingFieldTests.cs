/*
 * Checks PlayingField's static area tests and restart spots on a bare scene holding only a
 * PlayingField and a fresh Game. The passing values show a field centred on the origin, with goal
 * lines at x ±55 and side lines at z ±35.
 */
using Flickball.DataModel;
using UnityEngine;
using Xunit;

public class PlayingFieldTests {
	/// <summary>
	/// A field of 110 by 70 with goal areas 8 deep and 24 wide and penalty areas 22 by 50, started
	/// by the stand-in's loop.
	/// </summary>
	static void StartField() {
		Engine.Reset();
		Engine.RegisterScene("field", () => {
			PlayingField field = new GameObject("PlayingField").AddComponent<PlayingField>();
			field.bounds = new Vector2(110, 70);
			field.goalArea = new Vector2(8, 24);
			field.penaltyArea = new Vector2(22, 50);
			field.penaltyKickGoalDistance = 15;
			field.centerCircleRadius = 12;
		});
		Engine.LoadScene("field");
		Engine.Frame();
		GameController.currentGame = new Game();
	}

	[Fact]
	public void AreasCountTheirLinesAsOutside() {
		StartField();
		// The left goal area spans x from -55 to -47 and z within ±12: (-50, 11) is inside, while
		// x = -47 lies on its line and counts as outside.
		Assert.True(PlayingField.IsInsideLeftGoalArea(new Vector3(-50, 0, 11)));
		Assert.False(PlayingField.IsInsideLeftGoalArea(new Vector3(-47, 0, 0)));
		Assert.True(PlayingField.IsInsideRightGoalArea(new Vector3(48, 0, -11)));
		Assert.False(PlayingField.IsInsideRightGoalArea(new Vector3(50, 0, 12)));
		// The penalty area reaches x = -55 + 22 = -33 and z ±25, so (-34, 24) is inside and x =
		// -33 is on the line.
		Assert.True(PlayingField.IsInsideLeftPenaltyArea(new Vector3(-34, 0, 24)));
		Assert.False(PlayingField.IsInsideLeftPenaltyArea(new Vector3(-33, 0, 0)));
		Assert.True(PlayingField.IsInsideRightPenaltyArea(new Vector3(40, 0, 0)));
		Assert.False(PlayingField.IsInsideRightPenaltyArea(new Vector3(-40, 0, 0)));
		// Only x and z count here: (8, 5, 8) is about 11.3 from the centre, inside radius 12, but
		// with y included it would be about 12.4; (12, 0, 0) lies on the circle.
		Assert.True(PlayingField.IsInsideCenterCircle(new Vector3(8, 5, 8)));
		Assert.False(PlayingField.IsInsideCenterCircle(new Vector3(12, 0, 0)));
		// A point inside the circle is pushed out along its direction to the edge: (3, 0, 0)
		// becomes (12, 0, 0).
		Assert.Equal(new Vector3(12, 0, 0), PlayingField.CalculatePositionOutsideCenterCircle(new Vector3(3, 0, 0)));
		// Penalty spots sit penaltyKickGoalDistance in from each goal line: 55 - 15 = 40.
		Assert.Equal(new Vector3(40, 0, 0), PlayingField.GetRightPenaltyKickPosition());
		Assert.Equal(new Vector3(-40, 0, 0), PlayingField.GetLeftPenaltyKickPosition());
	}

	[Fact]
	public void BallIsOutOnlyPastTheOffset() {
		StartField();
		// Out is judged a little past the lines: 55.2 and -35.3 are still in, while 55.4 and -35.4
		// are out.
		Assert.False(PlayingField.IsOutOfBounds(new Vector3(55.2f, 0, 0)));
		Assert.True(PlayingField.IsOutOfBounds(new Vector3(55.4f, 0, 0)));
		Assert.False(PlayingField.IsOutOfBounds(new Vector3(0, 0, -35.3f)));
		Assert.True(PlayingField.IsOutOfBounds(new Vector3(0, 0, -35.4f)));
	}

	[Fact]
	public void SidelineGivesAThrowInWhereTheBallCrossed() {
		StartField();
		Assert.Equal(Game.ShotResult.ThrowIn, PlayingField.DetermineOutOfBoundsResult(new Vector3(20, 0, 36)));
		Assert.Equal(new Vector3(20, 0.2f, 35), GameController.currentGame.outOfBoundsPosition);
		Assert.Equal(Game.ShotResult.ThrowIn, PlayingField.DetermineOutOfBoundsResult(new Vector3(-60, 0, -40)));
		Assert.Equal(new Vector3(-60, 0.2f, -35), GameController.currentGame.outOfBoundsPosition);
	}

	[Fact]
	public void AnyBallOutInAShootOutIsAMiss() {
		StartField();
		GameController.currentGame.mode = Game.Mode.PenaltyShootOff;
		// In a shoot-out, a ball out is a miss, whether it crosses a side line or a goal line.
		Assert.Equal(Game.ShotResult.Miss, PlayingField.DetermineOutOfBoundsResult(new Vector3(0, 0, 40)));
		Assert.Equal(Game.ShotResult.Miss, PlayingField.DetermineOutOfBoundsResult(new Vector3(60, 0, 0)));
	}
}
