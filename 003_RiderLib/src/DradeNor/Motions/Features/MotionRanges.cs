/*
 * Motion ranges type with no members, so it carries no data.
 */
namespace DradeNor.Motions.Features
{
    public class MotionRanges
    {
    }
}
