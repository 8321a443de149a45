/*
 * Four directional actions, which the constructor also joins into Move, one two-axis action built
 * from those same four.
 */
using InControl;

public class Controls : PlayerActionSet {
	public PlayerAction Left = new PlayerAction();
	public PlayerAction Right = new PlayerAction();
	public PlayerAction Up = new PlayerAction();
	public PlayerAction Down = new PlayerAction();
	public PlayerTwoAxisAction Move;

	public Controls() {
		Move = new PlayerTwoAxisAction { Left = Left, Right = Right, Up = Up, Down = Down };
	}
}
