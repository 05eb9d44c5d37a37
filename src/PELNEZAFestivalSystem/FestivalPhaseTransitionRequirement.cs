using PELNEZA;

namespace PELNEZAFestivalSystem
{
    /// <summary>
    /// One condition of a phase transition. It is saved with the base key of its balance entry, by
    /// which the requirement factory finds its properties again on load.
    /// </summary>
    public abstract class FestivalPhaseTransitionRequirement : ICanSerialize
    {
        public const string RequirementBaseKey = "RequirementBaseKey";

        public delegate void RequirementCompletionChangedEventHandler(FestivalPhaseTransitionRequirement requirement);

        public event RequirementCompletionChangedEventHandler RequirementCompletionChangedEvent;

        private readonly FestivalPhaseTransitionRequirementProperties _properties;

        protected StorageDictionary _storage;

        protected FestivalPhaseTransitionRequirement(FestivalPhaseTransitionRequirementProperties properties, FestivalPhase festivalPhase)
        {
            _properties = properties;
            FestivalPhase = festivalPhase;
        }

        protected FestivalPhaseTransitionRequirement(StorageDictionary storage, FestivalPhaseTransitionRequirementProperties properties)
        {
            _storage = storage;
            _properties = properties;
        }

        public abstract bool IsCompleted { get; }

        /// <summary>
        /// The balance type of the requirement's properties, which the factory switches on.
        /// </summary>
        public string PropertiesType
        {
            get { return _properties.Type; }
        }

        protected FestivalPhase FestivalPhase { get; private set; }

        protected void FireRequirementCompletionChangedEvent()
        {
            if (RequirementCompletionChangedEvent != null)
                RequirementCompletionChangedEvent(this);
        }

        public virtual StorageDictionary Serialize()
        {
            if (_storage == null)
                _storage = new StorageDictionary();
            _storage.Set(RequirementBaseKey, _properties.BaseKey);
            return _storage;
        }

        public virtual void ResolveDependencies(Festival festival, FestivalPhase festivalPhase)
        {
            FestivalPhase = festivalPhase;
        }
    }
}
