using static Build;

// Build index 0: routes a first launch to the woods intro, a later one to the title screen.
public static class Loading
{
    public static void Build()
    {
        Go("LoadingCheck").Add<LoadingCheck>();
    }
}
