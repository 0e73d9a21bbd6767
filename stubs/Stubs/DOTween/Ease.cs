// Stand-in for DOTween: the ease types and the formulas that shape a tween's progress.
using System;

namespace DG.Tweening
{
	public enum Ease
	{
		Unset,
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
		InOutCirc,
		InElastic,
		OutElastic,
		InOutElastic,
		InBack,
		OutBack,
		InOutBack,
		InBounce,
		OutBounce,
		InOutBounce
	}

	/// <summary>
	/// Maps linear progress t (0..1) to eased progress; 0 maps to 0 and 1 to 1, with back and
	/// elastic eases leaving 0..1 on the way. Unset behaves as OutQuad, the default ease.
	/// </summary>
	internal static class EaseFormula
	{
		/// <summary>
		/// A fixed overshoot. In DOTween, 1.70158 is only the default for the back eases, and
		/// SetEase with an overshoot argument can change it for each tween. This stub has no way to
		/// do that.
		/// </summary>
		private const double Overshoot = 1.70158;
		/// <summary>
		/// The elastic period is fixed here. DOTween's elastic eases take an amplitude and a period
		/// from SetEase, so its curves can differ from these.
		/// </summary>
		private const double ElasticStep = 2 * Math.PI / 3;
		private const double ElasticStepInOut = 2 * Math.PI / 4.5;

		public static float Evaluate(Ease ease, float progress)
		{
			double t = progress;
			switch (ease) {
				case Ease.Linear: return progress;
				case Ease.InSine: return (float)(1 - Math.Cos(t * Math.PI / 2));
				case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
				case Ease.InOutSine: return (float)((1 - Math.Cos(t * Math.PI)) / 2);
				case Ease.InQuad: return In(t, 2);
				case Ease.InOutQuad: return InOut(t, 2);
				case Ease.InCubic: return In(t, 3);
				case Ease.OutCubic: return Out(t, 3);
				case Ease.InOutCubic: return InOut(t, 3);
				case Ease.InQuart: return In(t, 4);
				case Ease.OutQuart: return Out(t, 4);
				case Ease.InOutQuart: return InOut(t, 4);
				case Ease.InQuint: return In(t, 5);
				case Ease.OutQuint: return Out(t, 5);
				case Ease.InOutQuint: return InOut(t, 5);
				case Ease.InExpo: return t <= 0 ? 0f : (float)Math.Pow(2, 10 * t - 10);
				case Ease.OutExpo: return t >= 1 ? 1f : (float)(1 - Math.Pow(2, -10 * t));
				case Ease.InOutExpo:
					if (t <= 0 || t >= 1)
						return progress;
					return (float)(t < 0.5 ? Math.Pow(2, 20 * t - 10) / 2 : (2 - Math.Pow(2, -20 * t + 10)) / 2);
				case Ease.InCirc: return (float)(1 - Math.Sqrt(Math.Max(0, 1 - t * t)));
				case Ease.OutCirc: return (float)Math.Sqrt(Math.Max(0, 1 - (t - 1) * (t - 1)));
				case Ease.InOutCirc:
					return (float)(t < 0.5
						? (1 - Math.Sqrt(Math.Max(0, 1 - 4 * t * t))) / 2
						: (Math.Sqrt(Math.Max(0, 1 - Math.Pow(-2 * t + 2, 2))) + 1) / 2);
				case Ease.InElastic:
					if (t <= 0 || t >= 1)
						return progress;
					return (float)(-Math.Pow(2, 10 * t - 10) * Math.Sin((t * 10 - 10.75) * ElasticStep));
				case Ease.OutElastic:
					if (t <= 0 || t >= 1)
						return progress;
					return (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * ElasticStep) + 1);
				case Ease.InOutElastic:
					if (t <= 0 || t >= 1)
						return progress;
					return (float)(t < 0.5
						? -(Math.Pow(2, 20 * t - 10) * Math.Sin((20 * t - 11.125) * ElasticStepInOut)) / 2
						: Math.Pow(2, -20 * t + 10) * Math.Sin((20 * t - 11.125) * ElasticStepInOut) / 2 + 1);
				case Ease.InBack: return (float)((Overshoot + 1) * t * t * t - Overshoot * t * t);
				case Ease.OutBack: {
					double u = t - 1;
					return (float)(1 + (Overshoot + 1) * u * u * u + Overshoot * u * u);
				}
				case Ease.InOutBack: {
					double s = Overshoot * 1.525;
					return (float)(t < 0.5
						? Math.Pow(2 * t, 2) * ((s + 1) * 2 * t - s) / 2
						: (Math.Pow(2 * t - 2, 2) * ((s + 1) * (t * 2 - 2) + s) + 2) / 2);
				}
				case Ease.InBounce: return 1f - Bounce(1 - t);
				case Ease.OutBounce: return Bounce(t);
				case Ease.InOutBounce: return t < 0.5 ? (1f - Bounce(1 - 2 * t)) / 2 : (1f + Bounce(2 * t - 1)) / 2;
				default: return Out(t, 2);
			}
		}

		private static float In(double t, int power)
		{
			return (float)Math.Pow(t, power);
		}

		private static float Out(double t, int power)
		{
			return (float)(1 - Math.Pow(1 - t, power));
		}

		private static float InOut(double t, int power)
		{
			return (float)(t < 0.5 ? Math.Pow(2, power - 1) * Math.Pow(t, power) : 1 - Math.Pow(-2 * t + 2, power) / 2);
		}

		/// <summary>
		/// Falls to 1 and bounces three times with shrinking height.
		/// </summary>
		private static float Bounce(double t)
		{
			const double k = 7.5625;
			const double d = 2.75;
			if (t < 1 / d)
				return (float)(k * t * t);
			if (t < 2 / d) {
				t -= 1.5 / d;
				return (float)(k * t * t + 0.75);
			}
			if (t < 2.5 / d) {
				t -= 2.25 / d;
				return (float)(k * t * t + 0.9375);
			}
			t -= 2.625 / d;
			return (float)(k * t * t + 0.984375);
		}
	}
}
