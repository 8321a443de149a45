/*
 * Drives a grid-stepping player: each frame it merges keyboard bindings with queued swipe flags,
 * picks a facing frame, and starts a one-tile tween when a step is allowed. When a step's tween
 * finishes, movementComplete snaps the position to the grid and runs the tile and entity checks.
 * These checks can chain another step (ice), record the platform or collapsing tile underfoot, or
 * start a fall. A fall tween ends in a delayed die, which spends a life and either restarts the
 * level or ends the game. reset re-arms state and gesture subscriptions, and leaves inControl
 * false until something else grants control.
 */
using System.Linq;
using UnityEngine;
using InControl;

public class Player : Actor
{
	// input management
	public Controls controls;

	// sprite references
	public tk2dSprite shadowSprite;

	// input management
	public bool leftPressed, leftStillPressed;
	public bool rightPressed, rightStillPressed;
	public bool upPressed, upStillPressed;
	public bool downPressed, downStillPressed;
	/// <summary>
	/// Set by the gesture callbacks between frames. Each is read and then cleared by the next
	/// handleInput that runs with control, so one swipe acts as a single-frame press.
	/// </summary>
	public bool swipeLeftPressed, swipeRightPressed, swipeUpPressed, swipeDownPressed;

	// keys
	public bool keyFound;

	// interaction
	public CollapsingTile onCollapsingTile;
	/// <summary>
	/// Assigned by testCollapsingTile and testMovingPlatforms after each step. They are nulled
	/// every frame while moving or falling, so they describe only where the player came to rest.
	/// </summary>
	public MovingPlatform onMovingPlatform;

	// states
	public int lives = 3;
	public int maxLives = 3;
	public bool inControl = true;
	public bool sliding;
	public bool moving;
	public bool falling;
	/// <summary>
	/// Counts down by dt in handleMovement. AnimateMovement refills it to moveTimeoutMax, so no new
	/// step starts until ten units of dt have passed since the last one began.
	/// </summary>
	protected float moveTimeout;
	protected float moveTimeoutMax = 10.0f;
	protected bool inPosition = true;

	// moving
	protected Vector3 startPosition;
	protected Vector3 endPosition;
	protected float startTime;
	
	// pathTo
	protected int sx, sy, tx, ty;
	protected int destinationPathTileX, destinationPathTileY;
	protected int originalPathTileX, originalPathTileY;



	// --------------------


	public void Start()
	{
		SetupControls();
	}

	/// <summary>
	/// Each call builds a fresh Controls, replacing the old one. Arrow keys and WASD are both added
	/// as default bindings for the same four actions.
	/// </summary>
	public void SetupControls()
	{
		controls = new Controls();

		// Keyboard left/right
		controls.Left.AddDefaultBinding(InControl.Key.LeftArrow);
		controls.Right.AddDefaultBinding(InControl.Key.RightArrow);
		controls.Up.AddDefaultBinding(InControl.Key.UpArrow);
		controls.Down.AddDefaultBinding(InControl.Key.DownArrow);

		controls.Left.AddDefaultBinding(InControl.Key.A);
		controls.Right.AddDefaultBinding(InControl.Key.D);
		controls.Up.AddDefaultBinding(InControl.Key.W);
		controls.Down.AddDefaultBinding(InControl.Key.S);
	}

	// reset
	public override void reset()
	{
		base.reset();

		rebuildAnimationClip();

		currentFrame = 1;
		// currentFrame is 1-based while gotoAndStop takes a zero-based index, hence the -1 here
		// and in handleAnimation.
		gotoAndStop(currentFrame - 1);
		moveTimeout = 0;
		falling = false;
		moving = false;
		alive = true;
		// With this false, handleInput clears every pressed flag, so the player stays still after
		// a reset until control is handed back.
		inControl = false;
		collidesWithPitfallTiles = false;

		// stop any other tweens
		LeanTween.cancel(gameObject);
		LeanTween.cancel(anchor.gameObject);

		// scale the sprite
		scaleX = 1;
		scaleY = 1;

		// reset rotations
		rotation = 0;

		// reset alpha
		alpha = 1;

		anchor.transform.localPosition = Vector3.zero;
		anchor.transform.localEulerAngles = Vector3.zero;
		anchor.transform.localScale = Vector3.one;

		shadowSprite.gameObject.SetActive(true);
		
		// bounding box
		realW = 15;
		realH = 15;

		// interaction
		onCollapsingTile = null;
		onMovingPlatform = null;

		// keys
		keyFound = false;

		// sprite sorting layer
		if (currentSprite.GetComponent<Renderer>() != null)
		{
			currentSprite.GetComponent<Renderer>().sortingLayerName = "Entities";
		}


		// set up swipe gesture handling
		GestureDetection.Instance.onSwipeLeft -= onSwipeLeft;
		GestureDetection.Instance.onSwipeLeft += onSwipeLeft;
		GestureDetection.Instance.onSwipeRight -= onSwipeRight;
		GestureDetection.Instance.onSwipeRight += onSwipeRight;
		GestureDetection.Instance.onSwipeUp -= onSwipeUp;
		GestureDetection.Instance.onSwipeUp += onSwipeUp;
		GestureDetection.Instance.onSwipeDown -= onSwipeDown;
		GestureDetection.Instance.onSwipeDown += onSwipeDown;

		GestureDetection.Instance.onSwipeHeldLeft -= onSwipeHeldLeft;
		GestureDetection.Instance.onSwipeHeldLeft += onSwipeHeldLeft;
		GestureDetection.Instance.onSwipeHeldRight -= onSwipeHeldRight;
		GestureDetection.Instance.onSwipeHeldRight += onSwipeHeldRight;
		GestureDetection.Instance.onSwipeHeldUp -= onSwipeHeldUp;
		GestureDetection.Instance.onSwipeHeldUp += onSwipeHeldUp;
		GestureDetection.Instance.onSwipeHeldDown -= onSwipeHeldDown;
		GestureDetection.Instance.onSwipeHeldDown += onSwipeHeldDown;
	}


	/// <summary>
	/// Handles all touch swipe inputs
	/// </summary>
	public void onSwipeLeft()
	{
		// Ignored while paused or while the game's player is dead. Otherwise the move is only
		// queued; handleInput decides whether it is used.
		if (Game.Instance.paused || !Game.Instance.player.alive)
		{
			return;
		}
		
		// queue up the move
		swipeLeftPressed = true;
	}
	
	
	public void onSwipeRight()
	{
		if (Game.Instance.paused || !Game.Instance.player.alive)
		{
			return;
		}
		
		// queue up the move
		swipeRightPressed = true;
	}
	
	
	public void onSwipeUp()
	{
		if (Game.Instance.paused || !Game.Instance.player.alive)
		{
			return;
		}
		
		// queue up the move
		swipeUpPressed = true;
	}
	
	
	public void onSwipeDown()
	{
		if (Game.Instance.paused || !Game.Instance.player.alive)
		{
			return;
		}
		
		// queue up the move
		swipeDownPressed = true;
	}
	
	
	/// <summary>
	/// held props
	/// </summary>
	public void onSwipeHeldLeft()
	{
		// Held swipes set the same flags as single swipes, so holding repeats steps only as fast
		// as handleMovement's timeout allows.
		if (Game.Instance.paused || !Game.Instance.player.alive)
		{
			return;
		}
		
		// queue up the move
		swipeLeftPressed = true;
	}
	
	
	public void onSwipeHeldRight()
	{
		if (Game.Instance.paused || !Game.Instance.player.alive)
		{
			return;
		}
		
		// queue up the move
		swipeRightPressed = true;
	}
	
	
	public void onSwipeHeldUp()
	{
		if (Game.Instance.paused || !Game.Instance.player.alive)
		{
			return;
		}
		
		// queue up the move
		swipeUpPressed = true;
	}
	
	
	public void onSwipeHeldDown()
	{
		if (Game.Instance.paused || !Game.Instance.player.alive)
		{
			return;
		}
		
		// queue up the move
		swipeDownPressed = true;
	}
	



	//main update function
	public override void onEnterFrame(float dt)
	{
		if (Game.Instance.paused || !alive)
		{
			return;
		}

		// Order matters: input flags are refreshed before handleMovement reads them in the same
		// frame.
		handleInput(dt);
		handleAnimation(dt);
		handleMovement(dt);

		// check for any collisions with enemies
		testEnemyCollisions();

		// if we're moving, reset nextPlatform
		if (falling || moving)
		{
			onMovingPlatform = null;
			onCollapsingTile = null;
		}
	}




	/**********************************************/
	// routines to be over-ridden by each sprite
	/**********************************************/
	public virtual void handleInput(float dt)
	{
		// Swipe flags are not cleared on this path, so a swipe queued while control is off still
		// fires once control returns.
		if (!inControl || Game.Instance.state != GameState.Running)
		{
			leftPressed = leftStillPressed = false;
			rightPressed = rightStillPressed = false;
			upPressed = upStillPressed = false;
			downPressed = downStillPressed = false;

			return;
		}
		
		leftPressed = controls.Move.Left.IsPressed;
		rightPressed = controls.Move.Right.IsPressed;
		upPressed = controls.Move.Up.IsPressed;
		downPressed = controls.Move.Down.IsPressed;

		// execute any swipe movement inputs
		if (swipeLeftPressed)
		{
			leftPressed = true;
		}
		if (swipeRightPressed)
		{
			rightPressed = true;
		}
		if (swipeDownPressed)
		{
			downPressed = true;
		}
		if (swipeUpPressed)
		{
			upPressed = true;
		}
		
		swipeLeftPressed = false;
		swipeRightPressed = false;
		swipeDownPressed = false;
		swipeUpPressed = false;

		if (!leftPressed)
		{
			leftStillPressed = false;
		}
		if (!rightPressed)
		{
			rightStillPressed = false;
		}
		if (!downPressed)
		{
			downStillPressed = false;
		}
		if (!upPressed)
		{
			upStillPressed = false;
		}
	}

	public virtual void handleAnimation(float dt)
	{
		// Frame groups: 1–4 walking down, 5–8 walking up, 9–12 sideways, 13–23 falling. While
		// falling, nextUpdate accumulates dt and the frame advances only once it reaches 1.
		if (falling)
		{
			// animation
			nextUpdate += dt;
			if (nextUpdate < 1)
			{
				return;
			}

			nextUpdate = 0;
			currentFrame++;

			// Wraps the fall loop and also pulls a walk frame into it. For example, 23 becomes 24
			// and wraps to 13, and a leftover walk frame 4 becomes 5 and jumps to 13.
			if (currentFrame < 13 || currentFrame >= 24)
			{
				currentFrame = 13;
			}
		}
		else if (sliding)
		{
			// slipping and sliding
			if (direction == Direction.Down)
			{
				currentFrame = 1;
			}
			else if (direction == Direction.Up)
			{
				currentFrame = 5;
			}
			else
			{
				currentFrame = 9;
			}
		}
		else
		{
			// While moving, the frame climbs from the group's first frame, which AnimateMovement
			// set, and sticks on the last. Moving down goes 1, 2, 3, 4, 4…
			currentFrame++;

			if (moving)
			{
				if (direction == Direction.Down)
				{
					currentFrame = Mathf.Min(currentFrame, 4);
				}
				else if (direction == Direction.Up)
				{
					currentFrame = Mathf.Min(currentFrame, 8);
				}
				else
				{
					currentFrame = Mathf.Min(currentFrame, 12);
				}
			}
			else
			{
				// start at neutral frame, 0
				if (direction == Direction.Down)
				{
					currentFrame = 1;
				}
				else if (direction == Direction.Up)
				{
					currentFrame = 5;
				}
				else
				{
					currentFrame = 9;
				}
			}
		}

		gotoAndStop(currentFrame - 1);

		if (!falling)
		{
			// set X scale: if direction is left, make scaleX = -1
			if (direction == Direction.Left)
			{
				scaleX = -1;
			}
			else
			{
				scaleX = 1;
			}
		}

		// reset the position if we're not moving
		if (!falling && !moving && onMovingPlatform == null && onCollapsingTile == null)
		{
			anchor.transform.localPosition = Vector3.zero;
		}
	}

	public int PathTileX
	{
		get
		{
			// Floors world x into a tile column. With a tile width of 16, x = 47 gives column 2,
			// and x = -1 gives -1, not 0.
			return Mathf.FloorToInt(x / Game.tileW);
		}
	}
	
	
	public int PathTileY
	{
		get
		{
			return Mathf.FloorToInt(y / Game.tileH);
		}
	}

	
	public int CalcPathTileX(int sx)
	{
		// The float cast makes the division floor correctly for negatives instead of truncating
		// toward zero.
		return Mathf.FloorToInt((float)sx / Game.tileW);
	}
	
	
	public int CalcPathTileY(int sy)
	{
		return Mathf.FloorToInt((float)sy / Game.tileH);
	}

	public virtual void handleMovement(float dt)
	{
		// Velocity is zeroed when falling or dead, but a dead, non-falling player still continues
		// into the step logic below.
		if (falling || !alive)
		{
			xVel = 0;
			yVel = 0;			
		}

		if (falling)
		{
			return;
		}

		// No new step while standing on a moving platform whose state is non-zero.
		if (onMovingPlatform != null && onMovingPlatform.state != 0)
		{
			return;
		}

		// player moves 1 tile at a time using tweening
		float movementTime = 0.15f;

		moveTimeout -= dt;

		if (moveTimeout <= 0)
		{
			moveTimeout = 0;
		}

		// A step needs an expired timeout and no tween running. When several directions are held,
		// left wins, then right, down and up. Facing changes even if the move is blocked, so a
		// blocked press still turns the player.
		if (moveTimeout <= 0 && !moving && inPosition)
		{
			if (leftPressed)
			{
				scaleX = -1;
				direction = Direction.Left;
				
				// test for a collision
				if (!testCollision(direction))
				{
					AnimateMovement(direction, movementTime);
				}
			}
			else if (rightPressed)
			{
				scaleX = 1;
				direction = Direction.Right;
				
				// test for a collision
				if (!testCollision(direction))
				{
					AnimateMovement(direction, movementTime);
				}
			}
			else if (downPressed)
			{
				scaleX = 1;
				direction = Direction.Down;
				
				// test for a collision
				if (!testCollision(direction))
				{
					AnimateMovement(direction, movementTime);
				}
			}
			else if (upPressed)
			{
				scaleX = 1;
				direction = Direction.Up;
				
				// test for a collision
				if (!testCollision(direction))
				{
					AnimateMovement(direction, movementTime);
				}
			}
		}
	}


	/// <summary>
	/// Also overwrites the tileX/tileY fields. Per direction, the neighbouring Collisions tile
	/// decides first: an ID above 1 blocks, and an ID of 1 allows the move at once, skipping later
	/// checks. Any other ID falls through to the same rule on Decorations, then to requiring a
	/// walkable base-layer tile. For example, stepping left from (5,3) with Collisions 0,
	/// Decorations 0 and a non-walkable base tile at (4,3) is blocked.
	/// </summary>
	public override bool testCollision(Direction dir)
	{
		tileX = Mathf.FloorToInt(x / Game.tileW);
		tileY = Mathf.FloorToInt(y / Game.tileH);

		// test for room walls and blocking tiles (Decorations, Collisions)
		int collisionLayer = MapImporter.FindLayer(Game.Instance.map.room.tilemap, "Collisions");

		if (dir == Direction.Left && Game.Instance.map.room.GetTileID(tileX - 1, tileY, collisionLayer) > 1)
		{
			return true;
		}
		if (dir == Direction.Left && Game.Instance.map.room.GetTileID(tileX - 1, tileY, collisionLayer) == 1)
		{
			return false;
		}
		else if (dir == Direction.Right && Game.Instance.map.room.GetTileID(tileX + 1, tileY, collisionLayer) > 1)
		{
			return true;
		}
		if (dir == Direction.Right && Game.Instance.map.room.GetTileID(tileX + 1, tileY, collisionLayer) == 1)
		{
			return false;
		}
		else if (dir == Direction.Up && Game.Instance.map.room.GetTileID(tileX, tileY + 1, collisionLayer) > 1)
		{
			return true;
		}
		if (dir == Direction.Up && Game.Instance.map.room.GetTileID(tileX, tileY + 1, collisionLayer) == 1)
		{
			return false;
		}
		else if (dir == Direction.Down && Game.Instance.map.room.GetTileID(tileX, tileY - 1, collisionLayer) > 1)
		{
			return true;
		}
		if (dir == Direction.Down && Game.Instance.map.room.GetTileID(tileX, tileY - 1, collisionLayer) == 1)
		{
			return false;
		}

		// Same blocking and allowing rule as the Collisions layer, applied to decorations.
		int decorationsLayer = MapImporter.FindLayer(Game.Instance.map.room.tilemap, "Decorations");

		if (dir == Direction.Left && Game.Instance.map.room.GetTileID(tileX - 1, tileY, decorationsLayer) > 1)
		{
			return true;
		}
		if (dir == Direction.Left && Game.Instance.map.room.GetTileID(tileX - 1, tileY, decorationsLayer) == 1)
		{
			return false;
		}
		else if (dir == Direction.Right && Game.Instance.map.room.GetTileID(tileX + 1, tileY, decorationsLayer) > 1)
		{
			return true;
		}
		if (dir == Direction.Right && Game.Instance.map.room.GetTileID(tileX + 1, tileY, decorationsLayer) == 1)
		{
			return false;
		}
		else if (dir == Direction.Up && Game.Instance.map.room.GetTileID(tileX, tileY + 1, decorationsLayer) > 1)
		{
			return true;
		}
		if (dir == Direction.Up && Game.Instance.map.room.GetTileID(tileX, tileY + 1, decorationsLayer) == 1)
		{
			return false;
		}
		else if (dir == Direction.Down && Game.Instance.map.room.GetTileID(tileX, tileY - 1, decorationsLayer) > 1)
		{
			return true;
		}
		if (dir == Direction.Down && Game.Instance.map.room.GetTileID(tileX, tileY - 1, decorationsLayer) == 1)
		{
			return false;
		}


		// walkable tiles
		if (dir == Direction.Left && !Game.tileInfo.WalkableTiles.Contains(Game.Instance.map.room.GetTileID(tileX - 1, tileY, 0)))
		{
			return true;
		}
		if (dir == Direction.Right && !Game.tileInfo.WalkableTiles.Contains(Game.Instance.map.room.GetTileID(tileX + 1, tileY, 0)))
		{
			return true;
		}
		if (dir == Direction.Up && !Game.tileInfo.WalkableTiles.Contains(Game.Instance.map.room.GetTileID(tileX, tileY + 1, 0)))
		{
			return true;
		}
		if (dir == Direction.Down && !Game.tileInfo.WalkableTiles.Contains(Game.Instance.map.room.GetTileID(tileX, tileY - 1, 0)))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// The target is floored onto the grid, so a step also corrects drift. With tile height 16,
	/// moving up from y = 35 gives 51, which floors to 48. The tween writes through setPositionX or
	/// setPositionY each update and calls movementComplete at the end.
	/// </summary>
	public void AnimateMovement(Direction dir, float movementTime = 0.2f, LeanTweenType easeType = LeanTweenType.easeOutSine)
	{
		// play a sound
		AudioManager.Instance.PlaySound("movement");
		AudioManager.Instance.PlaySound("jump");

		// move at least delay frames
		moveTimeout = moveTimeoutMax;

		// reset animation
		if (dir == Direction.Down)
		{
			currentFrame = 1;
		}
		else if (dir == Direction.Up)
		{
			currentFrame = 5;
		}
		else
		{
			currentFrame = 9;
		}

		if (dir == Direction.Down || dir == Direction.Up)
		{
			moving = true;
			
			float tempY = y;
			if (dir == Direction.Down)
			{
				tempY += -Game.tileH;
			}
			else if (dir == Direction.Up)
			{
				tempY += Game.tileH;
			}
			
			// align to grid
			tempY = (int)(Mathf.Floor(tempY / Game.tileH) * Game.tileH);
			
			LeanTween.value(gameObject, setPositionY, y, Mathf.FloorToInt(tempY), movementTime).setEase(easeType).setOnComplete(movementComplete);
		}
		else  // left, right
		{
			moving = true;
			
			float tempX = x;
			if (dir == Direction.Left)
			{
				tempX += -Game.tileW;
			}
			else
			{
				tempX += Game.tileW;
			}

			// align to grid
			tempX = (int)(Mathf.Floor(tempX / Game.tileW) * Game.tileW);
			
			LeanTween.value(gameObject, setPositionX, x, Mathf.FloorToInt(tempX), movementTime).setEase(easeType).setOnComplete(movementComplete);
		}
	}

	public virtual void movementComplete()
	{
		if (!alive)
		{
			return;
		}

		// align to grid
		x = (int)(Mathf.Floor(x / Game.tileW) * Game.tileW);
		y = (int)(Mathf.Floor(y / Game.tileH) * Game.tileH);

		moving = false;
		inPosition = true;
		sliding = false;

		// Order matters: testPitfall runs after testCollapsingTile and testMovingPlatforms. A
		// platform or intact collapsing tile recorded there makes it return early, so standing on
		// one over a pit tile does not fall. testSlipperyTile may start another step from inside
		// this call.
		testRoomExits();
		testSlipperyTile();
		testPuzzles();
		testButtons();
		testCollapsingTile();
		testMovingPlatforms();
		testPitfall();
		updateRect();
		testPickups();
	}


	public override void die()
	{
		// The guard makes a second death call, or a death outside the Running state, a no-op.
		if (Game.Instance.state != GameState.Running || !alive)
		{
			return;
		}
		
		alive = false;
		alpha = 0;

		shadowSprite.gameObject.SetActive(false);

		CameraShake.Instance.screenShake(0.2f, 0.2f);

		// special fx
		Game.Instance.fxManager.emitGenericFX(new Vector2(x, y), FXParticleTypes.DEATH_GFX);

		// The fall path already played its own death sound in playerFallAnimationComplete.
		if (!falling)
		{
			AudioManager.Instance.PlaySound("die");
		}
		
		// Starting from 3, the third death reaches 0 and ends the game; earlier deaths restart the
		// level.
		lives--;

		if (lives <= 0)
		{
			Debug.Log("TODO: Player out of lives. End game!");

			Game.Instance.gameOver();
		}
		else
		{
			Game.Instance.restartLevel();
		}
	}



	public void testButtons()
	{
		// Activates at most one button, the first whose tile matches the player's tile.
		for (int i = 0; i < Game.Instance.map.room.hazards.Count; i++)
		{
			Entity e = Game.Instance.map.room.hazards[i].GetComponent<Entity>();

			if (e.GetComponent<Button>() != null)
			{
				Button b = e.GetComponent<Button>();

				// test overlap
				int tx = Mathf.FloorToInt(x / Game.tileW);
				int ty = Mathf.FloorToInt(y / Game.tileH);

				int bx = Mathf.FloorToInt(b.x / Game.tileW);
				int by = Mathf.FloorToInt(b.y / Game.tileH);

				// simple overlap test
				if (tx == bx && ty == by)
				{
					b.activate();
					break;
				}
			}
		}
	}
	

	public void testRoomExits()
	{
		// abort on collapsing tiles and moving platforms
		if (onMovingPlatform != null || onCollapsingTile != null)
		{
			return;
		}

		// test center tile for Room Exit tiles: open/closed
		
		// get all 4 corners of the player's hit rect for collision testing
		// do not test collision on any tile more than once
		updateCorners();
		
		// Get tile IDs
		centerCenter = Game.Instance.map.room.GetTileID(centerX, centerY, 0);
		
		// test the IDs
		if (centerCenter == 424 || centerCenter == 440 || 
			centerCenter == 442 || centerCenter == 443 || 
			centerCenter == 584 || centerCenter == 600 || 
		    centerCenter == 602 || centerCenter == 603 || 
		    centerCenter == 664 || centerCenter == 680 || 
		    centerCenter == 682 || centerCenter == 683)
		{
			Game.Instance.playerCompletedRoom();
		}

		updateCorners();
	}


	public void testCollapsingTile()
	{
		CollapsingTile collapsingTile = null;
		
		for (int i = 0; i < Game.Instance.map.room.hazards.Count; i++)
		{
			Entity e = Game.Instance.map.room.hazards[i].GetComponent<Entity>();
			
			if (e.GetComponent<CollapsingTile>() != null)
			{
				CollapsingTile c = e.GetComponent<CollapsingTile>();
				
				// test overlap
				int tx = Mathf.FloorToInt(x / Game.tileW);
				int ty = Mathf.FloorToInt(y / Game.tileH);
				
				int bx = Mathf.FloorToInt(c.x / Game.tileW);
				int by = Mathf.FloorToInt(c.y / Game.tileH);
				
				// simple overlap test
				if (tx == bx && ty == by)
				{
					// Only a tile in state 0 is recorded. A matched tile in any other state still
					// stops the search but leaves the reference null, so testPitfall can proceed.
					if (c.state == 0)
					{
						collapsingTile = c;
					}
					
					break;
				}
			}
		}
		
		onCollapsingTile = collapsingTile;
	}


	public void testEnemyCollisions()
	{
		foreach (GameObject obj in Game.Instance.map.room.enemies)
		{
			Enemy enemy = obj.GetComponent<Enemy>();

			// Grid-bound enemies collide by sharing a tile, others by hit-rect overlap. The
			// enemy's testPlayerCollision decides the outcome.
			if (enemy.UsesTileCollision)
			{
				// test overlap
				int tx = Mathf.FloorToInt(x / Game.tileW);
				int ty = Mathf.FloorToInt(y / Game.tileH);
				
				int ex = Mathf.FloorToInt(enemy.x / Game.tileW);
				int ey = Mathf.FloorToInt(enemy.y / Game.tileH);
				
				// simple overlap test
				if (tx == ex && ty == ey)
				{
					enemy.testPlayerCollision(this);
				}
			}
			else
			{
				if (hitRect.Intersects(enemy.hitRect))
				{
					enemy.testPlayerCollision(this);
				}
			}
		}
	}


	public void testPickups()
	{
		// No break here, so every pickup on the player's tile is tested.
		foreach (GameObject obj in Game.Instance.map.room.pickups)
		{
			Pickup pickup = obj.GetComponent<Pickup>();

			// test overlap
			int tx = Mathf.FloorToInt(x / Game.tileW);
			int ty = Mathf.FloorToInt(y / Game.tileH);
			
			int bx = Mathf.FloorToInt(pickup.x / Game.tileW);
			int by = Mathf.FloorToInt(pickup.y / Game.tileH);
			
			// simple overlap test
			if (tx == bx && ty == by)
			{
				pickup.testPlayerCollision(this);
			}
		}
	}


	public void testSlipperyTile()
	{
		// abort on collapsing tiles and moving platforms
		if (onMovingPlatform != null || onCollapsingTile != null)
		{
			return;
		}
		
		// get all 4 corners of the player's hit rect for collision testing
		// do not test collision on any tile more than once
		updateCorners();
		
		// Get tile IDs
		centerCenter = Game.Instance.map.room.GetTileID(centerX, centerY, 0);
		
		// test the IDs
		if (Game.tileInfo.SlipperyTiles.Contains(centerCenter))
		{
			sliding = true;

			// player moves 1 tile at a time using tweening
			float movementTime = 0.15f;
			
			// test for a collision
			if (!testCollision(direction))
			{
				AnimateMovement(direction, movementTime, LeanTweenType.linear);
			}
		}

		updateCorners();
	}


	public void testMovingPlatforms()
	{
		MovingPlatform mp = null;
		
		for (int i = 0; i < Game.Instance.map.room.platforms.Count; i++)
		{
			Entity e = Game.Instance.map.room.platforms[i].GetComponent<Entity>();
			
			if (e.GetComponent<MovingPlatform>() != null)
			{
				MovingPlatform m = e.GetComponent<MovingPlatform>();

				// test overlap
				if (Mathf.Abs(x - m.x) <= 10 && Mathf.Abs(y - m.y) <= 10)
				{
					mp = m;
					break;
				}
			}
		}
		
		onMovingPlatform = mp;
	}
	

	public void testPitfall()
	{
		// abort on collapsing tiles and moving platforms
		if (onMovingPlatform != null || onCollapsingTile != null)
		{
			return;
		}

		// get all 4 corners of the player's hit rect for collision testing
		// do not test collision on any tile more than once
		updateCorners();
		
		// Get tile IDs
		centerCenter = Game.Instance.map.room.GetTileID(centerX, centerY, 0);
		
		// test the IDs
		if (Game.tileInfo.PitfallTiles.Contains(centerCenter))
		{
			fall();
		}
		
		updateCorners();
	}


	public void testPuzzles()
	{
		for (int i = 0; i < Game.Instance.map.room.puzzles.Count; i++)
		{
			Entity e = Game.Instance.map.room.puzzles[i].GetComponent<Entity>();
			
			if (e.GetComponent<PuzzleStepActivate>() != null)
			{
				PuzzleStepActivate p = e.GetComponent<PuzzleStepActivate>();
				
				// Same 10-unit proximity test as platforms. Only the first matching puzzle step is
				// activated.
				if (Mathf.Abs(x - p.x) <= 10 && Mathf.Abs(y - p.y) <= 10)
				{
					// bam, we're on a button
					p.activate();
					break;
				}
			}
		}
	}



	// fall
	public void fall()
	{
		if (!alive)
		{
			return;
		}

		// Setting falling stops handleMovement and switches handleAnimation to the fall frames.
		falling = true;
		scaleX = 1;
		scaleY = 1;
		anchor.transform.localPosition = Vector3.zero;

		// hide shadow
		shadowSprite.gameObject.SetActive(false);

		// play sound
		AudioManager.Instance.PlaySound("pit_fall");

		// animate into the pit
		LeanTween.value(anchor.gameObject, scalePlayer, 1, 0, 0.75f).setEase (LeanTweenType.easeInSine).setOnComplete(playerFallAnimationComplete);		
		
		LeanTween.moveLocalY(anchor.gameObject, -10, 0.75f).setEase (LeanTweenType.easeInSine);
	}



	// tween helpers
	private void scalePlayer(float val)
	{
		anchor.transform.localScale = new Vector3(val, val, 1);
	}

	private void rotatePlayer(float val)
	{
		anchor.transform.localEulerAngles = new Vector3(0, 0, val);
	}
	
	private void playerFallAnimationComplete()
	{
		AudioManager.Instance.PlaySound("pit_death");

		// tell the player they've died
		Invoke("die", 0.25f);
	}
}
