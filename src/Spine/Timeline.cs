/*
 * Contract for applying a timeline to a skeleton between two times, with an event list and an
 * alpha.
 */
namespace Spine {
	public interface Timeline {
		void Apply (Skeleton skeleton, float lastTime, float time, ExposedList<Event> events, float alpha);
	}
}
