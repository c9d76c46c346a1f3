/*
 * Easing curves behind one interface: each class maps progress from 0 to 1 onto an eased value.
 * Mix chains two curves by splitting the range at t0 and rescaling each part to 0–1 for its own
 * curve.
 */
using UnityEngine;
using System;

namespace Assets.Scripts
{
    /// <summary>
    /// An easing curve: maps progress a (0 to 1) to the eased value.
    /// </summary>
    public interface Interpolation
    {
        float apply(float a);
    }

    public class SwingOut : Interpolation
    {
        float scale;

        public SwingOut(float scale)
        {
            this.scale = scale;
        }

        /// <summary>
        /// Ease-out with overshoot: with f = a - 1 the result is f²((scale+1)f + scale) + 1, which
        /// is 0 at a = 0 and 1 at a = 1. For example, scale 2 and a = 0.8 give 0.04·1.4 + 1 =
        /// 1.056.
        /// </summary>
        public float apply(float a)
        {
            float f = (a - 1);
            return (f * f * ((scale + 1) * f + scale) + 1);
        }
    }
    public class SineIn : Interpolation
    {
        public SineIn()
        {
        }

        public float apply(float a)
        {
            return (float)(1 - Math.Cos(a * Math.PI / 2));
        }
    }

    public class SineOut : Interpolation
    {
        public SineOut()
        {
        }

        public float apply(float a)
        {
            return (float)Math.Sin(a * Math.PI / 2);
        }
    }
    public class Sine : Interpolation
    {
        public Sine()
        {
        }

        public float apply(float f)
        {
            return (float)((1 - Math.Cos(f * Math.PI)) / 2);
        }
    }
    public class Parabola : Interpolation
    {
        public float len;

        public Parabola(float len)
        {
            this.len = len;
        }

        /// <summary>
        /// Gives 1 at both ends and 1 + len at f = 0.5, since a runs from −1 to 1. For example, len
        /// 0.2 and f 0.25 give b = 0.15 and a result of 1.15.
        /// </summary>
        public float apply(float f)
        {
            float a = f * 2 - 1;
            float b = -(a * a - 1) * len;
            return 1f + b;
        }
    }

    public class Mix : Interpolation
    {
        Interpolation i0, i1;
        public float t0;

        public Mix(Interpolation i0, Interpolation i1, float t0)
        {
            this.i0 = i0;
            this.i1 = i1;
            this.t0 = t0;
        }

        public float apply(float f)
        {
            // With t0 0.3, f 0.15 calls i0 with 0.5 and f 0.65 calls i1 with 0.5.
            if (f <= t0)
                return i0.apply(f/t0);
            else
                return i1.apply((f - t0) / (1 - t0));

        }
    }


}
