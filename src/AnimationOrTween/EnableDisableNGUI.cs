/*
 * Disable conditions use the same minus one, zero and one signs as Direction.
 */
namespace AnimationOrTween
{
	public enum DisableCondition
	{
		DisableAfterReverse = -1,
		DoNotDisable        = 0,
		DisableAfterForward = 1,
	}

	public enum EnableCondition
	{
		DoNothing           = 0,
		EnableThenPlay      = 1,
	}
};
