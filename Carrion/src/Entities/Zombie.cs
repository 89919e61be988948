/*
 * Drives a walking corpse through a state machine kept in the inherited State field: Dead,
 * Reanimating, Walk, Biting and KickUpFlip. Update runs every frame. It counts down the
 * millisecond timers, handles movement or biting for the current state, then picks collision
 * categories. The animation-finished callbacks move the states on: Reanimating becomes Walk only
 * when the Up or Reanimated clip ends, and Walk becomes Dead only when a non-looping Walk clip
 * ends after AnimateTime runs out. Physics contact callbacks set OnFloor, start bites and turn the
 * walker. Update clears OnFloor at its end, so walking needs a fresh floor contact.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using RallaNo.GameWorld;
using RallaNo.Physics.Enums;
using RallaNo.Physics.Dynamics;
using RallaNo.Physics.Collisions;
using RallaNo.MapEngine;

namespace Carrion.Entities
{
	/// <summary>
	/// GetTrackedPosition supplies the position used for ITrackableIconObject.
	/// </summary>
	public class Zombie : CartoonPhysicsEntity, ITrackableIconObject
	{
		/// <summary>
		/// Shared by all zombies for the switch coin flip, the random lift direction and the random
		/// groans.
		/// </summary>
		static Random rand = new Random();
		static int nZombie = 0;

		/// <summary>
		/// Milliseconds a zombie keeps shoving a loose body before it gives up and turns; refilled
		/// only when it gives up.
		/// </summary>
		const float MaxPushPersistance = 6000.0f;
		/// <summary>
		/// When a Bite loop finishes and the victim is farther than this, the bite is dropped.
		/// </summary>
		const float MaxBiteDistance = 140f;

		public float ReanimateDelay = -1.0f;
		public const int JumpMaxTime = 55;

		/// <summary>
		/// Vertical range for matching lifts in SwitchNearestSwitch; it is also passed as the blend
		/// time when Bite and the final Walk start.
		/// </summary>
		const float MaxKickDistance = 100f;

		/// <summary>
		/// Completed risings. Gates switch use (needs 2) and bites on visitors behind closed doors
		/// (needs 3), and picks walk speed and walking time.
		/// </summary>
		public int ReanimationCount;

		/// <summary>
		/// While non-null, new bites and feeler turning are blocked; cleared when the bite ends or
		/// is dropped.
		/// </summary>
		public GameEntity BiteVictim;

		/// <summary>
		/// Milliseconds before a new bite may start; set to 5000 after a dropped bite, counted down
		/// in every Update.
		/// </summary>
		public float BiteDelay;
		/// <summary>
		/// Milliseconds left in the current bite; counted down only while Biting.
		/// </summary>
		public float BiteTimeout;
		/// <summary>
		/// Milliseconds of walking left before collapse, set by OnFinishedAnim from
		/// ReanimationCount.
		/// </summary>
		public float AnimateTime;
		public int JumpTime;
		/// <summary>
		/// Update reads this once per frame to force the airborne count and hold KickUpFlip, then
		/// clears it.
		/// </summary>
		public bool bKickedThisFrame;
		/// <summary>
		/// Saved frame time in milliseconds, so OnRaycastHit drains PushPersistanceTimeout by
		/// elapsed time.
		/// </summary>
		public float UpdateTimeThisFrame;
		public bool OnFloor;
		public ScriptPosition SpawnLocation;
		public ScriptPosition DoorLocation;

		bool bUsingDeadCollision = false;
		/// <summary>
		/// Milliseconds before SwitchNearestSwitch may act again; only values above zero block, so
		/// it may run negative.
		/// </summary>
		public float SwitchTimeout;

		/// <summary>
		/// While true, Update zeroes SinceHitBottom and skips the Walk branch, so the zombie counts
		/// as grounded but neither walks nor switches.
		/// </summary>
		public bool bOnLift;

		public float PushPersistanceTimeout = MaxPushPersistance;

		public IconTrackedObject TrackedObject;

		public Texture2D AskIcon;

		/// <summary>
		/// ZombieList.Count at construction, e.g. 0 for the first zombie; numbers below 3 get the
		/// lying pose and the Reanimated clip on the first rising.
		/// </summary>
		int Number;

		public Zombie(int nVisitorIndex)
		{
			// Index -1 falls back to profile 0.
			if (nVisitorIndex == -1)
				nVisitorIndex = 0;

			Set3DModel(this, CharacterManager.VisitorProfiles[nVisitorIndex].DeadModel);
			Texture2D IconTexture = RallaNo.AssetManager.Get().GetTexture(CharacterManager.VisitorProfiles[nVisitorIndex].Icon);

			// Ask icon texture name is the profile's icon name with "ask" appended.
			AskIcon = RallaNo.AssetManager.Get().GetTexture(CharacterManager.VisitorProfiles[nVisitorIndex].Icon + "ask");

			TrackedObject = Iconatron.TrackObject(IconTexture, this);

			ModelInstance.bFlipNormalZ = true;

			// The first three zombies start in Reanimated_Idle, later ones in Dead.
			if (CharacterManager.ZombieList.Count < 3)
				Play3DAnim("Reanimated_Idle", true);
			else
				Play3DAnim("Dead", true);

			Number = CharacterManager.ZombieList.Count;
		}

		public override void Initialise()
		{
			State = (int)ZombieState.Dead;
			Width = 40;
			Height = 88;
			Mass = 200;

			base.Initialise();
			// A large SinceHitBottom counts as airborne until it is reset: SwitchNearestSwitch
			// needs 16 or less and OnRaycastHit 32 or less.
			Collision.SinceHitBottom = 10000;

			Y3DOffset = -10;

			// Two feeler pairs, 44 and 65 units either side. OnRaycastHit matches them with
			// Contains, so FeelerLeft2 acts as FeelerLeft.
			AttachRaycast("FeelerLeft", new Vector2(-44f - 0f, 0), new Vector2(0, 11), Color.Red);
			AttachRaycast("FeelerRight", new Vector2(44f - 0f, 0), new Vector2(0, 11f), Color.Blue);
			AttachRaycast("FeelerLeft2", new Vector2(-65f - 0f, 0), new Vector2(0, -30), Color.Red);
			AttachRaycast("FeelerRight2", new Vector2(65f - 0f, 0), new Vector2(0, -30), Color.Blue);

			if (nZombie >= 12)
				nZombie = 0;  

			Collision.FrictionCoefficient = 0.8f;

			Facing = Facing.LEFT;

			// Auto-idle is off, so the body keeps simulating while it lies still.
			PhysicsBody.IsAutoIdle = false;
			PhysicsBody.Enabled = true;
		}

		public void ChangeToDeadCollision()
		{
			if (bUsingDeadCollision)
				return;
		}

		public Vector3 GetTrackedPosition()
		{
			// Model position moved 90 units toward smaller Y (height 88 plus 2).
			Vector3 RetVal = this.ModelInstance.Position;
			RetVal.Y -= (88.0f + 2.0f);
			return RetVal;
		}


		public override void OnFinishedLoopAnim(string AnimName)
		{
			// Runs each time a looping Bite clip completes.
			if (AnimName == "Bite")
			{
			
				if (BiteVictim is PlayerEntity)
				{
					((PlayerEntity)BiteVictim).EscapeBitePresses = 0;
				}				

				if (BiteVictim != null)
				{
					// A victim beyond 140 units ends the bite with a 5000 ms cooldown and a return
					// to walking.
					if ((BiteVictim.Position - Position).Length() > MaxBiteDistance)
					{
						BiteDelay = 5000;
						BlendTo3DAnim("Walk", true, 300);
						State = (int)ZombieState.Walk;
						BiteVictim = null;						
					}
				}
			}
		}

		public override void OnFinishedAnim(string AnimName)
		{
			// A Reanimated clip counts only while still Reanimating; either clip moves the zombie
			// to Walk and bumps the count.
			if (AnimName == "Up" || (AnimName == "Reanimated" && State == (int)ZombieState.Reanimating))
			{
				State = (int)ZombieState.Walk;
				ReanimationCount++;

				if (ReanimationCount == 2)
				{
					TutorialManager.SetupSecondReanimationTutorial();
				}

				// Walking time grows with each rising: 350000, 490000, 700000 and 1050000 ms, then
				// 10500000 ms from the fifth rising on.
				if(ReanimationCount == 1)
					AnimateTime = 350000;
				else if(ReanimationCount == 2)
					AnimateTime = 490000;
				else if(ReanimationCount == 3)
					AnimateTime = 700000;
				else if(ReanimationCount == 4)
					AnimateTime = 1050000;
				else
					AnimateTime = 10500000;

			}

			if (AnimName == "Walk")
			{
				// Update replays Walk without looping once AnimateTime reaches 0, so a finished
				// Walk with no time left collapses the zombie; otherwise the zombie turns around.
				if (AnimateTime <= 0.0f)
				{
					TutorialManager.SetupZombieCollapsedTutorial(this);
					State = (int)ZombieState.Dead;					

					BlendTo3DAnim("Die", false, 300.0f);
				}
				else if (Facing == Facing.LEFT)
					Facing = Facing.RIGHT;
				else
					Facing = Facing.LEFT;
			}

			if (AnimName == "Die")
			{
				// Die hands over to the held Dead pose.
				BlendTo3DAnim("Dead", false, 100.0f);
			}

			if (AnimName == "Turn")
			{
				Play3DAnim("Walk", true);
			}
		}

		

		/// <summary>
		/// Returns true once a nearby switch passes the coin flip, even if nothing is toggled.
		/// Returns false when gated (fewer than two risings, cooldown running, airborne above 16),
		/// when no switch is near, on the skip flip, or when a lift switch lies behind the zombie.
		/// </summary>
		public bool SwitchNearestSwitch()
		{
			if (ReanimationCount < 2)
				return false;

			if (SwitchTimeout > 0)
				return false;

			if (Collision.SinceHitBottom > 16)
				return false;
		
			List<ScriptPosition> switches = GameWorld.Get().Map.GetAllScriptPositionsContainingString("Switch");

			ScriptPosition NearestSwitch = null;
			float NearestDistance = 60;

			// The nearest switch within 60 units is used.
			foreach (ScriptPosition sp in switches)
			{
				Vector2 v = new Vector2(sp.x, sp.y) - Position;

				if (v.Length() < NearestDistance)
				{
					NearestSwitch = sp;
					NearestDistance = v.Length();

				}
			}			

			if (NearestSwitch != null)
			{
				// Half the time the switch is ignored, with a 3000 ms wait before the next try.
				if (rand.Next(2) == 0)
				{
					SwitchTimeout = 3000;
					return false;
				}

				// The first six characters of the switch name are dropped to find joint
				// controllers, so a name shorter than six characters throws.
				List<AngleJointController> controllers = GameWorld.Get().Map.GetJointControllersContainingName(NearestSwitch.name.Substring(6));
				if (controllers.Count > 0)
				{
					foreach (AngleJointController ajc in controllers)
					{
						ajc.Switch();
						// Each toggled joint sets the switch art from its new end: Left at
						// minimum, otherwise Right.
						if (ajc.AtMinimum)
						{
							FlipPlatformManager.AnimateSwitch(ajc.name, FlipState.Left);
						}
						else
						{
							FlipPlatformManager.AnimateSwitch(ajc.name, FlipState.Right);
						}
					}

					TutorialManager.SetupZombieSwitchTutorial(this);
					SwitchTimeout = 3000;
				}
				else
				{


					
					// With no joint controllers the switch drives a lift system, named by the five
					// characters after the first six.
					LiftSystem ls = LiftManager.GetSystem(NearestSwitch.name.Substring(6, 5));
					
					// don't let zombies turn lifts round behind them please!
					if (NearestSwitch.x > Position.X && Facing == Facing.LEFT)
						return false;
					if (NearestSwitch.x < Position.X  && Facing == Facing.RIGHT)
						return false;
					if (ls == null)
						return true;

					int i = 0;

					bool SwitchUp = false;
					bool SwitchDown = false;


					// Lifts within 100 vertical units decide the directions allowed. A close lift
					// that is not last allows down; one that is not first allows up. With three
					// lifts and the middle one close, both are set.
					foreach (Lift l in ls.LiftList)
					{
						if (Math.Abs(this.Position.Y - l.Position.Y) < MaxKickDistance)
						{
							if (i < ls.LiftList.Count - 1)
								SwitchDown = true;

							if (i > 0)
								SwitchUp = true;
						}
						i++;
					}

					if (ls.LiftSystemState == LiftSystemState.Off  && SwitchUp)
					{
						// already on our way up.. so don't switch
						SwitchTimeout = 3000;
					}
					else if (ls.LiftSystemState == LiftSystemState.Off)
					{
						// we're off
						if (SwitchDown)
							SwitchTimeout = 3000; // don't switch the lift to our nearest bat.
					}

					// Only up allowed gives true, only down gives false, both give a coin flip,
					// neither leaves false.
					bool bGoDown = false;

					if (SwitchUp && !SwitchDown)
					{
						bGoDown = true;
					}
					else if (!SwitchUp && SwitchDown)
					{
						bGoDown = false;
					}
					else if (SwitchUp)
					{
						// too close to anything to switch
						if (SwitchDown)
							bGoDown = (rand.Next(2) == 0);
					}

					if (ls != null)
					{
						// While the switch is not animating, the next state follows from the
						// current one. Up goes to Down when bGoDown, else Off when down is not
						// allowed. Down mirrors this. Off goes to Down or Up by bGoDown.
						if (LiftManager.IsAnimating(NearestSwitch.name) == false)
						{
							LiftSystemState OldState = ls.NextLiftSystemState;

							if (ls.LiftSystemState == LiftSystemState.Up)
							{
								if (bGoDown)
									ls.NextLiftSystemState = LiftSystemState.Down;
								else if (!SwitchDown)
									ls.NextLiftSystemState = LiftSystemState.Off;
							}
							else if (ls.LiftSystemState == LiftSystemState.Down)
							{
								if (!bGoDown)
									ls.NextLiftSystemState = LiftSystemState.Up;
								else if (!SwitchUp)
									ls.NextLiftSystemState = LiftSystemState.Off;
							}
							else if (ls.LiftSystemState == LiftSystemState.Off && bGoDown)
							{
								ls.NextLiftSystemState = LiftSystemState.Down;
							}
							else if (ls.LiftSystemState == LiftSystemState.Off && !bGoDown)
							{
								ls.NextLiftSystemState = LiftSystemState.Up;
							}

							// The previous next-state becomes LastLiftSystemState, and both go to
							// the switch animation.
							ls.LastLiftSystemState = OldState;

							LiftManager.AnimateSwitch(NearestSwitch.name, ls.NextLiftSystemState, ls.LastLiftSystemState);

							// The tutorial is set up only when a cooldown was set above.
							if (SwitchTimeout > 0)
								TutorialManager.SetupZombieSwitchTutorial(this);
						}
					}
				}
				return true;
			}
			
			return false;
		}
		

		public override void OnRaycastHit(Geom collidedWith, string RaycastName, Vector2 rayStart, Vector2 hitLocation)
		{
			// Feelers are ignored while airborne more than 32.
			if (Collision.SinceHitBottom > 32)
				return;

			

			// A feeler reaching the visitor whose friend is this zombie: if that visitor is
			// AbandonedByZombie, it counts as fooled, becomes ReanimateZombie and awards ten times
			// its WaitingForFriendScore, e.g. 15 gives 150. Otherwise the zombie turns around.
			if (collidedWith.AttachedEntity is Visitor && (collidedWith.AttachedEntity as Visitor).ZombieFriend == this)
			{
				if ((collidedWith.AttachedEntity as Visitor).State == VisitorState.AbandonedByZombie)
				{
					CharacterManager.VisitorsFooled++;
					(collidedWith.AttachedEntity as Visitor).State = VisitorState.ReanimateZombie;
					Iconatron.SetIcon(Visitor.VisitorHappy, (collidedWith.AttachedEntity as Visitor));
					CharacterManager.Player.Score +=( (collidedWith.AttachedEntity as Visitor).WaitingForFriendScore) * 10;
				}
				else if (Collision.SinceHitBottom < 32)
				{
					if (Facing == Facing.RIGHT)
						Facing = Facing.LEFT;
					else
						Facing = Facing.RIGHT;
				}
			}

			// Players and visitors are never pushed or turned from by the feelers.
			if (collidedWith.AttachedEntity is PlayerEntity || collidedWith.AttachedEntity is Visitor)
				return;

			// Front feeler with no victim. Static geometry or another zombie turns this zombie.
			// Any other body is pushed with ten times the zombie's velocity at the hit point, and
			// once 6000 ms of pushing has built up the zombie turns and the timer refills.
			if (RaycastName.Contains("FeelerLeft") && Facing == Facing.LEFT && BiteVictim == null)
			{
				if (collidedWith.Body.IsStatic || collidedWith.AttachedEntity is Zombie || collidedWith.AttachedEntity is PlayerEntity)
				{
					Facing = Facing.RIGHT;
					return;
				}
				else
				{
					collidedWith.Body.ApplyForceAtLocalPoint(this.PhysicsBody.LinearVelocity * 10f, hitLocation);
					PushPersistanceTimeout -= UpdateTimeThisFrame;
					if (PushPersistanceTimeout <= 0)
					{
						Facing = Facing.RIGHT;
						PushPersistanceTimeout = MaxPushPersistance;
						return;
					}
				}
			}
			else if (RaycastName.Contains("FeelerRight") && Facing == Facing.RIGHT && BiteVictim == null)
			{
				if (collidedWith.Body.IsStatic || collidedWith.AttachedEntity is Zombie || collidedWith.AttachedEntity is PlayerEntity)
				{
					Facing = Facing.LEFT;
					return;
				}
				else
				{
					collidedWith.Body.ApplyForceAtLocalPoint(this.PhysicsBody.LinearVelocity * 10f, hitLocation);
					PushPersistanceTimeout -= UpdateTimeThisFrame;
					if (PushPersistanceTimeout <= 0)
					{
						Facing = Facing.LEFT;
						PushPersistanceTimeout = MaxPushPersistance;
						return;
					}
				}
			}
			else if (RaycastName.Contains("FeelerRight") && Facing == Facing.LEFT && collidedWith.AttachedEntity is Zombie)
			{
				(collidedWith.AttachedEntity as Zombie).Facing = Facing.RIGHT;
				return;
			}
			else if (RaycastName.Contains("FeelerLeft") && Facing == Facing.RIGHT && collidedWith.AttachedEntity is Zombie)
			{
				(collidedWith.AttachedEntity as Zombie).Facing = Facing.LEFT;
				return;
			}

		}

		/// <summary>
		/// Starts a bite on a visitor or player touched on the facing side while walking, once the
		/// cooldown is over. Refused for the player during TutorialOpening, for a Copper, for a
		/// visitor whose friend is this zombie, for ReanimateZombie visitors, and for
		/// BehindClosedDoor visitors before the third rising.
		/// </summary>
		public override void OnCollideLeft(Geom collidedWith, Vector2 normal, Vector2 HitPosition)
		{
			if (collidedWith.AttachedEntity != null && BiteVictim == null)
			{
				if (Facing == Facing.LEFT)
				{


					if (State == (int)ZombieState.Walk && BiteVictim == null)
					{
						if (collidedWith.AttachedEntity is Visitor || collidedWith.AttachedEntity is PlayerEntity)
						{
							if (BiteDelay <= 0)
							{
								bool ValidBite = true;

								if (collidedWith.AttachedEntity is PlayerEntity && TutorialManager.TutorialStage is Carrion.TutorialStages.TutorialOpening)
									ValidBite = false;

								if (collidedWith.AttachedEntity is Visitor)
								{
									if ((collidedWith.AttachedEntity as Visitor).State == VisitorState.ReanimateZombie || (collidedWith.AttachedEntity as Visitor).State == VisitorState.BehindClosedDoor && ReanimationCount < 3)
									{
										ValidBite = false;
									}

									if (this == (collidedWith.AttachedEntity as Visitor).ZombieFriend)
									{
										ValidBite = false;
									}
								}

								if (collidedWith.AttachedEntity is Copper)
									ValidBite = false;

								if (ValidBite)
								{
									State = (int)ZombieState.Biting;

									BiteVictim = collidedWith.AttachedEntity;
									// A player bite lasts 30000 ms; a visitor bite resets this to
									// 12000 ms below.
									BiteTimeout = 30000;

									RallaNo.EVDATIXAudioSystem.PlaySound("Eating1");

									if (collidedWith.AttachedEntity is Visitor)
									{
										RallaNo.EVDATIXAudioSystem.PlaySound("scream1", 0.9f);
										(collidedWith.AttachedEntity as Visitor).EatenBy = this;
										TutorialManager.AbandonTutorial();
										BiteTimeout = 12000;
										TutorialManager.SetupVisitorEatenTutorial(collidedWith.AttachedEntity as Visitor);

										// More than three zombies also sets up the bodies-pile-up
										// tutorial.
										if (CharacterManager.ZombieList.Count > 3)
											TutorialManager.SetupBodiesPileUpTutorial(this);
									}

									BlendTo3DAnim("Bite", true, MaxKickDistance);
								}
							}
						}
					}
				}
			}
		}

		public override void OnCollideBottom(Geom collidedWith, Vector2 normal, Vector2 HitPosition)
		{
			// Only map geometry with no entity, or a lift, counts as floor; standing on characters
			// or objects does not let the zombie walk.
			if (collidedWith.AttachedEntity == null || collidedWith.AttachedEntity is Lift)
			{
				OnFloor = true;
				return;
			}
		}

		/// <summary>
		/// Mirror of OnCollideLeft for the right side.
		/// </summary>
		public override void OnCollideRight(Geom collidedWith, Vector2 normal, Vector2 HitPosition)
		{
			
			if (collidedWith.AttachedEntity != null && BiteVictim == null)
			{
				if (Facing == Facing.RIGHT)
				{
					if (State == (int)ZombieState.Walk && BiteVictim == null)
					{
						if (collidedWith.AttachedEntity is Visitor || collidedWith.AttachedEntity is PlayerEntity)
						{
							if (BiteDelay <= 0)
							{
								bool ValidBite = true;

								if (collidedWith.AttachedEntity is PlayerEntity && TutorialManager.TutorialStage is Carrion.TutorialStages.TutorialOpening)
									ValidBite = false;

								if (collidedWith.AttachedEntity is Visitor)
								{
									if ((collidedWith.AttachedEntity as Visitor).State == VisitorState.ReanimateZombie || (collidedWith.AttachedEntity as Visitor).State == VisitorState.BehindClosedDoor && ReanimationCount < 3)
									{
										ValidBite = false;
									}

									if (this == (collidedWith.AttachedEntity as Visitor).ZombieFriend)
									{
										ValidBite = false;
									}
								}


								if (collidedWith.AttachedEntity is Copper)
									ValidBite = false;

								if (ValidBite)
								{
									State = (int)ZombieState.Biting;

									BiteVictim = collidedWith.AttachedEntity;
									BiteTimeout = 30000;

									RallaNo.EVDATIXAudioSystem.PlaySound("Eating1");

									if (collidedWith.AttachedEntity is Visitor)
									{
										(collidedWith.AttachedEntity as Visitor).EatenBy = this;
										RallaNo.EVDATIXAudioSystem.PlaySound("scream1", 0.9f);
										TutorialManager.AbandonTutorial();
										BiteTimeout = 12000;
										TutorialManager.SetupVisitorEatenTutorial(collidedWith.AttachedEntity as Visitor);

										if (CharacterManager.ZombieList.Count > 3)
											TutorialManager.SetupBodiesPileUpTutorial(this);
									}

									BlendTo3DAnim("Bite", true, MaxKickDistance);
								}
							}
						}
					}
				}
			}
		}

		public override void Update(GameTime time)
		{
			if (CharacterManager.bGameOver)
				return;

			SwitchTimeout -= time.ElapsedGameTime.Milliseconds;

			// The zombie always follows the player's layer.
			CurrentLayer = CharacterManager.Player.CurrentLayer;
			BiteDelay -= time.ElapsedGameTime.Milliseconds;
			UpdateTimeThisFrame = time.ElapsedGameTime.Milliseconds;

			// Model yaw from facing: 80 for right, 280 for left.
			if (Facing == Facing.RIGHT)
				YRotationFor3D = 80.0f;
			else if (Facing == Facing.LEFT)
				YRotationFor3D = 280.0f;

			if (bOnLift == true)
			{

				// On a lift the zombie counts as grounded every frame.
				Collision.SinceHitBottom = 0;

			}

			Collision.DrawDebug = false;
			base.Update(time);


			ForceEntityAngle();







			if (bKickedThisFrame == true)
			{
				// A kick forces the airborne count so this frame's grounded checks fail.
				Collision.SinceHitBottom = 10000;

			}

			// KickUpFlip ends on the first grounded frame with no new kick.
			if (State == (int)ZombieState.KickUpFlip &&
				Collision.HitBottom == true &&
				bKickedThisFrame == false)
				State = (int)ZombieState.Walk;

			bKickedThisFrame = false;

			// Dead bodies are drawn 10.5 units back in Z.
			if (State == (int)ZombieState.Dead)
				ZOffset = -10.5f;
			else
				ZOffset = 0.0f;



			// The first three zombies lie turned to 90 until their first rising.
			if (State == (int)ZombieState.Dead && ReanimationCount == 0 && Number < 3)
				YRotationFor3D = 90;




			// Only the rising clip is chosen here; the state moves on in OnFinishedAnim.
			if (State == (int)ZombieState.Reanimating)
			{
				if (ReanimationCount == 0 && Number < 3)
				{
					BlendTo3DAnim("Reanimated", false, 100.0f);
					YRotationFor3D = 90;
				}
				else
				{
					YRotationFor3D = 0;
					BlendTo3DAnim("Up", false, 100.0f);
				}


			}
			else if (State == (int)ZombieState.Biting)
			{

				// Horizontal speed is held at zero unless the victim is within half the width (20
				// units), and the victim is marked as bitten. The bite ends beyond 150 units or
				// when BiteTimeout runs out.
				BiteTimeout -= time.ElapsedGameTime.Milliseconds;

				if (BiteVictim != null)
				{
					Vector2 v = BiteVictim.Position - Position;


					if (!(v.Length() < Width / 2))
						PhysicsBody.LinearVelocity = new Vector2(0, PhysicsBody.LinearVelocity.Y);

					if (BiteVictim.GetType() == typeof(PlayerEntity))
					{
						((PlayerEntity)BiteVictim).BeingBitten = true;
						((PlayerEntity)BiteVictim).BeingBittenBy = this;
					}
					else if (BiteVictim.GetType() == typeof(Visitor))
						((Visitor)BiteVictim).State = VisitorState.BeingEaten;

					if (v.Length() > 150f || BiteTimeout <= 0.0f)
					{
						if (BiteVictim.GetType() == typeof(PlayerEntity)) // if we were biting a player
						{
							((PlayerEntity)BiteVictim).BeingBitten = false;

							// After the player is released, the zombie is marked airborne.
							Collision.SinceHitBottom = 1000;

						}
						else if (BiteVictim is Visitor)
						{
							// Visitors with a profile, other than a Copper, go to
							// CharacterManager.ZombifyVisitor when the bite ends.
							if (!(BiteVictim is Copper) && (BiteVictim as Visitor).nProfile != -1)
								CharacterManager.ZombifyVisitor((Visitor)BiteVictim);
						}

						BlendTo3DAnim("Walk", true, 50.0f);
						BiteVictim = null;
						State = (int)ZombieState.Walk;
					}
				}
			}
			else if (State == (int)ZombieState.Walk && bOnLift == false)
			{
				// Tried every walking frame; the method gates itself.
				SwitchNearestSwitch();

				if (!ModelInstance.PlayingAnim("Walk")
				 && !ModelInstance.PlayingAnim("Turn")
				 && !ModelInstance.PlayingAnim("Bite"))
					BlendTo3DAnim("Walk", true, 200.0f);

				// On average one frame in 1800 plays one of zombie1 to zombie5 as a positional
				// sound.
				if (rand.Next(1800) == 0)
				{
					RallaNo.EVDATIXAudioSystem.Play3DSound(this, "zombie" + Convert.ToString(rand.Next(1, 6)), -0.12f);
				}

				if (OnFloor)
				{
					// Walk speed: 90 on the first rising, 100 on the second and third, 110 after,
					// with the sign following the facing.
					if (Facing == Facing.RIGHT)
					{
						if (ReanimationCount == 1)
							MoveAlongGround(90f, 90f);
						else if (ReanimationCount == 2)
							MoveAlongGround(100f, 100f);
						else if (ReanimationCount == 3)
							MoveAlongGround(100f, 100f);
						else if (ReanimationCount == 4)
							MoveAlongGround(110f, 110f);
						else
							MoveAlongGround(110f, 110f);
					}
					else if (Facing == Facing.LEFT)
					{
						if (ReanimationCount == 1)
							MoveAlongGround(-90f, -90f);
						else if (ReanimationCount == 2)
							MoveAlongGround(-100f, -100f);
						else if (ReanimationCount == 3)
							MoveAlongGround(-100f, -100f);
						else if (ReanimationCount == 4)
							MoveAlongGround(-110f, -110f);
						else
							MoveAlongGround(-110f, -110f);
					}
				}

				if (AnimateTime > 0)
					AnimateTime -= time.ElapsedGameTime.Milliseconds;

				// Replays Walk without looping so its end in OnFinishedAnim collapses the zombie.
				if (AnimateTime <= 0)
					BlendTo3DAnim("Walk", false, MaxKickDistance);
			}

			bool bSolid = false;

			// Solid only while up and either free or at least half its width from its victim.
			if (State != (int)ZombieState.Dead && State != (int)ZombieState.Reanimating)
			{
				if (BiteVictim == null)
					bSolid = true;
				else
				{
					Vector2 v = BiteVictim.Position - Position;

					if (v.Length() < Width / 2)
						bSolid = false;
					else
						bSolid = true;
				}
			}

			if (!bSolid)
			{
				// Dead, rising or latched onto a close victim: ground contact only, passing
				// through characters, walls and steps.
				SetToCollisionCategory(CollisionCategories.BodyPartCollidesWithGround);

				ChangeToDeadCollision();

				DisallowCollisionWithCategory(CollisionCategories.Character01);
				DisallowCollisionWithCategory(CollisionCategories.BuildingAndLiftWalls);
				DisallowCollisionWithCategory(CollisionCategories.StepUp);
				DisallowCollisionWithCategory(CollisionCategories.StepDown);

			}
			else
			{
				bool allowMove = true;

				// Another up zombie within 60 units (1.5 × width 40) blocks movement; if both face
				// the same way, this one turns round.
				foreach (Zombie z in CharacterManager.ZombieList)
				{
					if (z != this && z.State != (int)ZombieState.Dead)
					{
						if((Position - z.Position).Length() < (Width * 1.5f)){

						if (z.Facing == Facing && z.Facing == Facing.RIGHT)
						{
						Facing = Facing.LEFT;
						}else if(z.Facing == Facing && z.Facing == Facing.LEFT)
						{
						Facing = Facing.RIGHT; 
						}
						
							allowMove = false;
						}
					}
				}

				// Coppers and the player within 60 units also block.
				if (allowMove)
				{
					foreach (Copper c in CharacterManager.CopperList)
					{
						if (((Position - c.Position).Length() < (Width * 1.5f)))
						{
							allowMove = false;
						}
					}

					if ((Position - CharacterManager.Player.Position).Length() < (Width * 1.5f))
					{
						allowMove = false;
					}

				}

				if (!allowMove)
				{
					// A blocked zombie becomes pass-through, drops any bite with a 5000 ms
					// cooldown and resumes walking.
					SetToCollisionCategory(CollisionCategories.BodyPartCollidesWithGround);

					DisallowCollisionWithCategory(CollisionCategories.Character01);
					DisallowCollisionWithCategory(CollisionCategories.BuildingAndLiftWalls);
					DisallowCollisionWithCategory(CollisionCategories.StepUp);
					DisallowCollisionWithCategory(CollisionCategories.StepDown);

					BiteDelay = 5000;
					BlendTo3DAnim("Walk", true, 300.0f);
					State = (int)ZombieState.Walk;
					BiteVictim = null;
				}
				else
				{
					// When clear, it collides as a character with characters, walls, step-ups and
					// ground, never step-downs.
					SetToCollisionCategory(CollisionCategories.Character01);

					AllowCollisionWithCategory(CollisionCategories.Character01);
					AllowCollisionWithCategory(CollisionCategories.BuildingAndLiftWalls);
					AllowCollisionWithCategory(CollisionCategories.StepUp);
					AllowCollisionWithCategory(CollisionCategories.Ground);
					DisallowCollisionWithCategory(CollisionCategories.StepDown);
				}
			}

			// Cleared so the next walking step needs a new bottom contact.
			OnFloor = false;

		}

	}
}
