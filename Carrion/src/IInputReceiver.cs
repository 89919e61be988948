/*
 * Contract for objects that receive typed characters and XNA key presses and releases.
 */
namespace Carrion {
	
	using Microsoft.Xna.Framework.Input;
	
	public interface IInputReceiver {
		void InjectCharacter(char Character);
		void InjectKeyPress(Keys Key);
		void InjectKeyRelease(Keys Key);
	}
}
