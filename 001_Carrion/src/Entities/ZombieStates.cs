namespace Carrion.Entities {
	
	public enum ZombieStates {
		Dead = 0,
		Reanimating = 1,
		Shuffling = 2,
		Eating = 3,
		BeingKicked = 4
	}
}
