/*
 * Builds a quest tree from a JSON resource embedded in the assembly, restores each node's saved
 * flags and progress offset from game storage, and polls quest progress once a second. Awake must
 * run first: it creates the "quests" root, each quest under it, and one level child for each entry
 * of the quest's "levels" list. Start begins the polling coroutine, which updates every quest
 * through Statistic and raises the active-change event. Achieved and claimed changes on any node
 * are saved first and then passed on through the tree's own events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXBERO.Core;
using IXBERO.Storage;
using LanvoRix;
using UnityEngine;

namespace Engine.DependencyTree
{
    /// <summary>
    /// The game's quests (Quests.json, shipped with the game), the children of "quests", their
    /// progress followed every second
    /// from the game's statistics, and what is achieved and claimed, saved in the game storage.
    /// </summary>
    public class DependencyTree : SingletonMonobehaviour<DependencyTree>
    {
        /// <summary>
        /// Every node's saved entry sits in one storage dictionary under this key, keyed in turn by
        /// node identifier, and holds the three inner keys below.
        /// </summary>
        private const string StorageKey = "DependencyTree";
        private const string AchievedKey = "achieved";
        private const string ClaimedKey = "claimed";
        private const string OffsetKey = "offset";

        public delegate void DependencyChangedEventHandler(Dependency dependency, bool value);

        public event DependencyChangedEventHandler DependencyAchievedChangedEvent;
        public event DependencyChangedEventHandler DependencyActiveChangedEvent;
        public event DependencyChangedEventHandler DependencyRewardClaimedEvent;

        /// <summary>
        /// Holds every node by identifier, whether root, quest or level; a later node with the same
        /// identifier replaces an earlier one.
        /// </summary>
        private readonly Dictionary<string, Dependency> _dependencies = new Dictionary<string, Dependency>();
        /// <summary>
        /// Last seen IsActive of each quest, so UpdateProgress raises the event only on a change
        /// and never on a quest's first poll.
        /// </summary>
        private readonly Dictionary<Dependency, bool> _active = new Dictionary<Dependency, bool>();

        /// <summary>
        /// Throws until Awake has added the "quests" root.
        /// </summary>
        public List<Dependency> Quests { get { return _dependencies["quests"].Children; } }

        /// <summary>
        /// The quests marked daily in the data.
        /// </summary>
        public List<Dependency> DailyQuests { get; private set; }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown identifier.
        /// </summary>
        public Dependency this[string identifier]
        {
            get { return _dependencies[identifier]; }
        }

        protected override void Awake()
        {
            base.Awake();
            _dependencies["quests"] = new Dependency("quests", null);
            DailyQuests = new List<Dependency>();
            Dictionary<string, object> data;
            // The resource must exist: a missing resource gives a null stream, and the
            // StreamReader constructor throws on it.
            using (var reader = new StreamReader(GetType().Assembly.GetManifestResourceStream("Quests.json")))
                data = (Dictionary<string, object>)MiniJSON.Json.Deserialize(reader.ReadToEnd());
            foreach (Dictionary<string, object> questData in (List<object>)data["quests"])
            {
                var quest = Create((string)questData["id"], _dependencies["quests"], questData);
                quest.SpriteName = questData.GetString("sprite", null);
                // Requirements are looked up in _dependencies, so a required identifier must
                // belong to a quest or level created earlier in the file; a later or unknown one
                // throws.
                foreach (var required in (List<object>)questData.Get("requires", (object)new List<object>()))
                    quest.Requirements.Add(_dependencies[(string)required]);
                var levels = (List<object>)questData["levels"];
                for (int i = 0; i < levels.Count; i++)
                {
                    var levelData = (Dictionary<string, object>)levels[i];
                    // Level identifiers are 1-based: the first entry of a quest "build" becomes
                    // "build_1".
                    var level = Create(quest.Identifier + "_" + (i + 1), quest, levelData);
                    level.Statistic = (string)levelData["statistic"];
                    // A level with no target needs 1, and a missing valueModifier defaults to 1.
                    level.ProgressMaximumValue = levelData.GetInt("target", 1);
                    level.ValueModifier = Convert.ToSingle(levelData.Get("valueModifier", (object)1d));
                    quest.Children.Add(level);
                }
                Quests.Add(quest);
                // Daily is opt-in; quests without the flag appear only in Quests.
                if (questData.GetBoolean("daily", false))
                    DailyQuests.Add(quest);
            }
        }

        private void Start()
        {
            // Polling starts in Start, after every Awake has run, and stops when this object goes
            // away.
            StartCoroutine(UpdateRoutine());
        }

        /// <summary>
        /// The value of a statistic: the player's level, the count of a building ("Buildings:House"),
        /// or a value of the game's stats.
        /// </summary>
        public static int Statistic(string name)
        {
            // The prefix is cut off before counting, so "Buildings:House" asks NumberOf for
            // "House"; any other name goes to GetValue with 0 passed along.
            if (name == "Level")
                return PELNEZAGameState.Instance.Level;
            if (name.StartsWith("Buildings:"))
                return PELNEZAGameStats.Instance.NumberOf(name.Substring("Buildings:".Length));
            return PELNEZAGameStats.Instance.GetValue(name, 0);
        }

        /// <summary>
        /// Starts the quest over: nothing achieved or claimed, its levels counting from now.
        /// </summary>
        public void Restart(Dependency quest)
        {
            // Resets the levels first and the quest itself last, saving each one.
            foreach (var dependency in quest.Children.Concat(new[] { quest }))
            {
                dependency.IsAchieved = false;
                dependency.RewardClaimed = false;
                // The offset becomes the statistic's current value, for example 12 when 12 houses
                // exist; nodes without a statistic, such as the quest itself, get 0.
                dependency.ProgressOffset = dependency.Statistic != null ? Statistic(dependency.Statistic) : 0;
                dependency.ProgressValue = 0;
                Save(dependency);
            }
        }

        public void UpdateProgress()
        {
            foreach (var quest in Quests)
            {
                // Statistic is passed as a method group, so each quest reads its values through
                // it.
                quest.Update(Statistic);
                bool active = quest.IsActive;
                bool wasActive;
                // TryGetValue fails on a quest's first poll, so that value is only recorded; after
                // that the event fires only when IsActive flips.
                if (_active.TryGetValue(quest, out wasActive) && wasActive != active && DependencyActiveChangedEvent != null)
                    DependencyActiveChangedEvent(quest, active);
                _active[quest] = active;
            }
        }

        private IEnumerator UpdateRoutine()
        {
            while (true)
            {
                UpdateProgress();
                // One poll per second of scaled time, since WaitForSeconds follows Time.timeScale.
                yield return new WaitForSeconds(1f);
            }
        }

        private Dependency Create(string identifier, Dependency parent, Dictionary<string, object> data)
        {
            var dependency = new Dependency(identifier, parent);
            dependency.Title = data.GetString("title", null);
            dependency.TitleSingular = data.GetString("titleSingular", null);
            dependency.TitlePlural = data.GetString("titlePlural", null);
            // Each reward entry adds one currency, so {"Cash": 100, "Gold": 2} sums two Currencies
            // values; a missing reward adds nothing.
            foreach (var pair in (Dictionary<string, object>)data.Get("reward", (object)new Dictionary<string, object>()))
                dependency.Reward += new Currencies(pair.Key, Convert.ToDecimal(pair.Value));
            // A node with no saved entry keeps the defaults of a new Dependency; a saved node gets
            // its flags and offset back before the handlers are hooked up, so restoring them
            // raises no tree events.
            var saved = Storage.Get(StorageLifecycle.Game).GetDictionary(StorageKey).Get(identifier, (object)null) as Dictionary<string, object>;
            if (saved != null)
            {
                dependency.IsAchieved = saved.GetBoolean(AchievedKey, false);
                dependency.RewardClaimed = saved.GetBoolean(ClaimedKey, false);
                dependency.ProgressOffset = saved.GetInt(OffsetKey, 0);
            }
            // Both Dependency events go through Changed, which saves before it notifies.
            dependency.AchievedChangedEvent += (d, achieved) => Changed(d, achieved, DependencyAchievedChangedEvent);
            dependency.RewardClaimedChangedEvent += (d, claimed) => Changed(d, claimed, DependencyRewardClaimedEvent);
            _dependencies[identifier] = dependency;
            return dependency;
        }

        private void Changed(Dependency dependency, bool value, DependencyChangedEventHandler handler)
        {
            // Saving before the handler runs means listeners that read storage see the new state.
            Save(dependency);
            if (handler != null)
                handler(dependency, value);
        }

        private void Save(Dependency dependency)
        {
            // Replaces the node's whole entry each time with only the two flags and the offset;
            // the offset is stored as a long and read back with GetInt in Create.
            Storage.Get(StorageLifecycle.Game).GetDictionary(StorageKey)[dependency.Identifier] = new Dictionary<string, object>
            {
                { AchievedKey, dependency.IsAchieved }, { ClaimedKey, dependency.RewardClaimed }, { OffsetKey, (long)dependency.ProgressOffset }
            };
        }
    }
}
