/*
 * Loads every row of the UI text table and turns each into a business object holding the
 * per-language text fields. Unlike the user record classes, it keeps no cache and offers no
 * writes.
 */
using System.Linq;

namespace QUARENEX.Models {
    public static class UITextDao {
        private static QUARENEX.Business.UIText Map(QUARENEX.Models.DB.UIText @record) {
            return new QUARENEX.Business.UIText() {UITextId = @record.UITextId, UITextName = @record.UITextName, TextEN = @record.TextEN, TextZHTW = @record.TextZHTW, TextZHCN = @record.TextZHCN, TextJP = @record.TextJP, TextKR = @record.TextKR, TextFR = @record.TextFR, TextTH = @record.TextTH};
        }

        public static System.Collections.Generic.IEnumerable<QUARENEX.Business.UIText> GetAll() {
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.UIText>().ToList().Select(Map);
        }
    }
}
