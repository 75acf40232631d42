/*
 * A country record with a shared All instance whose Id is 0. Because Equals compares only Id, any
 * country whose Id is 0 equals All.
 */
namespace GarteTia
{
    public class TPRCountry
    {
        private static readonly TPRCountry _all;

        public static TPRCountry All { get { return _all; } }
        public long Id { get; internal set; }
        public string Name { get; internal set; }

        static TPRCountry()
        {
            _all = new TPRCountry { Id = 0, Name = "Alle" };
        }

        public bool Equals(TPRCountry other)
        {
            return Id == other.Id;
        }
    }
}
