/*
 * Names six high score modes, numbered zero to five, including two upload steps.
 */
namespace Carrion {
	
	public enum HighScoreMode {
		Cycle = 0,
		InputName = 1,
		AskToUpload = 2,
		UploadingToServer1 = 3,
		UploadingToServer2 = 4,
		CycleOnline = 5
	}
}
