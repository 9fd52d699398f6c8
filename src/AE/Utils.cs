using System;
using UnityEngine;

namespace AE
{
	public static class Utils
	{
		public static long Miliseconds {
			get { return DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond; }
		}

		public static void print (string message)
		{
			Debug.Log (message);
		}

		public static void printFormat (string format, params object[] args)
		{
			Debug.LogFormat (format, args);
		}

		// Fades the texts and graphics under root to fully shown or hidden, after delay and over duration.
		public static void FadeRecursive (Transform root, bool fadeIn, float duration, float delay, bool recursive)
		{
			if (duration <= 0 && delay <= 0) {
				SetAlpha (root, fadeIn ? 1 : 0, recursive);
				return;
			}
			float elapsed = 0;
			TweenEngine.Instance.InvokeDelayed (() => {
				elapsed += Time.deltaTime;
				float t = duration <= 0 ? 1 : Mathf.Clamp01 (elapsed / duration);
				SetAlpha (root, fadeIn ? t : 1 - t, recursive);
				return t < 1;
			}, delay);
		}

		static void SetAlpha (Transform t, float alpha, bool recursive)
		{
			if (!t) {
				return;
			}
			TMPro.TMP_Text text = t.GetComponent<TMPro.TMP_Text> ();
			if (text != null) {
				text.color = new Color (text.color.r, text.color.g, text.color.b, alpha);
			}
			UnityEngine.UI.Graphic graphic = t.GetComponent<UnityEngine.UI.Graphic> ();
			if (graphic != null) {
				graphic.color = new Color (graphic.color.r, graphic.color.g, graphic.color.b, alpha);
			}
			if (recursive) {
				foreach (Transform child in t) {
					SetAlpha (child, alpha, recursive);
				}
			}
		}
	}
}
