/*
 * Maps the ingredient_group_config table, listing which ingredient types belong to each ingredient
 * group.
 */
using Melsatra.Data;
using SQLite;

namespace QUARENEX.Models.DB
{
    /// <summary>
    /// IngredientGroup is indexed but not unique, so one group spans several rows, one per
    /// ingredient type.
    /// </summary>
    [Table("ingredient_group_config")]
    public class IngredientGroupConfig : IDataAccessObject
    {
        /// <summary>
        /// 食材獎勵群組
        /// </summary>
        [PrimaryKey, AutoIncrement, Column("ingredient_group_config_id")]
        public int IngredientGroupConfigId { get; set; }

        /// <summary>
        /// 食材群組編號
        /// </summary>
        [Indexed, Column("ingredient_group")]
        public int IngredientGroup { get; set; }

        /// <summary>
        /// 獎勵食材類型
        /// </summary>
        [Column("ingredient_type")]
        public string IngredientType { get; set; }
    }
}
