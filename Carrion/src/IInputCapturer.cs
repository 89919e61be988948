namespace Carrion {
	
	/// <summary>
	/// A type with a settable IInputReceiver and a Dispose method.
	/// </summary>
	public interface IInputCapturer {
		void Dispose();
		IInputReceiver InputReceiver { get; set; }
	}
}
