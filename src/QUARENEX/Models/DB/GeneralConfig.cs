/*
 * Maps the general_config table as key and value pairs.
 */
using Melsatra.Data;
using SQLite;

namespace QUARENEX.Models.DB
{
    /// <summary>
    /// Every value is a float, and Key has no index or unique constraint, so one key can appear on
    /// several rows.
    /// </summary>
    [Table("general_config")]
    public class GeneralConfig : IDataAccessObject
    {
        /// <summary>
        /// 通用配置
        /// </summary>
        [PrimaryKey, AutoIncrement, Column("general_config_id")]
        public int GeneralConfigId { get; set; }

        /// <summary>
        /// 設定名稱
        /// </summary>
        [Column("key")]
        public string Key { get; set; }

        /// <summary>
        /// 參數值
        /// </summary>
        [Column("value")]
        public float Value { get; set; }
    }
}
