/*
 * Numbers one object animation, Crate, at nine, the same value as MiaAnims.Max.
 */
namespace Carrion {
	
	public enum ObjectAnims {
		Crate = 9
	}
}
