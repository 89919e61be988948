/*
 * Names the six states a copper can be in, numbered zero to five.
 */
namespace Carrion.Entities {
	
	public enum CopperStates {
		Arriving = 0,
		Knocking = 1,
		KickingDownDoor = 2,
		GettingEaten = 3,
		Wandering = 4,
		Leaving = 5
	}
}
