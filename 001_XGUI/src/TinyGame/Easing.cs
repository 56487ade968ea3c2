namespace TinyGame
{
    /// <summary>
    /// Easing curves (Robert Penner's equations, as DOTween evaluates them) that reshape a fraction t in 0..1 into 0..1.
    /// </summary>
    public static class Easing
    {
        public enum Ease
        {
            Linear,
            InSine,
            OutSine,
            InOutSine,
            InQuad,
            OutQuad,
            InOutQuad,
            InCubic,
            OutCubic,
            InOutCubic,
            InQuart,
            OutQuart,
            InOutQuart,
            InQuint,
            OutQuint,
            InOutQuint,
            InExpo,
            OutExpo,
            InOutExpo,
            InCirc,
            OutCirc,
            InOutCirc
        }

        public static float DoEasing(Ease ease, float t)
        {
            // The names and order are DOTween's, whose Ease has Unset before Linear.
            return DG.Tweening.DOVirtual.EasedValue(0f, 1f, t, (DG.Tweening.Ease)((int)ease + 1));
        }
    }
}
