namespace Carrion.Entities {
	
	// Visitor states as int constants for the int State, valued as VisitorStates by role.
	public static class VisitorState {
		public const int BehindClosedDoor = (int)VisitorStates.Knocking;
		public const int RequestingFriend2 = (int)VisitorStates.WaitingForAnswer;
		public const int RequestingFriendSuccess = (int)VisitorStates.WaitingForFriend;
		// Zombie.OnRaycastHit fools a visitor only in this state, so it is the wait for the friend.
		public const int AbandonedByZombie = (int)VisitorStates.WaitingForFriend;
		public const int BeingEaten = (int)VisitorStates.GettingEaten;
		public const int Fleeing = (int)VisitorStates.LeavingForPolice;
		public const int ReanimateZombie = (int)VisitorStates.LeavingContent;
	}
}
