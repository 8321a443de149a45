public class Enemy : Entity {
	// Fliers meet the player by their hitRect, the others by their tile.
	public virtual bool UsesTileCollision { get { return true; } }

	public virtual void testPlayerCollision(Player player) {
		player.die();
	}
}

public class Spikes : Enemy {
}

public class Frankenhead : Enemy {
}

public class Ooze : Enemy {
}

public class Ghost : Enemy {
	public override bool UsesTileCollision { get { return false; } }
}

public class Bee : Enemy {
	public override bool UsesTileCollision { get { return false; } }
}

public class SpikeTrap : Enemy {
}

public class Cannon : Enemy {
}

public class SpinningBlade : Enemy {
}
