using PELNEZA;

namespace PELNEZAFestivalSystem
{
    /// <summary>
    /// Something the player can do during a phase. It is saved with the base key of its balance
    /// entry, by which FestivalActivityFactory finds its properties again on load.
    /// </summary>
    public abstract class FestivalActivity : ICanSerialize, IResolveDependencies
    {
        public const string FestivalActivityBaseKey = "FestivalActivityBaseKey";

        private readonly FestivalActivityProperties _properties;

        protected StorageDictionary _storage;

        protected FestivalActivity(FestivalActivityProperties properties)
        {
            _properties = properties;
        }

        protected FestivalActivity(StorageDictionary storage, FestivalActivityProperties properties)
        {
            _storage = storage;
            _properties = properties;
        }

        public abstract FestivalActivityType Type { get; }

        /// <summary>
        /// The balance type of the activity's properties, which the factory switches on.
        /// </summary>
        public string PropertiesType
        {
            get { return _properties.Type; }
        }

        public virtual StorageDictionary Serialize()
        {
            if (_storage == null)
                _storage = new StorageDictionary();
            _storage.Set(FestivalActivityBaseKey, _properties.BaseKey);
            return _storage;
        }

        public virtual void ResolveDependencies(IDependencies dependencies)
        {
        }
    }
}
