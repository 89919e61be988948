namespace Carrion.Entities {
	
	public enum ZombieState {
		Dead = 0,
		Reanimating = 1,
		Shuffling = 2,
		Eating = 3,
		BeingKicked = 4,
		// the names Zombie.cs uses
		Walk = Shuffling,
		Biting = Eating,
		KickUpFlip = BeingKicked
	}
}
