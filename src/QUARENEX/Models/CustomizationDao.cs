/*
 * Loads the full customization table through the shared connection and maps each row to a business
 * Customization. ToList reads the rows eagerly, while the mapping runs lazily each time the
 * returned sequence is enumerated.
 */
using System.Collections.Generic;
using System.Linq;
using QUARENEX.Business;
using Melsatra.Data;

namespace QUARENEX.Models
{
    public static class CustomizationDao
    {
        public static IEnumerable<Customization> GetAll()
        {
            var customizations = IDataAccessObjectExtensionMethods.Connection.Table<DB.Customization>().ToList();
            return customizations.Select(Map);
        }

        private static Customization Map(DB.Customization record)
        {
            // All sixteen columns are copied unchanged, including both flags and the float bonus
            // amount; a column added to the record must also be added here or it keeps its
            // default.
            return new Business.Customization
            {
                CustomizationId = record.CustomizationId,
                Order = record.Order,
                CustomizationType = record.CustomizationType,
                Theme = record.Theme,
                Icon = record.Icon,
                Default = record.Default,
                Location = record.Location,
                UnlockDinerLevel = record.UnlockDinerLevel,
                UnlockType = record.UnlockType,
                UnlockReferenceId = record.UnlockReferenceId,
                UnlockCurrencyAmount = record.UnlockCurrencyAmount,
                BonusType = record.BonusType,
                BonusReferenceId = record.BonusReferenceId,
                BonusAmount = record.BonusAmount,
                PetWaitTime = record.PetWaitTime,
                UpdateAchievement = record.UpdateAchievement
            };
        }
    }
}
