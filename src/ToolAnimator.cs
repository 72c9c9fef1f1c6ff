/// <summary>
/// Holds string constants naming tool animations. ToolAnimator loads a tool's skeleton data from a
/// path built from the tool's AnimatorName, then immediately plays the requested animation.
/// </summary>
public class ToolAnimationType
{
    public const string None = "None";
    public const string Cook = "Cook";
    public const string CookBuff = "CookBuff";
    public const string Tap = "Tap";
    public const string Start = "Start";
    public const string Rush = "Rush";
    public const string RushBuff = "RushBuff";
    public const string Finish = "Finish";
    public const string GachaCollect = "GachaCollect";
    public const string UIIcon = "UIIcon";
    public const string UIIdle = "UIIdle";
}

public class ToolAnimator : BaseAnimator
{
    public ToolAnimator()
    {
    }

    public void Init(QUARENEX.Business.Tool tool, string animation, bool loop = true)
    {
        // An AnimatorName of "Pan" loads "Animations/SkeletonData/Tool/Pan"; loading must come
        // before playing.
        base.Init("Animations/SkeletonData/Tool/" + tool.AnimatorName);
        this.PlayAnimation(animation, loop);
    }
}
