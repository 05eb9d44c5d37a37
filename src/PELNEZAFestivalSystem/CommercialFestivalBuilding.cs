using System;
using System.Collections.Generic;
using LanvoRix;
using PELNEZA.Translation;
using PELNEZAEnums;

namespace PELNEZAFestivalSystem
{
    /// <summary>
    /// A commercial building: it employs people and makes a profit each cycle.
    /// </summary>
    public class CommercialFestivalBuilding : PELNEZABuilding
    {
        public int maxEmployeesBaseValue = 5;
        public int employeesPerLevel = 2;
        public Currencies baseProfitCurrencies = new Currencies("Cash", 50) + new Currencies("XP", 2);
        public float profitTime = 60;

        public override IList<BuildingProperty> ShownProperties
        {
            get { return new[] { BuildingProperty.Employees, BuildingProperty.Profit, BuildingProperty.ProfitXp, BuildingProperty.TimeUntilProfit }; }
        }

        public int MaxEmployeesBaseValue { get { return maxEmployeesBaseValue; } }

        public int MaxEmployees
        {
            get
            {
                if (!Activated)
                    return 0;
                long employees = maxEmployeesBaseValue;
                for (int level = 2; level <= CurrentLevel; level++)
                    employees += CalcUpgradeJobs(level);
                return (int)employees;
            }
        }

        /// <summary>
        /// The jobs are filled once the building is built.
        /// </summary>
        public int Employees { get { return IsConstructed ? MaxEmployees : 0; } }

        /// <summary>
        /// The jobs that reaching the level adds.
        /// </summary>
        public long CalcUpgradeJobs(int level)
        {
            return level > 1 && level <= maximumLevel ? employeesPerLevel : 0;
        }

        public float ProfitTime { get { return profitTime; } }

        public ILocalizedString ProfitTimeLeftString
        {
            get { return Localization.TimeSpan(TimeSpan.FromSeconds(Math.Ceiling(GetProfitBehaviour<CommercialProfitBehaviour>().ProfitTimeLeft)), true); }
        }

        public T GetProfitBehaviour<T>() where T : ProfitBehaviour
        {
            return GetComponent<T>();
        }

        protected override void Awake()
        {
            base.Awake();
            if (GetComponent<CommercialProfitBehaviour>() == null)
                gameObject.AddComponent<CommercialProfitBehaviour>();
        }

        protected override void OnConstructionCompleted()
        {
            base.OnConstructionCompleted();
            GetProfitBehaviour<CommercialProfitBehaviour>().StartCycle();
        }
    }
}
