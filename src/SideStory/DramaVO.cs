/// <summary>
/// Plain data for scripted scenes. Each step names a child to show, hide or animate, and a set step
/// also lists further steps to run after its own.
/// </summary>
public class DramaVO
{
    public string Scene;
    public string Tag;
    public bool ShouldReset;
    public DramaStepVO[] Steps;
}

public class DramaStepVO
{
    public string DramaTag;
    public string Name;
    public string Target;
    public string Value;
    public bool Animated;
    public string SkipTo;
    public bool TriggerComplete;
}

public class DramaStepSetVO: DramaStepVO
{
    public DramaStepVO[] NextDramas;
}
