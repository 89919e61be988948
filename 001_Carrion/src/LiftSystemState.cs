namespace Carrion {
	
	public enum LiftSystemState {
		Off = 0,
		Up = 1,
		Down = 2
	}
}
