/*
 * Holds one fighter's battle state, read from a server dictionary: id, level, NPC flag and hit
 * points. FullHp is the starting HP. Assigning Dots applies each HP-changing dot to Hp at once,
 * and the Hp setter caps the result at FullHp.
 */
using System.Collections;
using System.Collections.Generic;

namespace DataObj
{
	public class Battler
	{
		private int _hp;
		private List<Dot> _dots;

		public enum BattlerType
		{
			Player,
			Enemy
		}

		public Battler(IDictionary battler, BattlerType type)
		{
			HeroId = Common.IDictionaryExtention.GetValue<int>(battler, "heroId");
			Level = Common.IDictionaryExtention.GetValue<int>(battler, "level");
			IsNpc = Common.IDictionaryExtention.GetValue<bool>(battler, "isNPC");
			FullHp = _hp = Common.IDictionaryExtention.GetValue<int>(battler, "hp");
			Type = type;
			AffectByNewDot = true;
			AffectByCritical = false;
		}

		public int HeroId { get; private set; }

		public int Level { get; private set; }

		public bool IsNpc { get; private set; }

		public BattlerType Type { get; private set; }

		public int FullHp { get; private set; }

		public int Hp
		{
			get
			{
				return _hp;
			}

			set
			{
				// Values are capped at FullHp but have no lower bound, so Hp can drop below zero,
				// and IsLive treats that as dead. For example, with FullHp 100, setting 130 stores
				// 100.
				_hp = value > FullHp ? FullHp : value;
			}
		}

		public bool IsLive
		{
			get
			{
				return _hp > 0;
			}
		}

		public bool AffectByNewDot { get; set; }

		public bool AffectByCritical { get; set; }

		public List<Dot> Dots
		{
			get
			{
				return _dots;
			}

			set
			{
				_dots = value;
				if (_dots == null)
				{
					return;
				}

				// Dot values are added each time the list is assigned. For example, a dot of -20
				// on Hp 50 gives 30.
				foreach (Dot dot in Dots)
				{
					if (dot.Type == Dot.DotType.HpUp || dot.Type == Dot.DotType.HpDown)
					{
						Hp += dot.Value;
					}
				}
			}
		}
	}
}
