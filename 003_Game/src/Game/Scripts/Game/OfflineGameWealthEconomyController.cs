/*
 * Credits block energy and coins for the time that passed since the timer dates stored in
 * GameManager, then writes new timer dates back. Energy runs first, then coins. Each path skips a
 * date that was never set or lies in the future, counts how many periods have elapsed, and turns
 * the leftover into the next due date. The period counts are capped, and the rewards go to
 * GameManager as a clamped energy total and a coin amount.
 */
using System;
using Assets.Core.LorleNia.Scripts.Meta;
using UnityEngine;

namespace Game.Scripts.Game
{
    public class OfflineGameWealthEconomyController
    {
        private readonly Data.GameResourcesConfig _gameResourcesConfig;
        private readonly VipSubscriptionConfig _vipConfig;
        private readonly double _timerPeriodDuration;
        private readonly double _accumulationCoinsPeriodDuration;
        private const int MillisecondsInHour = 1000 * 60 * 60;
        private const int MinutesInHour = 60;

        public OfflineGameWealthEconomyController(Data.GameResourcesConfig gameResourcesConfig, VipSubscriptionConfig vipConfig)
        {
            _vipConfig = vipConfig;
            _gameResourcesConfig = gameResourcesConfig;
            _timerPeriodDuration = gameResourcesConfig.EnergyTimerPeriod * MillisecondsInHour;
            _accumulationCoinsPeriodDuration = gameResourcesConfig.HarvestingCoinsUpdateUIPeriod * MinutesInHour;
        }

        public void CalculateAddedOfflineGameResources()
        {
            CalculateAddedOfflineBlockEnergies();

            CalculateAddedOfflinePaidCoins();
        }

        private void CalculateAddedOfflineBlockEnergies()
        {
            DateTime lastUpdatedBlockEnergyTimer = GameManager.instance.GetBlockEnergy().UpdateDate;
            // DateTime.MinValue means no date was ever stored, and a future date means nothing is
            // due yet.
            if (lastUpdatedBlockEnergyTimer == DateTime.MinValue || lastUpdatedBlockEnergyTimer > DateTime.Now) return;
            var passedPeriods = CalculateAmountPassedTimerPeriods(lastUpdatedBlockEnergyTimer);
            AddedOfflineBlockEnergies(passedPeriods);
        }

        private void CalculateAddedOfflinePaidCoins()
        {
            DateTime lastUpdatedCoinTimer = GameManager.instance.GetPaidCoins().LastAccumulationCoinsDate;
            if (!IsValidMigrationCollectEconomicToAutoHarvesting(lastUpdatedCoinTimer))
                return;
            if (lastUpdatedCoinTimer == DateTime.MinValue || lastUpdatedCoinTimer > DateTime.Now)
                return;
            var passedPeriods = CalculateAmountPassedCoinsTimerPeriods(lastUpdatedCoinTimer);
            AddedOfflinePaidCoins(passedPeriods);
        }

        private bool IsValidMigrationCollectEconomicToAutoHarvesting(DateTime lastUpdateDate)
        {
            // A stored date more than 1 / HarvestingCoinsUpdateUIPeriod hours ahead of now is
            // reset to now and pays nothing. With a period of 1, that is any date more than an
            // hour in the future.
            if ((DateTime.Now - lastUpdateDate).TotalHours < -(1 / _gameResourcesConfig.HarvestingCoinsUpdateUIPeriod))
            {
                GameManager.instance.UpdateLastAccumulationCoinsDate(DateTime.Now);
                return false;
            }
            return true;
        }

        private int CalculateAmountPassedCoinsTimerPeriods(DateTime lastUpdateDate)
        {
            // The stored date is treated as the next due payout, so one period is added back to
            // count the payout at that date itself. With a 1 hour period and a date 2.5 hours ago,
            // the 3.5 hours shrink to 2.5, 1.5 and 0.5, giving 3 periods and a next date half an
            // hour from now.
            var durationLeft = DateTime.Now - lastUpdateDate.AddHours(-_gameResourcesConfig.HarvestingCoinsUpdateUIPeriod);
            var timerPeriodSpan = TimeSpan.FromHours(_gameResourcesConfig.HarvestingCoinsUpdateUIPeriod);

            int passedPeriods = 0;
            while (durationLeft > timerPeriodSpan)
            {
                passedPeriods++;
                durationLeft -= TimeSpan.FromHours(_gameResourcesConfig.HarvestingCoinsUpdateUIPeriod);
                // Stops after 1001 periods; the energy loop below stops after 101.
                if (passedPeriods > 1000)
                {
                    break;
                }
            }

            HandleCurrentCoinsTimerProgress(durationLeft.TotalHours);

            return passedPeriods;
        }

        private int CalculateAmountPassedTimerPeriods(DateTime lastUpdateDate)
        {
            var durationLeft = DateTime.Now - lastUpdateDate.AddHours(-_gameResourcesConfig.EnergyTimerPeriod);
            var timerPeriodSpan = TimeSpan.FromHours(_gameResourcesConfig.EnergyTimerPeriod);

            int passedPeriods = 0;
            while (durationLeft > timerPeriodSpan)
            {
                passedPeriods++;
                durationLeft -= TimeSpan.FromHours(_gameResourcesConfig.EnergyTimerPeriod);
                if (passedPeriods > 100)
                {
                    break;
                }
            }

            HandleCurrentTimerProgress(durationLeft.TotalHours);

            return passedPeriods;
        }

        private void HandleCurrentTimerProgress(double totalHours)
        {
            // The next due date is now plus what is left of the current period, so 0.5 hours of
            // leftover in a 1 hour period gives now plus 0.5 hours.
            var updateTime = DateTime.Now + TimeSpan.FromHours(_gameResourcesConfig.EnergyTimerPeriod - totalHours);
            GameManager.instance.UpdateBlockEnergyTimer(updateTime);
        }

        private void HandleCurrentCoinsTimerProgress(double totalHours)
        {
            var updateTime = DateTime.Now + TimeSpan.FromHours(_gameResourcesConfig.HarvestingCoinsUpdateUIPeriod - totalHours);
            GameManager.instance.UpdateLastAccumulationCoinsDate(updateTime);
        }

        private DateTime GetLastTimerUpdateDate(double fullTimerPeriods, float timerDuration)
        {
            double fractionalPart = (fullTimerPeriods % 1) * timerDuration;
            DateTime now = DateTime.Now;
            return now.AddHours(fractionalPart == 0 ? timerDuration : fractionalPart);
        }

        private void AddedOfflinePaidCoins(int passedTimerPeriods)
        {
            if (passedTimerPeriods == 0)
                return;
            // Coins are the period count times GameManager.GetCoinsPerMin() times the offline
            // multiplier. Zero periods return early, before any reward call.
            var offlineEarnedCoinsAmount = passedTimerPeriods * GameManager.instance.GetCoinsPerMin() * _gameResourcesConfig.OfflinePaidCoinsMultiplier;
            GameManager.instance.RewardCoinsAmount(offlineEarnedCoinsAmount);
        }

        private void AddedOfflineBlockEnergies(int passedTimerPeriods)
        {
            if (passedTimerPeriods == 0)
                return;
            // Adds EnergyPerDuration for each period to the current amount, bounded below by the
            // current amount and above by MaxEnergyAmount. For example, 3 energy, 2 per period and
            // 4 periods give 11, which is clamped to 10 when the maximum is 10.
            var rewardEnergy = Mathf.Clamp(passedTimerPeriods * UI.GameTopPanel.TopPanelView.instance
                .EnergyPerDuration + GameManager.instance.GetBlockEnergy().Amount,
                GameManager.instance.GetBlockEnergy().Amount,
                UI.GameTopPanel.TopPanelView.instance.MaxEnergyAmount);

            // Passes the resulting total rather than the increase.
            GameManager.instance.UpdateBlockEnergyAmount(rewardEnergy, BlockEnergyType.FreeEconomy, "FreeEconomy/OfflineCollectedBlockEnergies", false);
        }
    }
}
