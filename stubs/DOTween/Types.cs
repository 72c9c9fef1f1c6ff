// Stand-in for DOTween (DG.Tweening): the delegate and enum types that the game names.
namespace DG.Tweening
{
	public delegate void TweenCallback();
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);

	public enum Ease { Linear, InQuad, OutQuad, OutCubic, InBack, OutBack, InCirc, OutCirc }

	public enum LoopType { Restart, Yoyo }

	public enum ScrambleMode { None }

	public enum LogBehaviour { ErrorsOnly }
}
