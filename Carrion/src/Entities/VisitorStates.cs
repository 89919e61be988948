/*
 * Names the seven visitor states; InGameState compares them with Visitor.State as ints.
 */
namespace Carrion.Entities {
	
	public enum VisitorStates {
		Arriving = 0,
		Knocking = 1,
		WaitingForAnswer = 2,
		WaitingForFriend = 3,
		GettingEaten = 4,
		LeavingForPolice = 5,
		LeavingContent = 6
	}
}
