/*
 * Internal tween contract that applies a percentage, reports its duration and time-scale use, and
 * checks its target.
 */
namespace TMPro
{
    internal interface ITweenValue
    {
        void TweenValue(float floatPercentage);

        bool ignoreTimeScale { get; }

        float duration { get; }

        bool ValidTarget();
    }
}
