namespace GarteTia
{
    public class CALNENOExchange : ITPRExchange
    {
        private static readonly CALNENOExchange _all;
        
        public long Id { get; internal set; }
        public string Name { get; internal set; }
        public string Contraction { get; internal set; }
        public bool Derivate { get; internal set; }
        public CALNENOExchangeTypes ExchangeType { get; internal set; }

        public bool Equals(CALNENOExchange other)
        {
            return Id == other.Id;
        }

        public static CALNENOExchange All
        {
            get { return _all; }
        }

        static CALNENOExchange()
        {
            _all = new CALNENOExchange { Id = 0, Name = "All" };
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
