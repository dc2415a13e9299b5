/*
 * Contract for any object that can be advanced with one parameterless Update call.
 */
namespace Spine {
	public interface IUpdatable {
		void Update();
	}
}
