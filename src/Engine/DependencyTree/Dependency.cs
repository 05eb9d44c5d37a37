using System;
using System.Collections.Generic;
using System.Linq;
using LanvoRix;
using PELNEZA.Translation;

namespace Engine.DependencyTree
{
    /// <summary>
    /// A goal of the game. A quest has levels as its children and is achieved with the last of them;
    /// a level is achieved when the game's statistic it follows reaches its target. An achieved
    /// goal's reward is claimed once.
    /// </summary>
    public class Dependency
    {
        public delegate void AchievedChangedEventHandler(Dependency dependency, bool achieved);
        public delegate void ProgressValueChangedEventHandler(Dependency dependency, int progress);

        public event AchievedChangedEventHandler AchievedChangedEvent;
        public event AchievedChangedEventHandler RewardClaimedChangedEvent;
        public event ProgressValueChangedEventHandler ProgressValueChangedEvent;

        private bool _achieved;
        private bool _rewardClaimed;
        private int _progress;

        public Dependency(string identifier, Dependency parent)
        {
            Identifier = identifier;
            Parent = parent;
            Children = new List<Dependency>();
            Requirements = new List<Dependency>();
            Reward = new Currencies();
            ValueModifier = 1f;
        }

        public string Identifier { get; private set; }
        public Dependency Parent { get; private set; }
        public List<Dependency> Children { get; private set; }

        /// <summary>
        /// The quests that must be done before this one is active.
        /// </summary>
        public List<Dependency> Requirements { get; private set; }

        public Currencies Reward { get; set; }
        public string SpriteName { get; set; }
        public string Title { get; set; }
        public string TitleSingular { get; set; }
        public string TitlePlural { get; set; }
        public bool IsQuantityTitle { get { return TitleSingular != null; } }
        public bool HasTitle { get { return Title != null || IsQuantityTitle; } }
        public ILocalizedString[] TitleArguments { get { return new[] { Localization.Integer((int)(ProgressMaximumValue / ValueModifier)) }; } }

        /// <summary>
        /// The statistic a level follows, its value when the count began, and its target.
        /// </summary>
        public string Statistic { get; set; }
        public int ProgressOffset { get; set; }
        public int ProgressMaximumValue { get; set; }
        public float ValueModifier { get; set; }

        public int ProgressValue
        {
            get { return _progress; }
            set
            {
                value = Math.Max(0, Math.Min(value, ProgressMaximumValue));
                if (value == _progress)
                    return;
                _progress = value;
                if (ProgressValueChangedEvent != null)
                    ProgressValueChangedEvent(this, value);
            }
        }

        /// <summary>
        /// A quest is active once the quests it requires are done and their rewards claimed.
        /// </summary>
        public bool IsActive
        {
            get { return Requirements.All(r => r.IsAchieved && r.RewardClaimed); }
        }

        public bool IsAchieved
        {
            get { return _achieved; }
            set
            {
                if (value == _achieved)
                    return;
                _achieved = value;
                if (AchievedChangedEvent != null)
                    AchievedChangedEvent(this, value);
            }
        }

        public bool RewardClaimed
        {
            get { return _rewardClaimed; }
            set
            {
                if (value == _rewardClaimed)
                    return;
                _rewardClaimed = value;
                if (RewardClaimedChangedEvent != null)
                    RewardClaimedChangedEvent(this, value);
            }
        }

        /// <summary>
        /// The first level that is not done with its reward claimed; null when all are.
        /// </summary>
        public Dependency GetFirstIncompleteChild()
        {
            return Children.FirstOrDefault(c => !c.IsAchieved || !c.RewardClaimed);
        }

        /// <summary>
        /// Follows the statistic's value: a level is achieved at its target, a quest with its last
        /// level. Each level counts once the one before it is claimed, so they are claimed in turn.
        /// </summary>
        public void Update(Func<string, int> statistic)
        {
            if (Children.Count == 0)
            {
                if (!IsAchieved)
                    ProgressValue = statistic(Statistic) - ProgressOffset;
                IsAchieved = IsAchieved || ProgressValue >= ProgressMaximumValue;
                return;
            }
            foreach (var child in Children)
            {
                child.Update(statistic);
                if (!child.RewardClaimed)
                    break;
            }
            IsAchieved = Children.All(c => c.IsAchieved);
        }
    }
}
