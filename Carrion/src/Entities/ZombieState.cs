/*
 * Zombie states; Walk, Biting and KickUpFlip alias Shuffling, Eating and BeingKicked.
 */
namespace Carrion.Entities {
	
	public enum ZombieState {
		Dead = 0,
		Reanimating = 1,
		Shuffling = 2,
		Eating = 3,
		BeingKicked = 4,
		Walk = Shuffling,
		Biting = Eating,
		KickUpFlip = BeingKicked
	}
}
