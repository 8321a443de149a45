using UnityEngine;

public class MovieClip : MonoBehaviour {
	public int currentFrame;
	// The sprite that shows the clip's frames.
	public tk2dSprite currentSprite;

	public void update(float dt) {
		onEnterFrame(dt);
	}

	public virtual void onEnterFrame(float dt) {
	}

	/// <summary>
	/// Shows frame i of the clip; currentFrame is left as it is.
	/// </summary>
	public void gotoAndStop(int i) {
		if (currentSprite) {
			currentSprite.spriteId = i;
		}
	}

	/// <summary>
	/// Starts the clip again from its first frame.
	/// </summary>
	public void rebuildAnimationClip() {
		currentFrame = 0;
		gotoAndStop(0);
	}
}
