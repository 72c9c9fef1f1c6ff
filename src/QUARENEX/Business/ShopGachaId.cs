/*
 * Defines the integer id of the normal shop gacha, the only id listed here.
 */
namespace QUARENEX.Business
{
    public class ShopGachaId
    {
        public const int NormalShop = 1;
    }
}
