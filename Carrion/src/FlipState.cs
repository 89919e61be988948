/*
 * Names the two facing directions, with Left as zero and Right as one.
 */
namespace Carrion {
	
	public enum FlipState {
		Left = 0,
		Right
	}
}
