/*
 * The contract for an animation timeline that applies its values to a skeleton between lastTime
 * and time, collecting events and using an alpha weight.
 */
namespace Spine
{
    public interface Timeline
    {
        void Apply(Skeleton skeleton, float lastTime, float time, ExposedList<Event> events, float alpha);
    }
}
