/*
 * Numbers the sixteen one-liner tutorial states zero to fifteen. Several names come in pairs with
 * a 2 suffix, and End is last.
 */
namespace Carrion.TutorialStages {
	
	public enum TutorialOnelinersStates {
		PersonRuns = 0,
		WhoopsEaten = 1,
		WhoopsEaten2 = 2,
		ZombieSwitch = 3,
		ZombieSwitch2 = 4,
		ZombieCollapsed = 5,
		ZombieCollapsed2 = 6,
		GettingBit = 7,
		BodiesPileUp = 8,
		BodiesPileUp2 = 9,
		CopperCaught = 10,
		CopperCaught2 = 11,
		Switches = 12,
		Switches2 = 13,
		SecondReanimation = 14,
		End = 15
	}
}
