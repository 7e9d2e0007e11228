// Stand-in for the DOTween tweening plug-in (DG.Tweening): a tween sets its end value at once and is then
// finished, so a completion callback runs as soon as it is attached. No animation.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InOutQuad }

    public enum LoopType { Restart, Yoyo }

    public enum RotateMode { Fast, FastBeyond360 }

    public class Tween
    {
        // -1: loops for ever, so it never completes.
        internal int loops = 1;
    }

    public class Tweener : Tween
    {
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            Color c = target.color;
            c.a = endValue;
            target.color = c;
            return new Tweener();
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            target.fillAmount = endValue;
            return new Tweener();
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            target.sizeDelta = snapping ? new Vector2(System.MathF.Round(endValue.x), System.MathF.Round(endValue.y)) : endValue;
            return new Tweener();
        }

        public static Tweener DOValue(this Slider target, float endValue, float duration, bool snapping = false)
        {
            target.value = snapping ? System.MathF.Round(endValue) : endValue;
            return new Tweener();
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            Vector3 p = target.localPosition;
            p.y = snapping ? System.MathF.Round(endValue) : endValue;
            target.localPosition = p;
            return new Tweener();
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            // mode is ignored; DOTween uses it to choose the rotation path.
            target.eulerAngles = endValue;
            return new Tweener();
        }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            return t;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            // The callback runs at once, so a SetLoops(-1) chained after OnComplete cannot stop
            // it; in DOTween the call order does not matter.
            if (t.loops != -1 && action != null)
            {
                action();
            }
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            // The ease is ignored here; DOTween uses it to shape the tween's progress.
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            return t;
        }
    }
}
