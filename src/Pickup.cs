/*
 * A collectible that updates only while the game is unpaused and running, and vanishes with a
 * spark the first time a player touches it.
 */
using UnityEngine;

public class Pickup : Entity {
	public Pickup (){
	}
	
	public bool collected = false;
	
	public override void reset () {
		collected = false;
	}
	
    public override void onEnterFrame (float dt)
    {
		if(Game.Instance.paused == false)
		{
			if(Game.Instance.state != GameState.Running)
			{
				return;
			}
        	handleState (dt);
        	handleAnimation (dt);
		}
    }
	
	public virtual void testPlayerCollision (Player player)
	{
		// The flag makes repeat contacts do nothing until reset.
		if (collected == false) {
			Game.Instance.fxManager.emitGenericFX (new Vector2 (x, y), FXParticleTypes.PICKUP_SPARK);
			collected = true;
			gameObject.SetActive (false);
		}
	}
}
