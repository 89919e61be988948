namespace Carrion {
	
	public class DebugFlags {
		// Main stuff
		public const bool bDisableSound = false; // master flag
		
		// Tutorial flags
		public const bool bSkipTutorial = false; // skip tutorial to start in game immediately
		public static bool bNoText; // disable tutorial script and on-screen text
		public const bool bSkipIntro = false; // skip tutorial first section to start at the change location petrification
		
		// Corpse flags
		public const bool bCoppersDisabled = false; // Stop Coppers spawning
		public const bool bPoliceMania = false; // Visitors get more agressive...
		public const bool bPermanentReanimation = false; // Stop evil coppers only knocking for 1 body

        // Visitor flags
        public const bool bVisitorsInstantlyAnswered = false; // Visitors get answered straight away
		public const bool bVisitorStressTest = false; // Always spawning visitors
		public const bool bPatientVisitors = false; // Visitors don't get in a flap
		public const bool bImpatientVisitors = false; // Visitors get in a flap really fast
		public const bool bInstantGameOver = false; // How many less visitors do you have to fail with for game over

		// Zombie modifiers
		public const bool bFastZombies = false; // Zombies are faster
		public const bool bSmartZombies = false; // Zombies seek out their targets aggressively
		public const bool bFullVisitorComplement = false; // Zombies ignore this restriction
		public const bool bDisplayDebugInfo = false;
	}
}
