namespace Carrion.TutorialStages {
	
	public enum TutorialOpeningStates {
		HerbertWorking = 0,
		SomeoneAtDoor = 1, // Tap 'e'
		SomeoneAtDoor2 = 2, // Zombies vs Humans
		Deadies = 3, // Dead bodies prechange
		AnswerDoor = 4, // What do we do blah
		TalkingToVisitor = 5,
		TalkingToVisitor2 = 6, // The dog made me do it...
		FindZombie = 7, // Walk to the zombie. find zombie hotspot
		ReanimateCorpse = 8, // Herbert explains needs help
		ReanimateCorpse2 = 9, // Follow Mia and the zombie guy!
		GuideZombie = 10, // Bring him here
		WhoopsEaten = 11  // If he gets eaten...
	}
}
