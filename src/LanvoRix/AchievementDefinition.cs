/*
 * Describes one achievement as an ordered list of level thresholds and keeps its progress in a
 * state dictionary that holds the level, the value and a shown flag. Load must run before any
 * state accessor, because it creates or binds that dictionary. Set and Add update the value,
 * advance the level past every threshold reached and report each change to the parent
 * AchievementManager. The manager then reorders its list using CompareTo.
 */
using UnityEngine;
using System.Collections.Generic;
using IXBERO.Core;
using IXBERO.Storage;
using System.Linq;
using System;


namespace LanvoRix
{
    [System.Serializable]
    public class AchievementDefinition: IComparable<AchievementDefinition>
    {
        public string Key;
        public string SpriteName;
        public string TitleSingular;
        public string TitlePlural;
        public int Priority;
        /// <summary>
        /// Divisor applied to Value for display in ScaledValue and ScaledTarget. Zero turns the
        /// scaling off.
        /// </summary>
        public int ValueModifier = 1;
        
        public List<AchievementLevel> Levels = new List<AchievementLevel>();
        
        /// <summary>
        /// The manager that receives change notifications. Notifications are skipped while it is
        /// null, but IsActive needs it set.
        /// </summary>
        private AchievementManager parent;
        public AchievementManager Parent
        {
            get { return parent; }
            set {
                parent = value;
            }
        }

        /// <summary>
        /// Level is the index of the next unreached level, so a level equal to Levels.Count means
        /// every level is complete.
        /// </summary>
        private Dictionary<string, object> state;
        private const string LevelKey = "Level";
        private const string ValueKey = "Value";
        private const string ShownKey = "Shown";

        public float Progress
        {
            get
            {
                int level = this.Level;
                int value = this.Value;
                if (Levels.Count == 0) return 0;
                if (level >= Levels.Count) return 1;
                // Example: with thresholds 10 and 50, level 1 and value 20, the result is 20 / 50
                // = 0.4. At level 2 the result is 1.
                return (float)value / Levels[level].Value;
            }
        }

        public int Level
        {
            // Convert.ToInt32 accepts any boxed numeric type, not only int.
            get { return Convert.ToInt32(state[LevelKey]); }
        }

        public int Value
        {
            get { return Convert.ToInt32(state[ValueKey]); }
        }

        public float ScaledValue
        {
            get
            {
                if (this.ValueModifier == 0)
                    return Convert.ToInt32(state[ValueKey]);
                // Example: a value of 250 with ValueModifier 100 gives 2.5.
                return Convert.ToInt32(state[ValueKey]) / (float)this.ValueModifier;
            }
        }

        public bool Shown
        {
            get { return (bool)state[ShownKey]; }
            set
            {
                // The parent is told only when the flag actually changes.
                if (value != this.Shown)
                {
                    state[ShownKey] = value;
                    if (parent != null)
                        parent.OnAchievementShownChanged(this);
                }
            }
        }


        public AchievementLevel NextLevel
        {
            get
            {
                int level = this.Level;
                if (Levels.Count == 0) return null;
                // Once the achievement is complete, the last level is returned rather than null.
                if (level >= Levels.Count) return Levels[Levels.Count - 1];
                return Levels[level];
            }
        }


        public bool Completed
        {
            get { return this.Level >= Levels.Count; }
        }

        public bool IsActive
        {
            get { return parent.IsActiveAchievement(this); }
        }

        public void Set(int value)
        {
            if (!this.IsActive) return;
            int oldValue = this.Value;
            if (value == oldValue) return;
            state[ValueKey] = value;

            bool shownCleared = false;
            // One call can pass several thresholds. With thresholds 10, 50 and 100, level 0 and
            // Set(60), the level goes from 0 to 1 and from 1 to 2, then stops at 100. That raises
            // two level events before the single value event.
            while (Level < Levels.Count && Value >= Levels[Level].Value)
            {
                int oldLevel = this.Level;
                int newLevel = oldLevel + 1;
                state[LevelKey] = newLevel;
                
                // Reaching a level hides the achievement again. The shown event is held back until
                // after the value event.
                if (this.Shown)
                {
                    shownCleared = true;
                    state[ShownKey] = false;
                }
                
                if (parent != null)
                    parent.OnAchievementLevelChanged(this, oldLevel, newLevel);
            }
            if (parent != null)
            {
                parent.OnAchievementValueChanged(this, oldValue, this.Value);
                if (shownCleared)
                    parent.OnAchievementShownChanged(this);
            }
        }

        public void Add(int value)
        {
            this.Set(this.Value + value);
        }


        public float ScaledTarget(int level)
        {
            // Past the last level, the target falls back to the current scaled value.
            if (this.ValueModifier == 0 || level >= this.Levels.Count)
                return this.ScaledValue;
            return Levels[level].Value / (float)this.ValueModifier;
        }
        

        public void Load(Dictionary<string, object> states)
        {
            // An existing entry under Key is shared, so later writes go straight into the storage
            // dictionary. A missing entry is created and registered there. Without states or a
            // Key, the state is private and is not written to storage.
            if (states != null && !string.IsNullOrEmpty(Key))
            {
                if (states.ContainsKey(Key))
                {
                    state = (Dictionary<string, object>)states[Key];
                }
                else
                {
                    state = new Dictionary<string, object>();
                    states[Key] = state;
                }
            }
            else
            {
                state = new Dictionary<string, object>();
            }
            // Missing entries default to level 0, value 0 and not shown.
            if (!state.ContainsKey(LevelKey))
                state[LevelKey] = 0;
            if (!state.ContainsKey(ValueKey))
                state[ValueKey] = 0;
            if (!state.ContainsKey(ShownKey))
                state[ShownKey] = false;
        }


        public void ImportValues(int givenLevel, int value, bool shown)
        {
            int level;
            // The level is recomputed as the index of the first threshold above value: thresholds
            // 10 and 50 with value 30 give level 1. Unlike Set, this fires no events and does not
            // check IsActive.
            for (level = 0; level < Levels.Count; level++)
                if (value < Levels[level].Value)
                    break;
            if (level != givenLevel)
            {
                Debug.LogWarning(string.Format(
                    "Correcting level of {0} from {1} to {2} (value is {3}, shown is {4})",
                    this.Key, givenLevel, level, value, shown));
            }
            state[LevelKey] = level;
            state[ValueKey] = value;
            state[ShownKey] = shown;
        }


        /// <summary>
        /// Each field that changes raises its own event, in the order level, value, shown.
        /// </summary>
        public void Reset()
        {
            if (this.Level != 0)
            {
                int oldLevel = this.Level;
                int newLevel = 0;
                state[LevelKey] = newLevel;
                if (parent != null)
                    parent.OnAchievementLevelChanged(this, oldLevel, newLevel);
            }
            if (this.Value != 0)
            {
                int oldValue = this.Value;
                int newValue = 0;
                state[ValueKey] = newValue;
                if (parent != null)
                    parent.OnAchievementValueChanged(this, oldValue, newValue);
            }
            if (this.Shown)
            {
                state[ShownKey] = false;
                if (parent != null)
                    parent.OnAchievementShownChanged(this);
            }
        }

        public AchievementLevel GetLevel(int level)
        {
            if (level < 0 || level >= Levels.Count) return null;
            return Levels[level];
        }

        public int CompareTo(AchievementDefinition other)
        {
            // A negative result sorts this achievement first. Unfinished achievements come before
            // completed ones, then higher Priority, higher Progress and higher Level, then Key
            // order, with a null Key last.
            if (other == null) return -1;
            if (other == this) return 0;
            if (this.Completed)
            {
                if (!other.Completed) return 1;
            }
            else
            {
                if (other.Completed) return -1;
            }
            if (this.Priority > other.Priority) return -1;
            if (this.Priority < other.Priority) return 1;
            if (this.Progress > other.Progress) return -1;
            if (this.Progress < other.Progress) return 1;
            if (this.Level > other.Level) return -1;
            if (this.Level < other.Level) return 1;
            if (this.Key == null)
            {
                if (other.Key == null) return 0;
                else return 1;
            }
            else
            {
                if (other.Key == null) return -1;
                else return this.Key.CompareTo(other.Key);
            }
        }
    }
}
