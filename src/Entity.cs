using UnityEngine;

public class Entity : MovieClip {
	public bool alive = true;
	public int state;
	public int type;
	public float realW = 16;
	public float realH = 16;
	public Bounds collisionRect;
	public Bounds hitRect;

	// The position in the room, bottom left of the entity's tile.
	public float x { get { return transform.localPosition.x; } set { transform.localPosition.x = value; } }
	public float y { get { return transform.localPosition.y; } set { transform.localPosition.y = value; } }

	public void SetPosition(Vector3 position) {
		x = position.x;
		y = position.y;
		updateRect();
	}

	public virtual void init() {
		reset();
	}

	public virtual void reset() {
		alive = true;
	}

	public override void onEnterFrame(float dt) {
		handleState(dt);
		handleAnimation(dt);
	}

	public virtual void handleState(float dt) {
	}

	public virtual void handleAnimation(float dt) {
	}

	/// <summary>
	/// Both rects are realW by realH, centred on the entity's tile.
	/// </summary>
	public void updateRect() {
		collisionRect = new Bounds(new Vector3(x + Game.tileW*0.5f, y + Game.tileH*0.5f, 0), new Vector3(realW, realH, 0));
		hitRect = collisionRect;
	}

	public virtual void die() {
		alive = false;
	}
}
