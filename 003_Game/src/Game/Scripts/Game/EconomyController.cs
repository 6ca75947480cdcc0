/*
 * Turns per-frame delta times from the caller into two payout timers, energy and coin harvesting,
 * and reports the results through events. Inizialize must set both payout dates before any update
 * call. Every event is invoked without a null check, so each needs a subscriber first. Each update
 * checks whether its payout date has passed and then, about once per accumulated second, sends the
 * remaining time to listeners. Energy reschedules its own next date after paying, while harvesting
 * pays only while its date is due and relies on SetHarvestingUpdateDate to move that date forward.
 */
using System;
using Game.Scripts.Data;

namespace Game.Scripts.Game
{
    public class EconomyController
    {
        public event Action<TimeSpan> EnergyTimerTick;
        public event Action<TimeSpan> HarvestingTimerTick;
        public event Action<int> RewardEnergy;
        public event Action<double> RewardCoins;

        /// <summary>
        /// Seconds of accumulated delta time between two countdown events.
        /// </summary>
        private const float TIMER_TICK_STEP = 1f;

        private GameResourcesConfig _gameResourcesConfig;
        private VipSubscriptionConfig _vipSubscriptionConfig;

        private DateTime _harvestingNextPayOutDate;
        private DateTime _energyNextPayOutDate;

        private float _accumulationCoinsPeriod;
        private float _accumulationEnergyPeriod;

        private float _oneSecEnergyTimerCurrent = 0;
        private float _oneSecHarvestingTimerCurrent = 0;

        public EconomyController(VipSubscriptionConfig vipSubscriptionConfig, GameResourcesConfig gameResourcesConfig)
        {
            _vipSubscriptionConfig = vipSubscriptionConfig;
            _gameResourcesConfig = gameResourcesConfig;
        }

        public void Inizialize(DateTime harvestingDate, DateTime energyDate)
        {
            _energyNextPayOutDate = energyDate;
            _harvestingNextPayOutDate = harvestingDate;

            // _accumulationEnergyPeriod is read as hours when the energy date is rescheduled after
            // a payout.
            _accumulationCoinsPeriod = _gameResourcesConfig.HarvestingCoinsUpdateUIPeriod;
            _accumulationEnergyPeriod = _gameResourcesConfig.EnergyTimerPeriod;
        }

        public void SetEnergyUpdateDate(DateTime energyDate)
        {
            _energyNextPayOutDate = energyDate;
            // The same date is also passed to GameManager.UpdateBlockEnergyTimer.
            GameManager.instance.UpdateBlockEnergyTimer(energyDate);
        }

        public void SetHarvestingUpdateDate(DateTime haevestingDate)
        {
            _harvestingNextPayOutDate = haevestingDate;
        }

        public void UpdateEnergy(float deltaTime)
        {
            UpdateEnergyTimer(deltaTime);
            UpdateEnergyTickTimer(deltaTime);
        }

        public void UpdateHarvesting(float deltaTime)
        {
            UpdateHarvestingTimer(deltaTime);
            UpdateHarvestingTickTimer(deltaTime);
        }

        /// <summary>
        /// Pays on every call while now is at or past the date, because nothing here advances the
        /// date.
        /// </summary>
        private void UpdateHarvestingTimer(float deltaTime)
        {
            if (DateTime.Now >= _harvestingNextPayOutDate)
            {
                CollectHarvestedCoins();
            }
        }

        /// <summary>
        /// Adds the delta time and fires at most one tick per call, keeping the overshoot. Deltas
        /// of 0.4 build up to 0.4, 0.8 and 1.2, then tick and leave 0.2. The remaining time goes
        /// negative once the payout date has passed.
        /// </summary>
        private void UpdateHarvestingTickTimer(float deltaTime)
        {
            _oneSecHarvestingTimerCurrent += deltaTime;
            if (_oneSecHarvestingTimerCurrent >= TIMER_TICK_STEP)
            {
                var remainingTime = _harvestingNextPayOutDate - DateTime.Now;
                HarvestingTimerTick.Invoke(remainingTime);
                _oneSecHarvestingTimerCurrent -= TIMER_TICK_STEP;
            }
        }

        private void UpdateEnergyTimer(float deltaTime)
        {
            if (_energyNextPayOutDate <= DateTime.Now)
            {
                // The energy reward is the configured amount per duration times the VIP
                // multiplier, or times 1 without a subscription.
                RewardEnergy.Invoke(_gameResourcesConfig.EnergyRewardPerDuration * GetVIPEnergy());
                // The next date counts from now, not from the missed date, so time spent past the
                // due date is not carried over.
                _energyNextPayOutDate = DateTime.Now.AddHours(_accumulationEnergyPeriod);
            }
        }

        private void UpdateEnergyTickTimer(float deltaTime)
        {
            _oneSecEnergyTimerCurrent += deltaTime;
            if (_oneSecEnergyTimerCurrent >= TIMER_TICK_STEP)
            {
                var remainingTime = _energyNextPayOutDate - DateTime.Now;
                EnergyTimerTick.Invoke(remainingTime);

                _oneSecEnergyTimerCurrent -= TIMER_TICK_STEP;
            }
        }

        public double CalculateRewardCoinsPerPeriod()
        {
            // This is the base per-period amount without the ad multiplier, plus the configured
            // starting coins.
            return GetHarvestedCoinsAmountPerPeriod() + _gameResourcesConfig.StartCoinsPerPeriod;
        }

        public void CollectHarvestedCoins(bool withAd = false)
        {
            RewardCoins.Invoke(GetHarvestedCoinsAmountPerPeriod(withAd));
        }

        public double GetHarvestedCoinsAmountPerPeriod(bool withAd = false)
        {
            // The harvesting amount is scaled by the VIP rate, divided by HarvestingCoinsPeriod
            // and multiplied by HarvestingCoinsUpdateUIPeriod. For example, an amount of 120, a
            // rate of 1 and periods of 60 and 1 give 2.
            double harvestingCoins = GameManager.instance.GetHarvestingAmout() *
                                   GetVIPCoinsRate() / _gameResourcesConfig.HarvestingCoinsPeriod *
                                   _gameResourcesConfig.HarvestingCoinsUpdateUIPeriod;

            if (withAd)
            {
                harvestingCoins *= _gameResourcesConfig.CollectCoinsRVMultiplier;
            }

            return harvestingCoins;
        }

        /// <summary>
        /// The multiplier applies only while GameManager reports a VIP subscription; otherwise 1
        /// leaves the reward unchanged.
        /// </summary>
        private int GetVIPEnergy()
        {
            if (GameManager.instance.IsVIPSubscribed)
            {
                return _vipSubscriptionConfig.VipEnergyPerDurationMultiplier;
            }

            return 1;
        }

        private float GetVIPCoinsRate()
        {
            if (GameManager.instance.IsVIPSubscribed)
            {
                return _vipSubscriptionConfig.BoostCoinsPerMinMultiplier;
            }

            return 1;
        }
    }
}
