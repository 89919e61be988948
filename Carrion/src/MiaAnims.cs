/*
 * Numbers the animations zero to eight; Max is nine, the count of entries.
 */
namespace Carrion {
	using RallaNo;
	
	public enum MiaAnims {
		StandRight = 0,
		StandLeft = 1,
		RunRight = 2,
		RunLeft = 3,
		JumpUpR = 4,
		JumpUpL = 5,
		JumpDownR = 6,
		JumpDownL = 7,
		Squished = 8,
		Max
	}
}
