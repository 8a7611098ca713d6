/*
 * A serializable symbol definition with up to mcCapacity frequency and reward slots. Values are
 * parsed from comma-separated text, or a single frequency is copied into every slot.
 */
using Data;
using UnityEngine;

namespace BE
{
    [System.Serializable]
    public class Symbol
    {
        public SymbolType type;
        
        /// <summary>
        /// Strings with more than 10 comma-separated values throw IndexOutOfRangeException, and
        /// fewer leave the remaining slots at 0.
        /// </summary>
        public const int mcCapacity = 10;

        public bool         frequencyPerReel;
        public float[]      frequency        = new float[mcCapacity];
        public int[]        reward           = new int[mcCapacity];
        
        public Symbol(SymbolType _type, string _frequency, string _reward)
        {
            BaseSet(_type, _reward);
	        frequencyPerReel = true;

  	        // E.g. "1.5,2" sets frequency[0] to 1.5 and frequency[1] to 2, leaving the rest at 0.
  	        string[] as_Str = _frequency.Split(new char [] {','});
  	        for (int i = 0; i < as_Str.Length; ++i)
  	        {
  	            frequency[i] = float.Parse(as_Str[i]);
            }
        }

        public Symbol(SymbolType _type, float _frequency, string _reward)
        {
            BaseSet(_type, _reward);
            frequencyPerReel = false;
            for (int i = 0; i < frequency.Length; ++i)
            {
                 frequency[i] = _frequency;
            }
        }

        public float GetFrequency()
        {
            // Returns only slot 0, which represents every reel only when all slots hold the same
            // value.
            return frequency[0];
        }

        public void SetFrequency(float freq)
        {
            for (int i = 0; i < frequency.Length; ++i)
            {
                frequency[i] = freq;
            }
        }

        private void BaseSet(SymbolType _type, string _reward)
        {
            type = _type;

            string[] as_Str = _reward.Split(new char [] {','});
            for (int i = 0; i < as_Str.Length; ++i)
            {
                reward[i] = int.Parse(as_Str[i]);
            }
        }
        
		public bool IsWild()
		{
			// All three wild variants count as wild.
			return type == SymbolType.Wild || type == SymbolType.Wild2X || type == SymbolType.Wild3X;
		}
    }
}
