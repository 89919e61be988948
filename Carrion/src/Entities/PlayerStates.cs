/*
 * Names the four player movement states, numbered zero to three.
 */
namespace Carrion.Entities {
	
	public enum PlayerStates {
		Standing = 0,
		Running = 1,
		Jumping = 2,
		Falling = 3
	}
}
