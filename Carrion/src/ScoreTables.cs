/*
 * Numbers the four score tables zero to three; Max is four, their count.
 */
namespace Carrion {
	
	public enum ScoreTables {
		Highscore = 0,
		CoppersAvoided = 1,
		VisitorsFooled = 2,
		ZombiesReanimated = 3,
		Max = 4
	}
}
