/*
 * Contract for objects that report a 3D position for icon tracking.
 */
namespace Carrion {
	
	using Microsoft.Xna.Framework;
	
	public interface ITrackableIconObject {
		Vector3 GetTrackedPosition();
	}
}
