namespace GarteTia
{
    public class CALNENOCountry
    {
        private static readonly CALNENOCountry _all;

        public static CALNENOCountry All { get { return _all; } }
        public long Id { get; internal set; }
        public string Name { get; internal set; }

        static CALNENOCountry()
        {
            _all = new CALNENOCountry { Id = 0, Name = "Alle" };
        }

        public bool Equals(CALNENOCountry other)
        {
            return Id == other.Id;
        }
    }
}
