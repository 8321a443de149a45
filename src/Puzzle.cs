/*
 * Each puzzle piece marks itself active and asks the room's Puzzle to check. Once no piece in the
 * room is inactive, the puzzle is marked solved and the room's blockers of types 5 to 7 are
 * lowered.
 */
using UnityEngine;

/// <summary>
/// The room's puzzle: once every piece is active, the puzzle blockers (types 5 to 7) lower.
/// </summary>
public class Puzzle : MonoBehaviour {
	public bool solved;

	public void reset() {
		solved = false;
	}

	public void check() {
		var room = Game.Instance.map.room;
		foreach (var piece in room.puzzles) {
			// A single inactive piece ends the check, so a room with no pieces counts as solved at
			// once.
			if (piece.GetComponent<PuzzleStepActivate>().state != 1) {
				return;
			}
		}
		solved = true;
		foreach (var hazard in room.hazards) {
			var blocker = hazard.GetComponent<Blocker>();
			if (blocker != null && blocker.type >= 5 && blocker.type <= 7) {
				blocker.setState(1);
			}
		}
	}
}

public class PuzzleStepActivate : Entity {
	public void activate() {
		state = 1;
		Game.Instance.map.room.puzzlesMaster.check();
	}
}

public class PuzzleLight : PuzzleStepActivate {
}

public class PuzzleNumber : PuzzleStepActivate {
}

public class PuzzleLetter : PuzzleStepActivate {
}
