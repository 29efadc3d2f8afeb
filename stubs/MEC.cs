// Stand-in for More Effective Coroutines (MEC): coroutines of IEnumerator<float> run by the frame
// loop, where a yielded float is the time to resume at (0 = next frame), and the small tweens the
// scripts call (Auto.ScaleTo, Auto.MoveTo, RotateEulerTo).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MEC
{
    public class CoroutineHandle
    {
        internal bool done;
    }

    public enum EaseType { Linear, CubeOut }

    public static class Timing
    {
        class Routine { public IEnumerator<float> body; public CoroutineHandle handle; public int frame; public float at; public CoroutineHandle waitFor; }

        static readonly List<Routine> routines = new List<Routine>();
        static CoroutineHandle pendingWait;

        /// <summary>Runs at once to the first yield, like MEC.</summary>
        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, string tag)
        {
            // The tag argument is ignored here, so a coroutine cannot be found, paused or killed
            // by its tag in this stub, unlike MEC, where the tag labels the coroutine for those
            // calls.
            var routine = new Routine { body = coroutine, handle = new CoroutineHandle() };
            if (Step(routine)) routines.Add(routine);
            return routine.handle;
        }

        /// <summary>Yielded by a coroutine: it resumes once that coroutine has ended.</summary>
        public static float WaitUntilDone(CoroutineHandle handle)
        {
            pendingWait = handle;
            return float.NaN;
        }

        static bool Step(Routine routine)
        {
            pendingWait = null;
            try
            {
                if (!routine.body.MoveNext())
                {
                    routine.handle.done = true;
                    return false;
                }
            }
            catch (Exception e)
            {
                Engine.LogException(e, "Timing.RunCoroutine");
                routine.handle.done = true;
                return false;
            }
            routine.frame = Engine.frameCount;
            routine.at = routine.body.Current;
            routine.waitFor = float.IsNaN(routine.at) ? pendingWait : null;
            return true;
        }

        internal static void Step()
        {
            foreach (Routine routine in routines.ToArray())
                if (Engine.frameCount > routine.frame && (routine.waitFor == null ? Time.time >= routine.at : routine.waitFor.done) && !Step(routine))
                    routines.Remove(routine);
        }

        internal static void Reset() => routines.Clear();

        internal static IEnumerator<float> Tween(float duration, EaseType ease, Action<float> apply)
        {
            for (float elapsed = 0; elapsed < duration;)
            {
                elapsed += Time.deltaTime;
                float t = Math.Min(1, elapsed / duration);
                apply(ease == EaseType.CubeOut ? 1 - (1 - t) * (1 - t) * (1 - t) : t);
                yield return 0;
            }
        }

        internal static Vector3 Lerp(Vector3 from, Vector3 to, float t) => from + (to - from) * t;
    }

    public static class Auto
    {
        public static IEnumerator<float> ScaleTo(Transform transform, Vector3 target, float duration, EaseType ease, string tag)
        {
            Vector3 start = transform.localScale;
            return Timing.Tween(duration, ease, t => transform.localScale = Timing.Lerp(start, target, t));
        }

        public static IEnumerator<float> MoveTo(Transform transform, Vector3 target, float duration, string tag)
        {
            Vector3 start = transform.position;
            return Timing.Tween(duration, EaseType.Linear, t => transform.position = Timing.Lerp(start, target, t));
        }
    }

    public static class TransformExtensions
    {
        public static IEnumerator<float> RotateEulerTo(this Transform transform, Vector3 target, float duration, string tag)
        {
            Vector3 start = transform.localEulerAngles;
            return Timing.Tween(duration, EaseType.Linear, t => transform.localEulerAngles = Timing.Lerp(start, target, t));
        }
    }
}
