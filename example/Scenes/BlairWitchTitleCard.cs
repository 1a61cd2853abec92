using static Build;

// The woods story's title card: a dated card fades in; one button opens the viewer page, one goes to the title screen.
public static class BlairWitchTitleCard
{
    public static void Build()
    {
        Cam();
        Manager("TitleScreen");
        var ui = Go("UI Root (3D)");
        var sept = Go("Sept", ui, 0, 1, 5);
        var now = Go("NowPlaying", ui, 0, 1, 5);
        sept.Add<UnityEngine.SpriteRenderer>();
        now.Add<UnityEngine.SpriteRenderer>();
        Go("TitleCard").Add<TitleCardDate>(t => { t.sept = sept; t.nowPlaying = now; });
        Go("GetViewer", ui, -1, -1, 5).Target().gameObject.Add<LaunchURL>();
        Go("Sisters", ui, 1, -1, 5).Target().gameObject.Add<LaunchSisters>();
    }
}
