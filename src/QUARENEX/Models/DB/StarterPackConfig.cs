/*
 * Maps a starter_pack_config row: a caller-supplied id, a store product id, the next config ids
 * for the yes and no branches, and an auto popup flag.
 */
using UnityEngine;
using SQLite;
using Melsatra.Data;

namespace QUARENEX.Models.DB
{
	[Table("starter_pack_config")]
	public class StarterPackConfig : IDataAccessObject  {
        [PrimaryKey, Column("starter_pack_config_id")]
        public int StarterPackConfigId { get; set; }
        [Column("store_product_id")]
        public int StoreProductId { get; set; }
        [Column("yes_next_starter_pack_config_id")]
        public int YesNextStarterPackConfigId { get; set; }
        [Column("no_next_starter_pack_config_id")]
        public int NoNextStarterPackConfigId { get; set; }
        [Column("auto_popup")]
        public bool AutoPopup { get; set; }
    }
}
