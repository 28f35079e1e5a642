/*
 * Declares enums for tween playback direction, disable and enable conditions and UI trigger
 * events, plus the JSON value kinds and the parser token set used by LitJson.
 */
using System;
using AnimationOrTween;
using LitJson;
using UnityEngine;

namespace AnimationOrTween
{
	public enum Direction
	{
		/// <summary>
		/// Reverse is -1, Toggle 0 and Forward 1, so the value can act as a sign for the direction.
		/// </summary>
		Reverse = -1,
		Toggle,
		Forward,
	}

	public enum DisableCondition
	{
		DisableAfterReverse = -1,
		DoNotDisable,
		DisableAfterForward,
	}

	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay,
	}

	public enum Trigger
	{
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
		OnDoubleClick,
		OnSelect,
		OnSelectTrue,
		OnSelectFalse,
	}
}

namespace LitJson {
	public enum JsonType {
		None,

		Object,
		Array,
		String,
		Int,
		Long,
		Double,
		Boolean
	}

	internal enum ParserToken {
		// Extra cases for the table
		None = System.Char.MaxValue + 1,
		Number,
		True,
		False,
		Null,
		CharSeq,

		// Single char
		Char,

		// Parser Rules
		Text,
		Object,
		ObjectPrime,
		Pair,
		PairRest,
		Array,
		ArrayPrime,
		Value,
		ValueRest,
		String,

		// End of input
		End,

		// The empty rule
		Epsilon
	}
}
