/*
 * Three playback directions, with Toggle as zero between Reverse and Forward.
 */
namespace AnimationOrTween
{
	public enum Direction
	{
		Reverse = -1,
		Toggle  =  0,
		Forward =  1,
	}
};
