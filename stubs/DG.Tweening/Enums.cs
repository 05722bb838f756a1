// Stand-in for DOTween (DG.Tweening): the enums the game names. Eases are kept as names only: the stand-in interpolates linearly.
namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InBack,
        OutBack,
        InOutBack,
        InExpo,
        OutExpo,
        InQuint,
        OutQuint,
        InOutQuint,
        OutCubic,
        OutQuart,
        OutBounce
    }

    // Restart is what a tween does between loops when no other type is set.
    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental
    }

    public enum RotateMode
    {
        Fast
    }

    public enum ScrambleMode
    {
        All
    }

    public enum SpiralMode
    {
        Expand
    }
}
