/*
 * Owns the achievement definitions and passes their changes on as events. Awake indexes them by
 * key, sets itself as each one's parent and loads each one's state from the game storage
 * dictionary under StorageKey. Start sorts them and starts a routine that checks active status
 * every five seconds. Definitions call the On methods, which raise events and move the changed
 * achievement within the sorted list. Reset sets the resetting flag so the per-achievement
 * reordering and applause are skipped, then sorts once.
 */
using UnityEngine;
using IXBERO.Core;
using IXBERO.Storage;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

namespace LanvoRix
{

    public class AchievementManager : MonoBehaviour
    {
        public string StorageKey = "Achievements";
        public List<AchievementDefinition> Achievements = new List<AchievementDefinition>();
        /// <summary>
        /// Achievements without a Key are left out. With a duplicate Key, the later achievement
        /// wins.
        /// </summary>
        protected Dictionary<string, AchievementDefinition> achievementsByKey;
        /// <summary>
        /// Holds the same objects as Achievements in CompareTo order. CheckOrdering keeps it
        /// current after each change.
        /// </summary>
        protected List<AchievementDefinition> sortedAchievements;

        protected bool resetting;
        
        /// <summary>
        /// The last IsActive result seen for each index of Achievements. Null means the next check
        /// records a fresh baseline without reporting changes.
        /// </summary>
        protected List<bool> achievementActive;


        public delegate void AchievementValueChangedHandler(AchievementDefinition achievement,
            int oldValue, int newValue);
        public event AchievementValueChangedHandler AchievementValueChanged;

        public delegate void AchievementLevelChangedHandler(AchievementDefinition achievement,
            int oldLevel, int newLevel);
        public event AchievementLevelChangedHandler AchievementLevelChanged;

        public delegate void AchievementShownChangedHandler(AchievementDefinition achievement);
        public event AchievementShownChangedHandler AchievementShownChanged;

        public delegate void AchievementOrderChangedHandler();
        public event AchievementOrderChangedHandler AchievementOrderChanged;

        public delegate void AchievementsActiveChangedHandler(IEnumerable<AchievementDefinition> changedAchievements);
        public event AchievementsActiveChangedHandler AchievementsActiveChanged;


        protected virtual void Awake()
        {
            if (Achievements == null)
                Achievements = new List<AchievementDefinition>();

            // One dictionary shared by all definitions. Each definition keeps its own
            // sub-dictionary in it under its Key.
            Dictionary<string, object> states = Storage.Get(StorageLifecycle.Game).GetDictionary(StorageKey);
            
            achievementsByKey = new Dictionary<string, AchievementDefinition>(Achievements.Count);
            sortedAchievements = new List<AchievementDefinition>();
            
            foreach (AchievementDefinition achievement in Achievements)
            {
                if (achievement.Key != null)
                    achievementsByKey[achievement.Key] = achievement;
                sortedAchievements.Add(achievement);
                achievement.Parent = this;
                achievement.Load(states);
            }
        }


        protected virtual void Start()
        {
            // CompareTo reads the state, which Awake has already loaded by this point.
            sortedAchievements.Sort();
            StartCoroutine(CheckActiveRoutine());
        }


        public List<AchievementDefinition> SortedAchievements
        {
            get { return sortedAchievements; }
        }


        public Dictionary<string, AchievementDefinition> AchievementsByKey
        {
            get { return achievementsByKey; }
        }


        public bool IsResetting
        {
            get { return resetting; }
        }


        public virtual void OnAchievementValueChanged(AchievementDefinition achievement,
            int oldValue, int newValue)
        {
            if (AchievementValueChanged != null)
                AchievementValueChanged(achievement, oldValue, newValue);
            if (!resetting)
                CheckOrdering(achievement);
        }


        public virtual void OnAchievementLevelChanged(AchievementDefinition achievement,
            int oldLevel, int newLevel)
        {
            if (AchievementLevelChanged != null)
                AchievementLevelChanged(achievement, oldLevel, newLevel);
            if (!resetting)
            {
                CheckOrdering(achievement);
                // Applause plays only when the level rises, and not during a reset.
                if (newLevel > oldLevel)
                {
                    PELNEZAAudioManager.Instance.PlayClip(PELNEZAEnums.Clip.Applause);
                }
            }
        }


        public virtual void OnAchievementShownChanged(AchievementDefinition achievement)
        {
            if (AchievementShownChanged != null)
                AchievementShownChanged(achievement);
        }


        public virtual void OnAchievementOrderChanged()
        {
            if (AchievementOrderChanged != null)
                AchievementOrderChanged();
        }


        public virtual bool IsActiveAchievement(AchievementDefinition achievement)
        {
            // Every achievement counts as active unless a subclass overrides this.
            return true;
        }


        protected virtual void CheckOrdering(AchievementDefinition achievement)
        {
            // The rest of the list is still sorted, so only this item is moved. It walks left
            // while it sorts before its neighbour, and walks right only if it did not move left.
            // Example: in A, B, C, if C now sorts before both, newIndex becomes 0 and the list
            // becomes C, A, B.
            int index = sortedAchievements.IndexOf(achievement);
            if (index < 0)
                return;
            int newIndex = index;
            while (newIndex > 0 &&
                achievement.CompareTo(sortedAchievements[newIndex - 1]) < 0)
                newIndex -= 1;
            if (newIndex == index)
                while (newIndex < sortedAchievements.Count - 1 &&
                    achievement.CompareTo(sortedAchievements[newIndex + 1]) > 0)
                    newIndex += 1;

            if (newIndex != index)
            {
                sortedAchievements.RemoveAt(index);
                sortedAchievements.Insert(newIndex, achievement);
                OnAchievementOrderChanged();
            }
        }


        protected virtual void CheckActive()
        {
            if (achievementActive == null)
                achievementActive = new List<bool>();
            List<AchievementDefinition> changedAchievements = new List<AchievementDefinition>();
            for (int i = 0; i < Achievements.Count; i++)
            {
                bool active = Achievements[i].IsActive;
                // The first pass only records the values and reports nothing.
                if (achievementActive.Count <= i)
                {
                    achievementActive.Add(active);
                }
                else if (active != achievementActive[i])
                {
                    achievementActive[i] = active;
                    changedAchievements.Add(Achievements[i]);
                }
            }
            // The event fires once with every achievement whose status changed in this pass.
            if (changedAchievements.Count > 0 && AchievementsActiveChanged != null)
                AchievementsActiveChanged(changedAchievements);

        }


        private IEnumerator CheckActiveRoutine()
        {
            while (true)
            {
                this.CheckActive();
                // Polls every five seconds for as long as the routine runs.
                yield return new WaitForSeconds(5);
            }
        }


        public virtual void Reset()
        {
            // Level, value and shown events still fire for each achievement during the reset. Only
            // reordering and applause are held back.
            resetting = true;
            foreach (AchievementDefinition achievement in Achievements)
                achievement.Reset();
            sortedAchievements.Sort();
            OnAchievementOrderChanged();
            // Clearing the cache makes the next CheckActive record a new baseline.
            achievementActive = null;
            resetting = false;
        }
    }
}
