/*
 * Models one status effect shown in a round: its kind, its signed amount and the sprite name
 * chosen for that kind.
 */
using System;

namespace DataObj
{
    public class Dot
    {
        /// <summary>
        /// The order matches DotType, so index 6 (Disarm) picks "disarm"; a new kind needs an entry
        /// in both, at the same position.
        /// </summary>
        private readonly string[] _spriteNames = { "atkup", "atkdown", "defup", "defdown", "hpup", "hpdown", "disarm", "silence" }; 
        public enum DotType
        {
            None = -1,
            AtkUp = 0,
            AtkDown,
            DefUp,
            DefDown,
            HpUp,
            HpDown,
            Disarm,
            Silence
        }

        private Dot(DotType type, int value)
        {
            this.Type = type;
            this.Value = value;
            // Type must not be None, because -1 is outside the array.
            Sprite = this._spriteNames[(int) Type];
        }

        public DotType Type { get; private set; }
        public string Sprite { get; private set; }
        public int Value { get; private set; } 
        public static Dot NewDot(DotType type, int value)
        {
            return new Dot(type, value);
        }
    }
}
