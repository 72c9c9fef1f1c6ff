/*
 * Names the int tag ids. The hundreds digit splits them into two blocks: 101 to 113 for America
 * through UK, and 201 to 207 for Meat through FlourGrain, which matches the two TagType keys. A
 * new id must stay inside its block to keep that split.
 */
namespace QUARENEX.Business
{
	public class TagId
	{
        public const int America = 101;
        public const int Chinese = 102;
        public const int France = 103;
        public const int Germany = 104;
        public const int Global = 105;
        public const int Greece = 106;
        public const int Italy = 107;
        public const int Japan = 108;
        public const int Korea = 109;
        public const int Mexico = 110;
        public const int SEA = 111;
        public const int Spain = 112;
        public const int UK = 113;
        public const int Meat = 201;
        public const int Seafood = 202;
        public const int Vege = 203;
        public const int Fruit = 204;
        public const int DairyEgg = 205;
        public const int SpiceSauce = 206;
        public const int FlourGrain = 207;
    }
}
