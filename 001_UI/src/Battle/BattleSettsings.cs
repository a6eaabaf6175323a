/*
 * Carries one battle's settings: its play type, which decides whether it can be skipped, the scene
 * root to return to, and the switch-back callbacks.
 */
using UnityEngine;

namespace Battle
{
	public class BattleSettsings
	{
		private GameObject _prevScene;

		private PlayType _type;

		public BattleSettsings(PlayType type)
		{
			Type = type;
		}

		public GameObject PrevScene
		{
			get
			{
				// When unset, this falls back to the root of Navigation.Instance, or returns null
				// if there is none; a set value is swapped for its root on each read.
				if (_prevScene == null)
				{
					if (Navigation.Instance != null)
					{
						_prevScene = Navigation.Instance.gameObject.transform.root.gameObject;
					}
				}
				else
				{
					_prevScene = _prevScene.transform.root.gameObject;
				}
				return _prevScene;
			}
			set
			{
				_prevScene = value;
			}
		}

		public PlayType Type
		{
			get
			{
				return _type;
			}
			set
			{
				_type = value;
				// Only Episode and Replay can be skipped; assigning any other type clears the
				// flag.
				IsSkippable = _type == PlayType.Episode || _type == PlayType.Replay;
			}
		}

		public bool IsSkippable
		{
			get;
			set;
		}

		public BattleLoader.OnBattleComplete OnStartSwitchBack
		{
			get;
			set;
		}

		public BattleLoader.OnBattleComplete OnFinishSwitchBack
		{
			get;
			set;
		}
	}
}
