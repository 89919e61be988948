namespace Carrion.Entities {
	
	// ZombieStates under the names Zombie.cs uses.
	public enum ZombieState {
		Dead = (int)ZombieStates.Dead,
		Reanimating = (int)ZombieStates.Reanimating,
		Walk = (int)ZombieStates.Shuffling,
		Biting = (int)ZombieStates.Eating,
		KickUpFlip = (int)ZombieStates.BeingKicked
	}
}
