/*
 * Adds to Entity what a moving piece carries: a facing, velocities, tile coordinates and an anchor
 * object. Its scale, rotation and alpha read and write currentSprite, so that sprite must be set
 * before any of them is used. updateCorners turns the position into the tile under the box's
 * middle.
 */
using UnityEngine;

public class Actor : Entity {
	public Direction direction = Direction.Down;
	public float xVel;
	public float yVel;
	public int tileX;
	public int tileY;
	public bool collidesWithPitfallTiles;
	public GameObject anchor;
	public float nextUpdate;

	// The tile under the middle of the box, and its id on the Map layer.
	public int centerX;
	public int centerY;
	public int centerCenter;

	public float scaleX { get { return currentSprite.transform.localScale.x; } set { currentSprite.transform.localScale.x = value; } }
	public float scaleY { get { return currentSprite.transform.localScale.y; } set { currentSprite.transform.localScale.y = value; } }
	public float rotation { get { return currentSprite.transform.localEulerAngles.z; } set { currentSprite.transform.localEulerAngles.z = value; } }
	public float alpha { get { return currentSprite.color.a; } set { currentSprite.color.a = value; } }

	public void setDirection(Direction dir) {
		direction = dir;
	}

	public void setPositionX(float value) {
		x = value;
	}

	public void setPositionY(float value) {
		y = value;
	}

	/// <summary>
	/// A plain Actor is never blocked in any direction; a subclass that collides overrides this.
	/// </summary>
	public virtual bool testCollision(Direction dir) {
		return false;
	}

	public void updateCorners() {
		// Half a tile is added before flooring, so the result is the tile holding the box's
		// middle: with tileW 20, x 29 gives (29+10)/20 = 1.95, so centerX is 1, while x 30 gives
		// 2.
		centerX = Mathf.FloorToInt((x + Game.tileW*0.5f)/Game.tileW);
		centerY = Mathf.FloorToInt((y + Game.tileH*0.5f)/Game.tileH);
	}
}
