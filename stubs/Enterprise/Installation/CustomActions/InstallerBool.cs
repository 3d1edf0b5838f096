// Stand-in for the maker's platform (Enterprise.Installation.CustomActions): MSI boolean property values.
namespace Enterprise.Installation.CustomActions
{
    public struct InstallerBool
    {
        private readonly bool _value;

        private InstallerBool(bool value)
        {
            _value = value;
        }

        public static InstallerBool Parse(string value)
        {
            return new InstallerBool(!string.IsNullOrEmpty(value) && value != "0");
        }

        public static explicit operator string(InstallerBool value)
        {
            return value._value ? "1" : "0";
        }

        public static explicit operator InstallerBool(bool value)
        {
            return new InstallerBool(value);
        }

        public static explicit operator bool(InstallerBool value)
        {
            return value._value;
        }
    }
}
