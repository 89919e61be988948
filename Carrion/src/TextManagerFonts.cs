/*
 * Names the text fonts; InGameState draws the score with IconTextBig.
 */
namespace Carrion {
	
	public enum TextManagerFonts {
		IconText,
		IconTextBig,
		TutorialTextBig,
		TutorialTextBigger,
		TutorialTextMed
	}
}
