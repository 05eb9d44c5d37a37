namespace IXBERO.Scheduling
{
	using System;
	using IXBERO.Storage;
	using IXBERO.Core;
	using UnityEngine;
	using PELNEZAEnums;
	using System.Collections.Generic;

	/// <summary>
	/// Класс для управления скоростями игрового времени. Доступ к текущему времени осуществляется через <see cref="GameTime"/>.
	/// </summary>
	public static class Timing
	{
		#region Constants

		const StorageLifecycle Lifecycle = StorageLifecycle.Game;
		const string StorageKey = "Timing";
		const string BaseTimeKey = "BaseTime"; // long
		const string StartTicksKey = "StartTicks"; // long
		const string OffsetKey = "Offset"; // long

		const string ScaleKey = "Scale"; // double
		const string AnimationScaleKey = "AnimationScale"; // double

		#endregion

		#region Private fields

		/// <summary>
		/// Looked up in storage on each use, so a save that replaces the storage is seen at once.
		/// </summary>
		static Dictionary<string, object> _state
		{
			get { return Storage.Get(Lifecycle).GetDictionary(StorageKey); }
		}

		#endregion

		#region Constructor

		static Timing()
		{
		}

		#endregion

		#region Public properties

		#region Time management via GameScale

		static long BaseTime
		{
			get { return _state.GetLong(BaseTimeKey, 0L); }
			set { _state[BaseTimeKey] = value; }
		}

		/// <summary>
		/// Тики <see cref="DateTime.UtcNow"/>, от которых отсчитывается прошедшее время; при отсутствии сохраняется текущее значение.
		/// </summary>
		static long StartTicks
		{
			get
			{
				object startTicksObject;

				if (_state.TryGetValue(StartTicksKey, out startTicksObject))
				{
					return (long)startTicksObject;
				}

				// With no stored start, the first read fixes it to now and stores it, so elapsed
				// time counts from that moment.
				var startTicks = DateTime.UtcNow.Ticks;
				StartTicks = startTicks;

				return startTicks;
			}
			set { _state[StartTicksKey] = value; }
		}

		static double AnimationScale
		{
			get { return (double)_state.Get(AnimationScaleKey, (object)1d); }
			set
			{
				// The stored value is never below 1. Example: scale 0.5 with multiplier 1 stores
				// 1.
				_state[AnimationScaleKey] = Math.Max(1d, value);
			}
		}

		#endregion

		/// <summary>
		/// Текущее значение игрового времени в секундах.
		/// </summary>
		public static double GameTime
		{
			// Ticks are summed before converting to seconds. Example: BaseTime 0, 10 s of real
			// time since StartTicks and scale 2 give 20 s.
			get { return (BaseTime + (DateTime.UtcNow.Ticks - StartTicks) * GameScale) * 1e-7; }
		}

		/// <summary>
		/// Масштаб времени игры, по умолчанию 1.
		/// </summary>
		public static double GameScale
		{
			get { return (double)_state.Get(ScaleKey, (object)1d); }
			private set { _state[ScaleKey] = value; }
		}

		/// <summary>
		/// Текущее UTC время в секундах.
		/// </summary>
		public static double UtcNow
		{
			get { return DateTime.UtcNow.Ticks * 1e-7; }
		}

		#endregion

		#region Public functions

		/// <summary>
		/// Устанавливает скорость игрового времени и скорость анимаций.
		/// </summary>
		/// <param name="scale"></param>
		/// <param name="animationScaleMultiplier"></param>
		/// <param name="from">The moment (UTC) from which the game time runs at the new scale; now when not given.</param>
		public static void SetTimeScale(double scale, double animationScaleMultiplier, DateTime? from = null)
		{
			SetGameScale(scale, (from ?? DateTime.UtcNow).Ticks);
			// Example: scale 4 and multiplier 0.5 give an animation scale of 2.
			SetAnimationScale(scale * animationScaleMultiplier);
		}

		/// <summary>
		/// Возвращает время кадра с учётом выбранной скорости.
		/// </summary>
		/// <param name="deltaTimeType"></param>
		/// <returns></returns>
		public static float GetDeltaTime(DeltaTimeType deltaTimeType)
		{
			switch (deltaTimeType)
			{
				case DeltaTimeType.Animation:
					// The unscaled delta keeps Unity's Time.timeScale out, and unknown kinds fall
					// back to it below.
					return Time.unscaledDeltaTime * (float)AnimationScale;
				case DeltaTimeType.Game:
					return Time.unscaledDeltaTime * (float)GameScale;
				case DeltaTimeType.Unscaled:
				default:
					return Time.unscaledDeltaTime;
			}
		}

		/// <summary>
		/// Преобразует <paramref name="seconds"/> в <see cref="DateTime"/>.
		/// </summary>
		/// <param name="seconds"></param>
		/// <returns></returns>
		public static DateTime ToUtc(double seconds)
		{
			return ToUtc_internal(seconds);
		}

		/// <summary>
		/// Конвертирует локальное время в формате yyyyMMddHHmmss в UTC время в секундах.
		/// </summary>
		/// <param name="ymdhms"></param>
		/// <returns></returns>
		public static long ConvertYMDhmsToUtc(string ymdhms)
		{
			try
			{
				var y = int.Parse(ymdhms.Substring(0, 4));
				var M = int.Parse(ymdhms.Substring(4, 2));
				var d = int.Parse(ymdhms.Substring(6, 2));
				var h = int.Parse(ymdhms.Substring(8, 2));
				var m = int.Parse(ymdhms.Substring(10, 2));
				var s = int.Parse(ymdhms.Substring(12, 2));

				var dt = new DateTime(y, M, d, h, m, s, DateTimeKind.Local).ToUniversalTime();
				// Whole seconds since 0001-01-01, the same origin as UtcNow; the date is read in
				// the device time zone.
				return dt.Ticks / TimeSpan.TicksPerSecond;
			}
			catch (Exception ex)
			{
				Debug.LogWarning(string.Format("Unable to parse ymdhms format {0}: {1}.", ymdhms, ex));
				// Null, short, non-numeric or invalid dates all end here and give 0; characters
				// after the fourteenth are ignored.
				return 0;
			}
		}

		#endregion

		#region Private functions

		/// <summary>
		/// Order matters: BaseTime must be taken as the game time at fromTicks under the old scale
		/// before StartTicks and GameScale change, so game time carries on without a jump.
		/// </summary>
		static void SetGameScale(double scale, long fromTicks)
		{
			// Устанавливаем базу для BaseTime значением игрового времени на момент fromTicks.
			BaseTime += (long)((fromTicks - StartTicks) * GameScale);

			// Устанавливаем начало для расчета прошедшего времени на момент fromTicks
			StartTicks = fromTicks;

			// Устанавливаем скорость игрового времени.
			GameScale = scale;
		}

		static void SetAnimationScale(double scale)
		{
			AnimationScale = scale;
		}

		static DateTime ToUtc_internal(double seconds)
		{
			// Seconds times 1e7, minus BaseTime, plus StartTicks give DateTime ticks; ticks
			// outside the DateTime range make the constructor throw.
			var ticks = (long)(seconds * 1e+7 - BaseTime + StartTicks);
			return new DateTime(ticks);
		}

		#endregion
	}
}
