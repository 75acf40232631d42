/*
 * An exchange record with a shared All instance built in the static constructor with Id 0. Equals
 * matches on Id alone and returns false for null, so any exchange whose Id is 0 equals All.
 */
namespace GarteTia
{
    public class TPRExchange : ITPRExchange
    {
        private static readonly TPRExchange _all;
        
        public long Id { get; internal set; }
        public string Name { get; internal set; }
        public string Contraction { get; internal set; }
        public bool Derivate { get; internal set; }
        public TPRExchangeTypes ExchangeType { get; internal set; }

        public bool Equals(TPRExchange other)
        {
            return other != null && Id == other.Id;
        }

        public static TPRExchange All
        {
            get { return _all; }
        }

        static TPRExchange()
        {
            _all = new TPRExchange { Id = 0, Name = "All" };
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
