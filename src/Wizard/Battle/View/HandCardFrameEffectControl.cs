/*
 * Drives the particle frame effect on a hand card. Show activates the root and resolves the effect
 * type, using the supplied function when NULL is passed. Only when that type differs from the last
 * one shown does it recolour the particles and set their speed from a table indexed by the enum
 * value. Hide only deactivates the root and leaves CurrentFrameEffectType as it was, so showing
 * the same type after Hide skips the setup. ToStrFrameEffect is a separate static parser for
 * comma-separated effect names.
 */
using System;
using UnityEngine;

namespace Wizard.Battle.View
{
	/// <summary>
	/// 手札カードのフレームエフェクト
	/// </summary>
	public class HandCardFrameEffectControl
	{
		/// <summary> カードのフレームエフェクトデータ </summary>
		private struct FrameEffectData
		{
			/// <summary> フレームの色 </summary>
			public Color _col;
			/// <summary> 再生速度 </summary>
			public float _speed;

			/// <summary>
			/// コンストラクタ
			/// </summary>
			/// <param name="col">フレームの色</param>
			/// <param name="speed">再生速度</param>
			public FrameEffectData( Color col, float speed )
			{
				_col = col;
				_speed = speed;
			}
		}

		/// <summary> 通常の再生速度 </summary>
		private const float FRAME_PLAYBACK_SPEED_NORMAL = 0.5f;
		/// <summary> 効果付きの再生速度 </summary>
		private const float FRAME_PLAYBACK_SPEED_ADDED_EFFECT = 1f;

		/// <summary> フレームエフェクトを取得する関数 </summary>
		private Func<HandCardFrameEffectType> _funcGetFrameEffectType;

		/// <summary> コンストラクタ </summary>
		/// <param name="func">フレームエフェクトを取得する関数</param>
		public HandCardFrameEffectControl( Func<HandCardFrameEffectType> func )
		{
			_funcGetFrameEffectType = func;
		}

		/// <summary>
		/// 表示
		/// </summary>
		/// <param name="root">オブジェクトのルート.</param>
		/// <param name="type">フレームエフェクトのタイプ.(行使可能はNULLを指定すると渡したFunction内のEnumが選択されます）</param>
		public void Show( GameObject root, HandCardFrameEffectType type = HandCardFrameEffectType.NULL)
		{
			if( !root.activeInHierarchy )root.SetActive( true );

			// タイプが省略された場合は渡されたFunctionのタイプで再生
			if (HandCardFrameEffectType.NULL == type)
			{
				type = _funcGetFrameEffectType();
			}

			// The cached type is updated before setup runs, even when the type has no table entry
			// and setup does nothing.
			if( CurrentFrameEffectType != type )
			{
				CurrentFrameEffectType = type;
				InitializeParticle( root, type );
			}
		}

		/// <summary>
		/// 非表示
		/// </summary>
		/// <param name="root">オブジェクトのルート.</param>
		public void Hide( GameObject root )
		{
			root.SetActive( false );
		}

		/// <summary>
		/// 現在のフレームエフェクトタイプ
		/// </summary>
		public HandCardFrameEffectType CurrentFrameEffectType { get; private set; } = HandCardFrameEffectType.NULL;

		/// <summary>
		/// Looked up by the enum's integer value, so the entry order must follow the
		/// HandCardFrameEffectType declaration.
		/// </summary>
		private static readonly FrameEffectData[] FRAME_EFFECT_DATA = new FrameEffectData[]
		{
			new FrameEffectData( Global.FRAME_COLOR_CAN_ACT, 0.5f ),
			new FrameEffectData( Global.FRAME_COLOR_SKILL_YELLOW, 1.0f ),
			new FrameEffectData( Global.FRAME_COLOR_SKILL_LIGHT_BLUE, 1.0f ),
			new FrameEffectData( Global.FRAME_COLOR_SELECTABLE, 0.5f ),
			new FrameEffectData( Global.FRAME_COLOR_FUSION_METAMORPHOSE, 0.5f ),
		};

		/// <summary>
		/// フレームエフェクトをセットアップする
		/// </summary>
		private void InitializeParticle( GameObject root, HandCardFrameEffectType type )
		{
			// Any type whose integer value is negative or 5 or more leaves the particles as they
			// were.
			if( (int)type < 0 || (int)type >= FRAME_EFFECT_DATA.Length ) return;

			int index = (int)type;
			Color col = FRAME_EFFECT_DATA[index]._col;
			float speed = FRAME_EFFECT_DATA[index]._speed;

			MotionUtils.ChangeParticleSystemColor( root , col , particleSystem => {
				var main = particleSystem.main;
				main.simulationSpeed = speed;
			});
		}

		/// <summary>Strから再生させたいFrameEffectを再生</summary>
		/// <param name="str">文字列.</param>
		public static HandCardFrameEffectType[] ToStrFrameEffect( string str )
		{
			if( string.IsNullOrEmpty( str ) ) {
				return new HandCardFrameEffectType[0];
			}

			var strs = str.Split(',');
			var d = new HandCardFrameEffectType[strs.Length];
			for ( int i = 0 , iMax = strs.Length; i < iMax ; i++ ) {
				// Each token is trimmed before parsing, with NONE passed as the fallback; the
				// array has one slot per comma-separated token, so "a, b" gives two.
				d[i] = global::SkillFilterCreator.ParseEnum<HandCardFrameEffectType>( strs[i].Trim() , HandCardFrameEffectType.NONE );
			}

			return d;
		}
	}
}
