/*
 * Shared helpers: a millisecond clock, logging through Unity's Debug, alpha fades over a transform
 * tree run on TweenEngine, and item icon and stat lookups.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AE
{
	public static class Utils
	{
		public static long Miliseconds {
			// DateTime ticks of the local clock are 10,000 to a millisecond, so this counts
			// milliseconds for measuring intervals.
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
			// The closure keeps elapsed between frames and returns t < 1 to stay scheduled. With a
			// duration of 0.5 and frames of 0.2 it gives t = 0.4, then 0.8, then 1, and stops
			// after the third call.
			TweenEngine.Instance.InvokeDelayed (() => {
				elapsed += Time.deltaTime;
				// A zero duration with a positive delay jumps straight to the end alpha once the
				// delay has passed.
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

		// An item's icon from the consumables' sprites or the equipment's.
		public static SpriteSplit GetSpriteIconByItemType (string icon, Saga.Common.RewardItemType type)
		{
			SpriteSplit split = new SpriteSplit ();
			SpriteManager.findManagerByNameOrAdd (type == Saga.Common.RewardItemType.Consumable ? "consumables" : "equipment").findSpriteAndMaskByName (icon, out split.rgb, out split.a);
			return split;
		}

		// An equipment's stat lines: what each action of its skill changes, as "+5 HP".
		public static string[] GetEquipmentDesc (InventoryItemInfo item)
		{
			List<string> lines = new List<string> ();
			foreach (Saga.Database.Entities.Action action in item.skillInfo.actions) {
				// The two-section format gives +5 for a power of 5 and -3 for -3. Zero uses the
				// first section and gives +0.
				lines.Add (string.Format ("{0:+0;-0} {1}", action.Power, action.Stats));
			}
			return lines.ToArray ();
		}

		public static int GetEquipmentLevel (InventoryItemInfo item)
		{
			return item.level;
		}
	}
}
