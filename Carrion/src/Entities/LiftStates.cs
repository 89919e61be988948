/*
 * Names the three lift states: stationary, moving up and moving down.
 */
namespace Carrion.Entities {
	
	public enum LiftStates {
		Stationary = 0,
		MovingUp = 1,
		MovingDown = 2
	}
}
