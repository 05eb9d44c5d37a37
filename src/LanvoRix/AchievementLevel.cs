/*
 * One level of an achievement: the Value the achievement must reach and the Reward, which defaults
 * to Currencies.Zero.
 */
using UnityEngine;
using System;
using IXBERO.Core;
using IXBERO.Storage;

namespace LanvoRix
{
    [System.Serializable]
    public class AchievementLevel
    {
        public int Value;
        public Currencies Reward = Currencies.Zero;


        public AchievementLevel()
        {
        }

        public AchievementLevel(int value, Currencies reward)
        {
            Value = value;
            Reward = reward;
        }
    }
}
