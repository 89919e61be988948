/*
 * Numbers the ten visitor types zero to nine; Max is ten, their count.
 */
namespace Carrion {
	
	public enum VisitorTypes {
		Visitor1 = 0,
		Visitor2 = 1,
		Visitor3 = 2,
		Visitor4 = 3,
		Visitor5 = 4,
		Visitor6 = 5,
		Visitor7 = 6,
		Visitor8 = 7,
		Visitor9 = 8,
		Visitor10 = 9,
		Max
	}
}
